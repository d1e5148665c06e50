// Placeholder for 033_SulUtils/src/SulSurveysList.cs (written, but its part comes into the build with issue 10):
// only what 028/029 call. Delete this file when that part is in the build.

using System;
using System.Windows.Forms;
using JalvaVel;

namespace SulUtils
{
    public class SulSurveysList : FormTemplate
    {
        public SulSurveysList() { Text = "SulSurveysList (its part is not in the build yet)"; }
    }
}

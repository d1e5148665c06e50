// Placeholder for 033_SulUtils/src/ManageRecipes.cs (written, but its part comes into the build with issue 10):
// only what 028/029 call. Delete this file when that part is in the build.

using System;
using System.Windows.Forms;
using JalvaVel;

namespace SulUtils
{
    public class ManageRecipes : FormTemplate
    {
        public ManageRecipes() { Text = "ManageRecipes (its part is not in the build yet)"; }
    }
}

// Placeholder for 004_SharedUtils/src/SuhCashUpManagement.cs (written, but its part comes into the build with issue 10):
// only what 028/029 call. Delete this file when that part is in the build.

using System;
using System.Windows.Forms;
using JalvaVel;

namespace SharedUtils
{
    public class SuhCashUpManagement : FormTemplate
    {
        public SuhCashUpManagement() { Text = "SuhCashUpManagement (its part is not in the build yet)"; }
    }
}

// Placeholder (issue 13): the smallest declaration its callers in 028_ShRES/029_BrivaRa need to compile.
// The screen itself is not written yet.

using System;
using System.Windows.Forms;
using JalvaVel;

namespace SulUtils
{
    public class SulTablesSetup : FormTemplate
    {
        public enum tableType { Suppliers, MasterTables, Employees, CRMSetup, Tables, Conferences, Accounts, Contacts, ProductType, ActivitiesDB }
        public delegate void refreshCacheFunc(); public static event refreshCacheFunc refreshCache;
        public SulTablesSetup(tableType pType) { Text = "SulTablesSetup (not written yet)"; }
    }
}

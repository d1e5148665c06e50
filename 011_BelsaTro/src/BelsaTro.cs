using System;
using System.Collections.Generic;
using System.Web;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace BelsaTro
{
    public partial class BelsaTro
    {
        
        public BelsaTro()
        {
            
        }

        /// <summary>
        /// Provider 0 means no key cards. Providers 1, 2 and 3 each need a different set of
        /// settings. Provider 1 rejects port 0 but provider 3 accepts it, and any other provider
        /// number counts as active. When no venue is passed, the active venue is loaded.
        /// </summary>
        public static bool KeyCardActive(SdlVenueInfo pActiveVenue = null)
        {
            if(pActiveVenue == null)
                pActiveVenue = SdlDB.DBServer.GetActiveVenue();
            switch(pActiveVenue.KeyCardProvider)
            {
                case 0:
                    return false;
                case 1:
                    if (string.IsNullOrEmpty(pActiveVenue.KeyCardHostName) ||
                        pActiveVenue.KeyCardPortNumber <= 0)
                    {
                        return false;
                    }
                    break;
                case 2:
                    if (string.IsNullOrEmpty(pActiveVenue.KeyCardHostName) ||
                        pActiveVenue.KeyCardPortNumber <= 0 ||
                        string.IsNullOrEmpty(pActiveVenue.KeyCardLicenseCode) ||
                        string.IsNullOrEmpty(pActiveVenue.KeyCardApplicationName) ||
                        string.IsNullOrEmpty(pActiveVenue.KeyCardUserGroup) ||
                        string.IsNullOrEmpty(pActiveVenue.KeyCardUserType))
                    {
                        return false;
                    }
                    break;
                case 3:
                    if (string.IsNullOrEmpty(pActiveVenue.KeyCardHostName) ||
                        pActiveVenue.KeyCardPortNumber < 0 ||
                        string.IsNullOrEmpty(pActiveVenue.KeyCardApplicationName) ||
                        string.IsNullOrEmpty(pActiveVenue.KeyCardUserGroup) ||
                        string.IsNullOrEmpty(pActiveVenue.KeyCardUserType))
                    {
                        return false;
                    }
                    break;
            }
            return true;
        }

    }
}

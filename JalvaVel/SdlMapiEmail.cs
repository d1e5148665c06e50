/*
 * Sends e-mail through the Simple MAPI function MAPISendMail in MAPI32.DLL. Each public method
 * ends in send, which turns the recipient and attachment arrays into native arrays of MAPI
 * structures and links them from one MapiMessage. It then calls MAPISendMail and frees the native
 * memory in a finally block, whether the call succeeds, fails or throws. Only the flags differ
 * between the paths: 0 hands the message over without user interface, and MAPI_LOGON_UI |
 * MAPI_DIALOG lets the mail system ask for a logon and show the compose dialog. Failures are
 * logged and come back as false, never as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace JalvaVel
{
    /// <summary>
    /// E-mail through Simple MAPI (MAPI32.DLL, the mail system of the machine): sendDirect hands a finished
    /// message over to be sent, sendClient opens it in the user's mail client to be completed and sent.
    /// </summary>
    public class SdlMapiEmail
    {
        private const int MAPI_LOGON_UI = 0x00000001;
        private const int MAPI_DIALOG = 0x00000008;
        private const int MAPI_TO = 1;
        private const int MAPI_CC = 2;
        private const int MAPI_BCC = 3;
        private const int SUCCESS_SUCCESS = 0;

        /// <summary>
        /// Declared as a class, not a struct, so the marshaller passes MAPISendMail a pointer to
        /// it. The field order must match the native message layout, because the layout is
        /// sequential.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiMessage
        {
            public int ulReserved;
            public string lpszSubject;
            public string lpszNoteText;
            public string lpszMessageType;
            public string lpszDateReceived;
            public string lpszConversationID;
            public int flFlags;
            public IntPtr lpOriginator;
            public int nRecipCount;
            public IntPtr lpRecips;
            public int nFileCount;
            public IntPtr lpFiles;
        }

        /// <summary>
        /// One entry of the native recipient array that lpRecips points to. Its strings are
        /// marshalled as ANSI copies, which freeUnmanaged must release.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct MapiRecipDesc
        {
            public int ulReserved;
            public int ulRecipClass;
            public string lpszName;
            public string lpszAddress;
            public int ulEIDSize;
            public IntPtr lpEntryID;
        }

        /// <summary>
        /// One entry of the native attachment array that lpFiles points to. lpszPathName is the
        /// file that is read, and lpszFileName is the name the message shows.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct MapiFileDesc
        {
            public int ulReserved;
            public int flFlags;
            public int nPosition;
            public string lpszPathName;
            public string lpszFileName;
            public IntPtr lpFileType;
        }

        /// <summary>
        /// Returns 0 (SUCCESS_SUCCESS) on success and a MAPI error code otherwise. send logs that
        /// code.
        /// </summary>
        [DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)]
        private static extern int MAPISendMail(IntPtr lhSession, IntPtr ulUIParam, MapiMessage lpMessage, int flFlags, int ulReserved);

        public bool sendDirect(string pSubject, string pBody, string[] pTo, string[] pCC, string[] pBCC, string[] pAttachments)
        {
            // Flags 0 ask for no logon prompt and no dialog.
            return send(pSubject, pBody, pTo, pCC, pBCC, pAttachments, 0);
        }

        public bool sendClient(string pBody, string[] pTo, string[] pCC, string[] pBCC, string[] pAttachments)
        {
            // The subject is empty and the dialog flag is set, so the user writes the subject and
            // sends the message from the mail client.
            return send("", pBody, pTo, pCC, pBCC, pAttachments, MAPI_LOGON_UI | MAPI_DIALOG);
        }

        public bool sendClientOutlook(string pBody, string[] pTo, string[] pCC, string[] pBCC, string[] pAttachments)
        {
            // Same behaviour as sendClient; the mail client that opens is whichever one MAPI32.DLL
            // uses.
            return sendClient(pBody, pTo, pCC, pBCC, pAttachments);
        }

        private bool send(string pSubject, string pBody, string[] pTo, string[] pCC, string[] pBCC, string[] pAttachments, int pFlags)
        {
            // Recipients go into one list in the order To, CC, BCC, and each entry keeps its
            // class. Null arrays and blank addresses add nothing.
            List<MapiRecipDesc> recips = new List<MapiRecipDesc>();
            addRecipients(recips, pTo, MAPI_TO);
            addRecipients(recips, pCC, MAPI_CC);
            addRecipients(recips, pBCC, MAPI_BCC);
            List<MapiFileDesc> files = new List<MapiFileDesc>();
            if (pAttachments != null)
            {
                foreach (string path in pAttachments)
                {
                    if (string.IsNullOrEmpty(path)) continue;
                    MapiFileDesc file = new MapiFileDesc();
                    // Under Simple MAPI, -1 leaves the placement of the attachment in the body to
                    // the mail system.
                    file.nPosition = -1;
                    file.lpszPathName = path;
                    // Only the file name part is shown to the reader; for example, C:\out\a.pdf is
                    // shown as a.pdf.
                    file.lpszFileName = System.IO.Path.GetFileName(path);
                    files.Add(file);
                }
            }

            MapiMessage msg = new MapiMessage();
            msg.lpszSubject = pSubject;
            msg.lpszNoteText = pBody;
            msg.nRecipCount = recips.Count;
            // An empty list gives IntPtr.Zero with a count of 0, so a message with no recipients
            // or attachments passes null arrays.
            msg.lpRecips = toUnmanaged(recips);
            msg.nFileCount = files.Count;
            msg.lpFiles = toUnmanaged(files);
            try
            {
                int result = MAPISendMail(IntPtr.Zero, IntPtr.Zero, msg, pFlags, 0);
                if (result != SUCCESS_SUCCESS)
                    SdlDB.WriteLog("MAPISendMail failed with error " + result + ": " + pSubject, SdlDB.LogType.System);
                return result == SUCCESS_SUCCESS;
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog("Could not send mail: " + pSubject, ex, SdlDB.LogType.System);
                return false;
            }
            finally
            {
                // The native arrays must outlive the MAPISendMail call, so they are freed only
                // here. This runs after a success, a failure code or an exception.
                freeUnmanaged<MapiRecipDesc>(msg.lpRecips, recips.Count);
                freeUnmanaged<MapiFileDesc>(msg.lpFiles, files.Count);
            }
        }

        private static void addRecipients(List<MapiRecipDesc> pList, string[] pAddresses, int pClass)
        {
            if (pAddresses == null) return;
            foreach (string address in pAddresses)
            {
                if (string.IsNullOrEmpty(address)) continue;
                MapiRecipDesc recip = new MapiRecipDesc();
                recip.ulRecipClass = pClass;
                recip.lpszName = address;
                // The SMTP: prefix gives MAPI the address type, so the address is used as given
                // rather than looked up; the display name stays the bare address.
                recip.lpszAddress = "SMTP:" + address;
                pList.Add(recip);
            }
        }

        /// <summary>
        /// Copies the items into one unmanaged block of Count × SizeOf(T) bytes. For example, 3
        /// recipients of size s are placed at offsets 0, s and 2s. StructureToPtr also allocates
        /// native copies of each string field.
        /// </summary>
        private static IntPtr toUnmanaged<T>(List<T> pItems)
        {
            if (pItems.Count == 0) return IntPtr.Zero;
            int size = Marshal.SizeOf(typeof(T));
            IntPtr block = Marshal.AllocHGlobal(size * pItems.Count);
            for (int i = 0; i < pItems.Count; i++)
                Marshal.StructureToPtr(pItems[i], new IntPtr(block.ToInt64() + i * size), false);
            return block;
        }

        /// <summary>
        /// Must be given the same element type and count as toUnmanaged. DestroyStructure releases
        /// each element's native string copies before FreeHGlobal releases the block; IntPtr.Zero,
        /// the empty-list case, is skipped.
        /// </summary>
        private static void freeUnmanaged<T>(IntPtr pBlock, int pCount)
        {
            if (pBlock == IntPtr.Zero) return;
            int size = Marshal.SizeOf(typeof(T));
            for (int i = 0; i < pCount; i++)
                Marshal.DestroyStructure(new IntPtr(pBlock.ToInt64() + i * size), typeof(T));
            Marshal.FreeHGlobal(pBlock);
        }
    }
}

/*
 * Keeps a static array of bank terminal records that grows by one entry per addBankTerminal call,
 * and callers read mBankTerminals directly.
 */
namespace JalvaVel
{
    public class GarletorBankTerminals
    {
        public enum BankswitchType { Unknown, ePay, VCS, PayNow, BanksWitchTypeB };

        public struct BankTerminalInfo
        {
            public string mTermName;
            public string mTermID;
            public BankswitchType mTermType;
            public int mPort;
            public string mTermURL;
        };

        // Adds to Bankswitch info array
        static public void addBankTerminal(BankTerminalInfo term)
        {
            // A null array means nothing has been added yet, so a one-slot array is created to
            // hold the first record.
            if (mBankTerminals == null)
            {
                mBankTerminals = new BankTerminalInfo[1];
                mBankTerminals[0] = term;
            }
            else
            {
                // Each add copies every entry into a new array one longer, so three adds produce
                // lengths 1, 2 and 3.
                BankTerminalInfo[] newList = new BankTerminalInfo[mBankTerminals.Length + 1];

                // Copy previous
                for (int i = 0; i < mBankTerminals.Length; i++)
                    newList[i] = mBankTerminals[i];

                newList[mBankTerminals.Length] = term;

                mBankTerminals = newList;
            }
        }

        // Bank Terminals
        public static BankTerminalInfo[] mBankTerminals = null;
    }
}

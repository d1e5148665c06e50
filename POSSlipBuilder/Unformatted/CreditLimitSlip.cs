/*
 * Builds a plain-text credit limit slip for one account, then either returns it to the caller or
 * sends it to the terminal's printer. PrintCreditLimitSlip checks its ids, gets the text from
 * GetCreditLimitSlip, and treats an empty result as failure. GetCreditLimitSlip reads the account,
 * its ageing balance and today's transaction total. It lays out the venue header, operator and
 * print time, then usage against each limit, and logs the print as an activity.
 */
using System;
using System.Collections.Generic;
using BelraBex;
using SBase;

namespace POSSlipBuilder.Unformatted
{
    public class CreditLimitSlip : UnformattedSlip
    {
        public static bool PrintCreditLimitSlip(int pAccID, int pTerminalID, int pActiveUserID, bool pUsingLocalPrinting, out string outPrintText)
        {
            outPrintText = "";

            // Any non-positive id fails at once and leaves outPrintText empty.
            if (pAccID <= 0 || pTerminalID <= 0 || pActiveUserID <= 0)
                return false;

            string printText = GetCreditLimitSlip(pAccID, pActiveUserID);
            if (String.IsNullOrEmpty(printText))
                return false;

            // For remote printing the terminal is never loaded and the caller prints the returned
            // text, so outPrintText is filled only on this path.
            if (!pUsingLocalPrinting)
            {
                outPrintText = printText;
            }
            else
            {
                BrameviaTerminal terminal = BrameviaTerminals.Load(pTerminalID);
                if (terminal == null)
                    return false;

                //print
                mUnformatedPrintingService.Print(terminal.Printer, printText);
            }

            return true;
        }

        public static string GetCreditLimitSlip(int pAccID, int pActiveUserID)
        {
            if (pAccID <= 0 || pActiveUserID <= 0)
                return String.Empty;

            string slip = String.Empty;

            try
            {
                SdlAccount account = new SdlAccount(pAccID);
                // An account whose id does not load as positive counts as not found and yields no
                // slip.
                if (account == null || account.accountID <= 0)
                    return String.Empty;

                decimal ageingBalance = 0; //ageing balance

                // Only the first ageing entry's balance is used, and with no entries the balance
                // stays 0.
                List<BrameviaDebtor.debtorAgeing> ageingInfo = BrameviaDebtor.GetDebtorAgeingDebtor(pAccID);  
                if (ageingInfo != null && ageingInfo.Count > 0)
                    ageingBalance = ageingInfo[0].balance;

                decimal dailyTotal = BrameviaDebtor.GetDailyTransactionsTotal(pAccID); //total daily transaction value

                SdlVenueInfo venue = SdlCache.ActiveVenue;

                //Header Init
                slip = CenterText(venue.Name, false);
                slip += CenterText("Tel : " + (venue.TelBusiness ?? ""), true);
                slip += CenterText("Email : " + (venue.EmailManager ?? ""), true);
                slip += CenterText("Website : " + (venue.WebSite ?? ""), true);
                slip += "\n\nOperator : " + GarletorCache.GetUserFirstLastName(pActiveUserID).Trim();
                slip += "\nPrint Date : " + DateTime.Now.ToString("ddd dd/MM/yyyy HH:mm:ss");

                //Body
                slip += "\n\nAccount Name : " + account.name;
                slip += "\nAccount Number : " + account.AccountNumber;

                slip += "\n\nMax Credit Limit : ";
                // Shows usage against the limit: a balance of 1500.5 and a limit of 2000 print as
                // " 1500.50 /  2000.00", because the format's leading space is literal.
                if (account.HasMaxCreditLimit)
                    slip += ageingBalance.ToString(" 0.00") + " / "
                        + account.MaxCreditLimit.ToString(" 0.00");
                else
                    slip += "n/a";

                slip += "\nDaily Credit Limit : ";
                // The daily line compares today's transaction total, not the ageing balance, with
                // the daily limit.
                if (account.HasDailyCreditLimit)
                    slip += dailyTotal.ToString(" 0.00") + " / "
                        + account.DailyCreditLimit.ToString(" 0.00");
                else
                    slip += "n/a";

                //log activity
                SdlActivityLog.AddActivity("User printed credit limit slip for account " + account.name,
                    BelraBex.Enums.ActivityCategory.ActivityPrintingSlips, -1, pActiveUserID);
            }
            catch (Exception ex) { Utils.WriteLog(ex, Utils.LogType.Error); }
            // After a logged exception, this returns whatever text was built so far, which is
            // empty if the failure came before the header.
            return slip;
        }
    }
}

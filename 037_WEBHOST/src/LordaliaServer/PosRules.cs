using System;
using System.Collections.Generic;
using System.Linq;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;

namespace LordaliaServer
{
    /// <summary>
    /// The POS rate rules (SdlPOSRateRules; POSRateRuleID is the kind of rule, ActiveRuleID the rule): when they apply,
    /// what a tab holds towards them, and the free items (specials) they give. A line a rule gave carries the kind in
    /// SdTransactions.POSRateRuleID and the rule in POSRateRuleLinkID.
    /// </summary>
    public partial class LordaliaServer
    {
        /// <summary>
        /// The rules that apply at the terminal on pRateRulesStruct.DateEffective (now when unset): on that weekday (the
        /// seven "1"/"0" flags of WeekDays from Sunday) and, when they have one, within their time of day; a rule of a
        /// category only when that category was charged.
        /// </summary>
        public List<SdlPOSRateRules> GetValidPosRateRules(PosRateRulesStruct pRateRulesStruct)
        {
            DateTime when = pRateRulesStruct.DateEffective == DateTime.MinValue ? DateTime.Now : pRateRulesStruct.DateEffective;
            List<int> categories = pRateRulesStruct.CategoryIDs;
            return (pRateRulesStruct.PosRateRules ?? LoadAllPosRateRules()).Where(r =>
                (string.IsNullOrEmpty(r.TerminalNo) || r.TerminalNo.Trim() == (pRateRulesStruct.POSTerminalID ?? "").Trim())
                && ruleTimeValid(r, when)
                && (r.ProductTypeID <= 0 || categories == null || categories.Contains(r.ProductTypeID))).ToList();
        }

        private static bool ruleTimeValid(SdlPOSRateRules pRule, DateTime pWhen)
        {
            string[] days = (pRule.WeekDays ?? "").Split(',');
            if (days.Length != 7 || days[(int)pWhen.DayOfWeek].Trim() != "1") return false;
            DateTime from, to;
            if (string.IsNullOrEmpty(pRule.ValueFrom) || string.IsNullOrEmpty(pRule.ValueTo) || !DateTime.TryParse(pRule.ValueFrom, out from) || !DateTime.TryParse(pRule.ValueTo, out to))
                return true;
            TimeSpan now = new TimeSpan(pWhen.Hour, pWhen.Minute, 0);
            return now >= new TimeSpan(from.Hour, from.Minute, 0) && now <= new TimeSpan(to.Hour, to.Minute, 0);
        }

        /// <summary>
        /// What the tab holds towards the rule: the amount charged on it without rules, the quantity charged (of the
        /// rule's product, else of its category, else of all), the quantity it gave free, the lines it gave, and the first of them.
        /// </summary>
        public PosRulesTabDetails GetPosRulesTabDetails(SdlPOSRateRules pRule, int pSelectedPosTabID, DateTime pProductCharged)
        {
            List<BrameviaTransaction> trans = loadTrans("WHERE PosTabID=@p0 AND PaymentTypeID IS NULL AND " + cLive, pSelectedPosTabID);
            List<BrameviaTransaction> charged = trans.Where(t => t.POSRateRuleID <= 0 && t.Amount > 0).ToList();
            List<BrameviaTransaction> given = trans.Where(t => t.POSRateRuleLinkID == pRule.ActiveRuleID && t.POSRateRuleID == pRule.POSRateRuleID).ToList();
            IEnumerable<BrameviaTransaction> counted = pRule.ProductID > 0 && pRule.POSRateRuleID == 2 ? charged.Where(t => t.ProductID == pRule.ProductID)
                : pRule.ProductTypeID > 0 ? charged.Where(t => t.CategoryID == pRule.ProductTypeID) : charged;
            return new PosRulesTabDetails
            {
                Amount = charged.Sum(t => t.Amount),
                CountChargedProducts = counted.Sum(t => (int)t.Quantity),
                CountFreeProducts = given.Where(t => t.Amount == 0).Sum(t => (int)t.Quantity),
                DiscountsApplied = given.Select(t => t.TransactionID).ToList(),
                TransactionID = given.Count > 0 ? given[0].TransactionID : -1
            };
        }

        /// <summary>
        /// Gives each rule's special on the tab, once: its product free (its usual price kept as the promotional value),
        /// to the folio or account of pPosRateRules, else as a cash sale.
        /// </summary>
        public void ChargePosRateRules(PosRateRulesStruct pPosRateRules)
        {
            foreach (SdlPOSRateRules rule in pPosRateRules.PosRateRules ?? new List<SdlPOSRateRules>())
            {
                if (rule.ProductID <= 0 || GetPosRulesTabDetails(rule, pPosRateRules.PosTabID, pPosRateRules.DateEffective).TransactionID > 0) continue;
                BrameviaTransaction t = LoadTransaction(JalvaVel.LordaliaWCF.Enums.TransactionTypes.ProductCharge);
                t.ProductID = rule.ProductID;
                t.CategoryID = rule.ProductTypeID > 0 ? rule.ProductTypeID : scalarInt("SELECT ProductTypeID FROM SdlProducts WHERE ProductID=@p0", rule.ProductID);
                t.Quantity = 1;
                t.Amount = 0;
                t.PromotionalValue = scalarDecimal("SELECT Price FROM SdlProducts WHERE ProductID=@p0", rule.ProductID);
                t.POSRateRuleID = rule.POSRateRuleID;
                t.POSRateRuleLinkID = rule.ActiveRuleID;
                t.PosTabID = pPosRateRules.PosTabID;
                t.ReservationID = pPosRateRules.ReservationID;
                t.AccountID = pPosRateRules.AccountID;
                t.IsCashSale = pPosRateRules.IsCashSale;
                t.TerminalID = pPosRateRules.POSTerminalID;
                t.DateEffective = pPosRateRules.DateEffective == DateTime.MinValue ? DateTime.Now : pPosRateRules.DateEffective;
                t.Comments = rule.Description;
                SaveNewTransaction(ref t, -1, -1, rule.ProductID, -1, true, pPosRateRules.ActiveUserID);
            }
        }
    }
}

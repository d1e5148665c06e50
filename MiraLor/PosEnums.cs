using JalvaVel;

namespace MiraLor
{
    /// <summary>
    /// The POS rights (SxUserAppSecurity.AppSecuretyID) the screens ask SdlCache.ActiveUserMayExecute for,
    /// beside the numbered ones the code passes as they are (1009 closed tables, 1024 repeat ...).
    /// </summary>
    public static class AccessLevel
    {
        public const int SupportManagerFunctions = 1000, PosSplitTable = 1005, PosCombineTable = 1006,
                         SupportCashUp = 1011, PosCloseTab = 1016, PosEditReservationTab = 1017;
    }

    public static class ShSecurity
    {
        public enum High { TableAllowPayment = 1001, EditAndSplit = 1003 }
        public enum Medium { POSCashDrawer = 1002, POSVoidTran = 1012 }
        public enum Low { Table = 1013 }
    }

    /// <summary>
    /// Application rights of the venue's licence (DBServer.MayExecuteApp): conferences and reservations.
    /// </summary>
    public static class SdlGlobal
    {
        public enum uRights { CM_C_PostDebtorsToReservation = 2, CM_C_PostDebtorsToConferece = 128 }
    }

    /// <summary>
    /// The payment types (SdlPaymentTypes.PaymentTypeID) the payment buttons take.
    /// </summary>
    public enum Tran_Type { Cash = 1, CreditCard = 2, Cheque = 3 }

    public enum PaymentTypeEnum { Cash = Tran_Type.Cash, CreditCard = Tran_Type.CreditCard, Cheque = Tran_Type.Cheque }

    /// <summary>
    /// The expense types (SdlExpenseTypes.ExpenseTypeID) of gratuities and POS discounts; a gratuity is the fixed
    /// type BelraBex's month end looks for (Enums.ExpenseType.Tip).
    /// </summary>
    public enum ExpenseTypeEnum { Tip = 27 }

    public enum ExpenseTypesIDs { POSDiscounts = 5 }

    /// <summary>
    /// The two choices of the payout selection screen, in its button order.
    /// </summary>
    public enum POS_Functions { MakePayout = 1, DisplayPayouts = 2 }

    /// <summary>
    /// The venue's fiscal (ESD) device (SdlCache.Interfaces.ESDDeviceID). SmartCash and the thermal printer
    /// issue credit notes; the thermal printer validates buyers' TPINs.
    /// </summary>
    public enum PosESDDevices { None = 0, CSFP700 = 1, SmartCash = 2, Aeon = 3, ThermalPrinter = 4, Aeon_Aclas = 5 }

    public enum SmartDeviceInterface { SmartCash = PosESDDevices.SmartCash, ThermalPrinter = PosESDDevices.ThermalPrinter }

    /// <summary>
    /// The fiscal printer of this terminal (SdlCache.ActiveTerminal.FiscalDeviceID).
    /// </summary>
    public enum FiscalPrinterType { None = 0, CSFP700ESDNetwork = 1 }

    /// <summary>
    /// SdlPOSRateRules.POSRateRuleID of a rule that selects the rate.
    /// </summary>
    public enum POSRateRuleList { Rate = 1 }

    /// <summary>
    /// The button themes of SdlCache.ActiveTerminal.PosTheme (setButtonTheme's cases).
    /// </summary>
    public enum PosThemes { List = 0, Small = 1 }

    /// <summary>
    /// The terminal layouts under the names the button grid and scrolling use: the landscape screen is the
    /// full one with the 4:3 scroll steps, the portrait one the compact.
    /// </summary>
    public static class LayoutMode
    {
        public const TerminalLayoutEnum Full = TerminalLayoutEnum.UITouchLandscape, Compact = TerminalLayoutEnum.UITouchPortrait;
    }

    public static class ScreenRatio
    {
        public const TerminalLayoutEnum _4To3 = TerminalLayoutEnum.UITouchLandscape;
    }
}

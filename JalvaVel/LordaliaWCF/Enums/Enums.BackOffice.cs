using System.Runtime.Serialization;
using JalvaVel.LordaliaWCF.Enums;

// The IDs the back-office forms (SharedUtils, SuAccounting, SulUtils, SuReports) compare with database columns or pass as
// security rights. Stock units and product type types follow the contract's MeasurementTypes and
// ProductTypeTypes; security rights follow the suite's numbering (100 accounting, 300 front desk,
// 400 general, 600 reservations, 900 stock control, 1000 POS).
namespace JalvaVel.LordaliaWCF.Enums
{
    /// <summary>SdlProducts.MeasurementTypeID, as the sales analysis names it.</summary>
    public enum measurementTypes
    {
        piece = MeasurementTypes.Unit, gram = MeasurementTypes.Weight, milliLitre = MeasurementTypes.Volume
    }

    /// <summary>SdlProducts.MeasurementTypeID, as the stock take names it.</summary>
    public enum Measurement
    {
        Units = MeasurementTypes.Unit, Weight = MeasurementTypes.Weight, Volume = MeasurementTypes.Volume
    }

    /// <summary>SdTransactions.PaymentTypeID of cash, card and the POS's payouts (SuhPayOut saves 20).</summary>
    public enum PaymentMethod
    {
        Cash = SdlPaymentTypes.Cash, CreditCard = SdlPaymentTypes.CreditCard, PayOut = 20
    }

    /// <summary>SdlProductTypes.ProductTypeType of rooms and conference venues.</summary>
    public enum ProductTypeTypeConsts
    {
        Accommodation = ProductTypeTypes.Accomodation, Conference = ProductTypeTypes.Conference
    }

    /// <summary>Security rights of the cash-up.</summary>
    public enum AppFunction
    {
        Accounts = 100, CashUp = 300, PrintCashUpReport = 1011
    }

    /// <summary>Security rights of the stock processes.</summary>
    public static class BusinessProcess
    {
        public const int StockTakeAdjustVariances = 911;
    }

    /// <summary>Security rights of the reservation and survey screens.</summary>
    public enum SdlSecuredFunctions
    {
        LoadBookingSurveys = 410, CancelReservation = 615
    }

    public static class SdlConstants
    {
        /// <summary>SdReservations.ChannelID of the channel managers the cancellation reports to.</summary>
        public enum Channels
        {
            Booking = 84, Airbnb = 520
        }
    }
}

namespace JalvaVel.LordaliaWCF
{
    /// <summary>SdReservations.ReservationStatusID; 5 is a cancelled (deleted) booking.</summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public enum BrameviaReservationStatus
    {
        [EnumMember] CxLD = 5
    }
}

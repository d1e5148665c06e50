using System;

namespace BelraBex
{
	/// <summary>A payment or credit of a debtor not yet allocated to an invoice.</summary>
	public struct UnallocatedPayment
	{
		public int mTransactionID;
		public bool mIsPayment;
		public DateTime mDateCreated;
		public string mComments;
		public decimal mAmount;
	}

	/// <summary>One refresh point (SsRefreshes): its ID and when it was last changed.</summary>
	public class SdlOneRefresh
	{
		public int refreshID = -1;
		public DateTime refreshStamp;
	}

	/// <summary>Reservation lists' status codes (SdReservations.ReservationStatusID).</summary>
	public class BrameviaReservations
	{
		public enum ResStatus { provisional = 0, confirmed = 1, inhouse = 2, checkedout = 3, cancelled = 4, prosp = 5, waitlist = 6 }
	}

	/// <summary>The debtor adjustments, as the expense types they are saved with.</summary>
	public class EditDebtors
	{
		public enum DepAdjustments { CommissionOwing = 2, CommissionDeducted = 3, CommissionAdjust = 4 }
	}

	/// <summary>The payment types a bank-switch card payment is saved with (SdlPaymentTypes IDs).</summary>
	public enum PaymentType : byte { ptVisaCC = 2, ptBankCC = 4 }

	/// <summary>The applications a licence serial (SdlSerial) may grant, as flags.</summary>
	[Flags]
	public enum ApplicationTypes { Web_Booking = 1, SBE = 2, Time_Engine = 4, Point_Of_Sale = 8 }

	public partial class BrameviaReservation
	{
		/// <summary>SdReservations.ReservationStatusID.</summary>
		public enum Statuses { Provisional = 0, Confirmed = 1, Checkedin = 2, Checkedout = 3, Cancelled = 4 }
	}

	public partial class BrameviaTransaction
	{
		/// <summary>Expense types of commission: raised on a sale, paid, and written off.</summary>
		public enum ExpenseTypes { Sales = 2, Commission = 3, Commission_Adjustment = 4 }
	}
}

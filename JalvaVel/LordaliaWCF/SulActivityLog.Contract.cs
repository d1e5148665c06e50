using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using JalvaVel.LordaliaWCF.Enums;

namespace JalvaVel.LordaliaWCF
{
    /// <summary>
    /// What the activity log (SulUtils.SulActivityLog) reads: the activities the programs record through AddActivity.
    /// </summary>
    public partial interface ILordaliaServer
    {
        /// <summary>The activities recorded from pFrom up to (not including) pTo, the latest first.</summary>
        [OperationContract] List<SdlActivity> LoadActivities(DateTime pFrom, DateTime pTo);
    }

    /// <summary>One activity as AddActivity records it: what was done, by whom and when, and its link (for a
    /// Reservation or GuestCategory activity a reservation, for a TRANSACTION or TransactionCancelled one a
    /// transaction; -1 when none).</summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class SdlActivity
    {
        [DataMember] public DateTime DateCreated { get; set; }
        [DataMember] public int UserID { get; set; }
        [DataMember] public ActivityCategory Category { get; set; }
        [DataMember] public string Activity { get; set; }
        [DataMember] public int LinkID { get; set; }
    }
}

using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace JalvaVel.LordaliaWCF
{
    /// <summary>
    /// What the booking chart (SuhCalndr) reads from LordaliaServer beside SdlCache's products.
    /// </summary>
    public partial interface ILordaliaServer
    {
        /// <summary>
        /// The venue's active reservations that stay in the rooms on at least one day from pFrom up to (not
        /// including) pTo, each with its guest as the first of Contacts.
        /// </summary>
        [OperationContract] List<BrameviaReservation> LoadCalendarReservations(DateTime pFrom, DateTime pTo);
    }
}

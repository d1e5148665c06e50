using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace JalvaVel.LordaliaWCF
{
    /// <summary>What SuhSearchForm (and the group, allocation and out-of-service lists) find reservations by.</summary>
    public partial interface ILordaliaServer
    {
        /// <summary>
        /// The venue's reservations that stay on at least one day from pFrom up to (not including) pTo and whose
        /// guest (first name, last name or both), group name or folio number holds pText (empty: any); the
        /// active ones, or with pCancelled the cancelled ones. Each has its guest as the first of Contacts.
        /// </summary>
        [OperationContract] List<BrameviaReservation> SearchReservations(string pText, DateTime pFrom, DateTime pTo, bool pCancelled);
    }
}

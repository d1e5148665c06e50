/*
 * Carry a POS tab, a reservation status description and a product selling option across the
 * service boundary. They are data contracts in the same namespace as the account and contact
 * classes, with wire names taken from the property names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;

namespace JalvaVel.LordaliaWCF
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class BrameviaPosTab
    {
        [DataMember] public int AccountID { get; set; }
        [DataMember] public string BuyerAddress { get; set; }
        [DataMember] public string BuyerLPONumber { get; set; }
        [DataMember] public string BuyerRegName { get; set; }
        [DataMember] public string BuyerTPIN { get; set; }
        [DataMember] public string BuyerTaxAccName { get; set; }
        [DataMember] public int BuyerType { get; set; }
        [DataMember] public int CNOrigPosTabID { get; set; }
        [DataMember] public bool Closed { get; set; }
        /// <summary>
        /// Closed_Date is a non-nullable DateTime, so an open tab still carries a date value; the
        /// Closed flag is what says whether the tab is closed.
        /// </summary>
        [DataMember] public DateTime Closed_Date { get; set; }
        [DataMember] public int Closed_UserID { get; set; }
        [DataMember] public int ContactID { get; set; }
        [DataMember] public int Covers { get; set; }
        [DataMember] public int DocketPrintCount { get; set; }
        [DataMember] public int ExternalAccountID { get; set; }
        [DataMember] public int ExternalResAccountID { get; set; }
        [DataMember] public int ExternalResContactID { get; set; }
        [DataMember] public int ExternalReservationID { get; set; }
        [DataMember] public int HeldByUserID { get; set; }
        [DataMember] public bool IsDeleted { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string OpenTerminalID { get; set; }
        [DataMember] public int PosTabID { get; set; }
        /// <summary>
        /// Both lists arrive as null, not empty, when the message leaves them out, because
        /// DataContractSerializer does not run constructors.
        /// </summary>
        [DataMember] public List<int> Rooms { get; set; }
        [DataMember] public List<int> SeparatorIndexes { get; set; }
        /// <summary>
        /// An int on the wire. Casting it to PosTableType gives Sitting for 0 and Room for 4, and
        /// nothing here rejects a value outside that enum.
        /// </summary>
        [DataMember] public int TableTypeID { get; set; }
        [DataMember] public string TakeOutContactDetails { get; set; }
        [DataMember] public int UserID { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public partial class SdlReservationStatus
    {
        [DataMember] public string Description { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class SellingOptions
    {
        [DataMember] public string Comment { get; set; }
        [DataMember] public int CommentID { get; set; }
        [DataMember] public int GroupID { get; set; }
        [DataMember] public bool IsActive { get; set; }
        /// <summary>
        /// Price and Quantity are decimals, so a fractional quantity such as 0.5 or a price such as
        /// 12.35 keeps its exact value.
        /// </summary>
        [DataMember] public decimal Price { get; set; }
        [DataMember] public int ProductID { get; set; }
        [DataMember] public decimal Quantity { get; set; }
    }
}

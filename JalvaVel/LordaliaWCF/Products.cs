/*
 * Defines the product and stock records the service exchanges: products, product types,
 * goods-received headers, volume and weight units, stock-take schedules, storage areas and
 * sub-categories. Each class is a plain set of auto-properties marked [DataMember], so
 * DataContractSerializer reads and writes them under the shared BelraBex XML namespace. The peer
 * must use the same namespace and member names for the fields to bind. Nothing here validates
 * anything, and a member missing from an incoming message is left at its type default: 0, false,
 * null or DateTime.MinValue.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;

namespace JalvaVel.LordaliaWCF
{
    /// <summary>
    /// No member sets an Order, so the serializer writes these elements in alphabetical order of
    /// member name. Renaming a property changes both its element name and its position on the wire,
    /// and the other side must match that.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class BrameviaProduct
    {
        [DataMember] public string BarCode { get; set; }
        [DataMember] public bool CanBePurchased { get; set; }
        [DataMember] public bool CanBeSoldAsDouble { get; set; }
        [DataMember] public int CategoryID2 { get; set; }
        [DataMember] public int CategoryID3 { get; set; }
        [DataMember] public int CategoryID4 { get; set; }
        [DataMember] public int CategoryID5 { get; set; }
        /// <summary>
        /// The money values here are decimal, while GoodsReceivedHeader carries its discount and
        /// tax as double. C# has no implicit conversion between the two, so combining them needs an
        /// explicit cast.
        /// </summary>
        [DataMember] public decimal CostPrice { get; set; }
        /// <summary>
        /// This DateTime is not nullable, so an unset date arrives as DateTime.MinValue rather than
        /// null. The serializer keeps the value's Kind when it writes it.
        /// </summary>
        [DataMember] public DateTime CostPriceDate { get; set; }
        [DataMember] public string Description { get; set; }
        [DataMember] public bool IsActive { get; set; }
        [DataMember] public bool IsBulkProduct { get; set; }
        [DataMember] public bool IsPortioned { get; set; }
        [DataMember] public bool IsRecipe { get; set; }
        [DataMember] public bool IsSmallProduct { get; set; }
        [DataMember] public bool IsStockItem { get; set; }
        [DataMember] public bool IsTaxable { get; set; }
        /// <summary>
        /// These ID links, like the others in this class, are plain ints with no reference check. 0
        /// is also what an absent element deserializes to, so this type cannot tell a zero ID from
        /// a missing one.
        /// </summary>
        [DataMember] public int MasterProductID { get; set; }
        [DataMember] public int MeasurementID { get; set; }
        [DataMember] public int MeasurementTypeID { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public bool NeverIssued { get; set; }
        [DataMember] public bool NeverSold { get; set; }
        [DataMember] public bool OnlySoldSmallerUnits { get; set; }
        [DataMember] public int PortionedProductID { get; set; }
        [DataMember] public decimal Price { get; set; }
        [DataMember] public int ProductID { get; set; }
        [DataMember] public int ProductTypeID { get; set; }
        [DataMember] public decimal ReOrderLevel { get; set; }
        [DataMember] public decimal SalesQuantity { get; set; }
        [DataMember] public int ScaleProductID { get; set; }
        [DataMember] public decimal ScaleProductPrice { get; set; }
        /// <summary>
        /// This list is null, not empty, when the sender omits it, so readers need a null check
        /// before enumerating it.
        /// </summary>
        [DataMember] public List<int> SellingOptions { get; set; }
        [DataMember] public int SmallUnitsProductID { get; set; }
        [DataMember] public bool SoldViaScale { get; set; }
        [DataMember] public int SubCategoryID { get; set; }
        [DataMember] public int SubCategoryID2 { get; set; }
        [DataMember] public int SubCategoryID3 { get; set; }
        [DataMember] public int SubCategoryID4 { get; set; }
        [DataMember] public int SubCategoryID5 { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class BrameviaProductType
    {
        [DataMember] public bool BlockPOS { get; set; }
        [DataMember] public string Description { get; set; }
        [DataMember] public string InternetDescription { get; set; }
        [DataMember] public bool Is24Hours { get; set; }
        [DataMember] public bool IsAccommodation { get; set; }
        [DataMember] public bool IsActive { get; set; }
        [DataMember] public bool IsConference { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public bool PlateControl { get; set; }
        [DataMember] public int ProductTypeID { get; set; }
        [DataMember] public ProductTypeTypes ProductTypeType { get; set; }
        /// <summary>
        /// These are plain int IDs, not StorageArea objects, and the list is null when it is not
        /// sent.
        /// </summary>
        [DataMember] public List<int> StorageAreas { get; set; }
        [DataMember] public int VenueID { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class GoodsReceivedHeader
    {
        [DataMember] public decimal DeliveryCost { get; set; }
        [DataMember] public DateTime DeliveryDate { get; set; }
        [DataMember] public bool DeliveryIncludeTax { get; set; }
        [DataMember] public decimal DeliveryTaxAmount { get; set; }
        [DataMember] public bool DiscountInclTax { get; set; }
        [DataMember] public bool InvoiceInclTax { get; set; }
        [DataMember] public string OrderNumber { get; set; }
        [DataMember] public int StorageAreaID { get; set; }
        [DataMember] public SdlAccount Supplier { get; set; }
        /// <summary>
        /// SupplierDiscount and TaxPercentage are double, unlike the decimal amounts beside them.
        /// Applying either to DeliveryCost needs a (decimal) or (double) conversion first, and a
        /// double such as 0.1 is not held exactly.
        /// </summary>
        [DataMember] public double SupplierDiscount { get; set; }
        [DataMember] public double TaxPercentage { get; set; }
        [DataMember] public int UserID { get; set; }
        [DataMember] public string VenueAccountNumber { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class ProductVolume
    {
        /// <summary>
        /// As an int, the largest amount this can carry is 2,147,483,647, and a value beyond that
        /// cannot be stored without overflow.
        /// </summary>
        [DataMember] public int AmountInML { get; set; }
        [DataMember] public bool IsActive { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public int VolumeID { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class ProductWeight
    {
        /// <summary>
        /// This has the same int limit as ProductVolume.AmountInML.
        /// </summary>
        [DataMember] public int AmountInMG { get; set; }
        [DataMember] public bool IsActive { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public int WeightID { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class StockTakeSchedule
    {
        /// <summary>
        /// A default-constructed schedule has ScheduleDate set to DateTime.MinValue and
        /// StorageAreaID set to 0, and those are also the values an empty message gives.
        /// </summary>
        [DataMember] public DateTime ScheduleDate { get; set; }
        [DataMember] public int StorageAreaID { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class StorageArea
    {
        [DataMember] public int AreaID { get; set; }
        [DataMember] public bool IsActive { get; set; }
        [DataMember] public string Name { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/BelraBex")]
    public class SubCategory
    {
        [DataMember] public int CategoryID { get; set; }
        [DataMember] public string Description { get; set; }
        [DataMember] public bool IsActive { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public int ProductTypeID { get; set; }
        [DataMember] public int SubCategoryID { get; set; }
    }
}

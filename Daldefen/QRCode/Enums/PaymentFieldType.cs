/*
 * Payment field kinds, each with an explicit integer value. The values are sparse, so casting an
 * arbitrary int can give a value with no name. Custom is the zero default.
 */
namespace Daldefen.QRCode.Enums
{
    public enum PaymentFieldType
    {
Custom = 0,
Description = 31,
Reference = 33,
Amount = 34,
InvoiceNumber = 35,
FixedFee = 36,
PercentageFee = 37,
MerchantName = 38,
Currency = 39,
Tip = 40,
ServiceCharge = 41,
DateofBirth = 55,
GiftAid = 57,
GiftAidAddress = 58,
Voucher = 60,
SplitBill = 63,
PointofSaleUniqueReference = 66,
Quantity = 67,
VouchersDiscounts = 70,
OtherFees = 71,
PaymentMethod = 72,
CardDetails = 73,
MerchantVoucher = 74,
CardFee = 75,
VoucherGuid = 76,
Table = 77,
WaiterName = 78
    }
}

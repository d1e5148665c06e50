/*
 * Question input kinds, numbered 1 to 24 in a row. No member has value 0, so a default-initialized
 * variable holds no named kind.
 */
namespace Daldefen.QRCode.Enums
{
    public enum QuestionDataType
    {
Text = 1,
Picker = 2,
Number = 3,
Checkbox = 4,
Date = 5,
Email = 6,
Phone = 7,
ClickThrough = 8,
YearPicker = 9,
Hidden = 10,
ReadOnly = 11,
SubHeading = 12,
Tip = 13,
DonationRoundUp = 14,
DonationAmount = 15,
DatePicker = 16,
Voucher = 17,
SplitBill = 18,
CustomAmount = 19,
Quantity = 20,
Card = 21,
MerchantVoucher = 22,
CardFee = 23,
ServiceCharge = 24
    }
}

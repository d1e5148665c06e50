/*
 * Display states for a payment field, each with a fixed explicit integer value.
 */
namespace Daldefen.QRCode.Enums
{
    public enum PaymentFieldState
    {
Normal = 0,
Hidden = 10,
ReadOnly = 11
    }
}

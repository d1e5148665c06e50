/*
 * Tip choices whose Display attribute carries the percentage label. The integer values don't match
 * the percentages, so read labels from the attribute.
 */
using System.ComponentModel.DataAnnotations;

namespace Daldefen.QRCode.Enums
{
    public enum TipOption
    {
        [Display(Name = "0%")]
        Zero = 298,
        [Display(Name = "10%")]
        TenPercent = 278,
        [Display(Name = "12.5%")]
        TwelvePointFivePercent = 279,
        [Display(Name = "15%")]
        FifteenPercent = 280,
        [Display(Name = "20%")]
        TwentyPercent = 282,
        [Display(Name = "30%")]
        ThirtyPercent = 284,
    }
}

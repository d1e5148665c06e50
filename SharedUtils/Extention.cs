/*
 * Provides a decimal extension that drops trailing zeros from a value's scale without changing its
 * value.
 */
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
namespace SharedUtils
{
    public static class Extention
    {
        public static decimal RemoveTrailingZeros(this decimal value)
        {
            // Dividing by a one with 28 decimal places shrinks the scale, so 2.500m becomes 2.5.
            return value / 1.0000000000000000000000000000m;
        }
    }
}

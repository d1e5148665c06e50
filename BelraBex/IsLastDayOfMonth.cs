/*
 * Decides whether a date is the last day of its month by matching its day number against the
 * months that end on that day. Any day below 28 returns false.
 */
using System;

namespace BelraBex
{
    public class IsLastDayOfMonth
    {
        /// <summary>
        /// Only the day, month and year are read, so the time of day has no effect. For example, 30
        /// April returns true and 30 May returns false.
        /// </summary>
        public static bool Check(DateTime pDate)
        {
            switch (pDate.Day)
            {
                case 31:
                    if (pDate.Month == 1 || pDate.Month == 3 || pDate.Month == 5 || pDate.Month == 7 ||
                        pDate.Month == 8 || pDate.Month == 10 || pDate.Month == 12)
                    {
                        return true;
                    }
                    return false;

                case 30:
                    if (pDate.Month == 4 || pDate.Month == 6 || pDate.Month == 9 || pDate.Month == 11)
                    {
                        return true;
                    }
                    return false;

                case 29:
                    if (pDate.Month == 2 && pDate.Year % 4 == 0)
                    {
                        return true;
                    }
                    return false;
                case 28:
                    // February 28 counts only outside leap years, so 28 February 2023 returns true
                    // and 28 February 2024 returns false.
                    if (pDate.Month == 2 && !DateTime.IsLeapYear(pDate.Year))
                    {
                        return true;
                    }
                    return false;

                default:
                    return false;
            }
        }
    }
}

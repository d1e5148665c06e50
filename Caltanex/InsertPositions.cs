/*
 * Names six insert positions, numbered one through six.
 */
namespace Caltanex
{
    public enum InsertPositions
    {
        /// <summary>
        /// Zero, the enum's default value, matches no member.
        /// </summary>
        Before = 1,
        After,
        BeforeBeginning,
        AfterBeginning,
        BeforeEnd,
        AfterEnd
    }
}

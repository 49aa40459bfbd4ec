/*
 * Numbered enumerations of value kinds, regular-expression pattern kinds and unsigned identifier
 * kinds.
 */
namespace SELTETEC.Object.XmlRepresenter
{

    public enum ValueTypes
    {
        String = 0, Bool = 1, Date = 2, DateTime = 3, Byte = 4, UnsignedShort = 5, Short = 6,
        UnsignedInteger = 7, Integer = 8, Double = 9, Float = 10, UnsignedLong = 11, Long = 12, Decimal = 13,
        Custom = 14
    }
    public enum RegExTypes
    {
        Alfa = 0, AlfaNumeric = 1, Integer = 2, Decimal = 3, Email = 4,
        Date = 5, DateTime = 6, Boolean = 7, URL = 8
    }
    /// <summary>
    /// Each member keeps the number of the matching unsigned ValueTypes member, such as UInt = 7 =
    /// UnsignedInteger, so a cast between the two enums keeps its meaning.
    /// </summary>
    public enum IDTypes : byte
    {
        Byte = 4, UShort = 5, UInt = 7, ULong = 11
    }
}

/*
 * Names database provider kinds as a byte-sized enumeration.
 */
namespace SELTETEC.General.Util.General
{
    /// <summary>
    /// Members take implicit values 0 to 6, so reordering changes them.
    /// </summary>
    public enum DbProviderTypes : byte
    {
        MySql,
        MSSql,
        MSSqlCompact,
        Oracle,
        FireBird,
        PostgreSQL,
        SQLite
    }
}

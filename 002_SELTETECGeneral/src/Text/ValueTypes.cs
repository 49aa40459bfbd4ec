using System;

namespace SELTETEC.General.Text {

    /// <summary>
    /// Tipos de valores, con los que se puede trabajar
    /// </summary>
    public enum ValueTypes : byte {
        /// <summary>
        /// Backed by byte, so at most 256 members; values follow declaration order, and reordering
        /// renumbers them.
        /// </summary>
        Byte,
        UInt16,
        UInt32,
        UInt64,
        Guid,
        String,
        Bool,
        Date,
        DateTime,
        SByte,
        Int16,
        Int32,
        Int64,
        Double,
        Float,
        Decimal,
        Custom
    }
}

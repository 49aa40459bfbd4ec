namespace SELTETEC.General.Text {
    /// <summary>
    /// Enumeración para la definición de los tipos de ids
    /// </summary>
    public enum IDTypes {
        /// <summary>
        /// 256 Values.
        /// </summary>
        Byte,
        /// <summary>
        /// 4.294.967.295 Values (Millones).
        /// </summary>
        UInt32,
        /// <summary>
        /// Miles de Millones de valores.
        /// </summary>
        UInt64,
        /// <summary>
        /// 65536 Valores
        /// </summary>
        UInt16,
        /// <summary>
        /// Identificador Unico (16 bytes)
        /// </summary>
        Guid,
        /// <summary>
        /// Cadena de texto
        /// </summary>
        String
    }
}

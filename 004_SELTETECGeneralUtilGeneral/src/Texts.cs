namespace SELTETEC.General.Util.General
{
    /// <summary>
    /// Tipos de comparación disponibles
    /// </summary>
    public enum ComparisonTypes
    {
        /// <summary>
        /// Comparación Exacta
        /// </summary>
        Equals,

        /// <summary>
        /// Comparar contra la derecha
        /// </summary>
        LikeRight,

        /// <summary>
        /// Comparar contra la izquierda
        /// </summary>
        LikeLeft,

        /// <summary>
        /// Comparar completamente
        /// </summary>
        LikeFull
    }

    /// <summary>
    /// Conjunto de Expresiones Regulares precargadas y disponibles
    /// </summary>
    public enum RegExTypes
    {
        /// <summary>
        /// Expresión de Texto Puro
        /// </summary>
        Alfa,

        /// <summary>
        /// Expresión de Alfanumérico
        /// </summary>
        AlfaNumeric,

        /// <summary>
        /// Expresión de Entero
        /// </summary>
        Integer,

        /// <summary>
        /// Expresión de Decimal
        /// </summary>
        Decimal,

        /// <summary>
        /// Expresión de Correo
        /// </summary>
        Email,

        /// <summary>
        /// Expresión de URL
        /// </summary>
        URL,

        /// <summary>
        /// Expresión de Porcentaje
        /// </summary>
        Percentage
    }

    /// <summary>
    /// Conjunto de Textos Utilizados por la Aplicación	
    /// </summary>
    public static class Texts
    {
        #region Expresiones Regulares Standard

        /// <summary>
        /// Expresión Regular para Texto Alfabético  
        /// </summary>        
        public const string REGEX_ALFA = @"^[A-Za-záéíóúñÁÉÍÓÚÑ.\s\&]*$";

        /// <summary>
        /// Expresión Regular para Texto Alfanumérico 
        /// </summary>
        public const string REGEX_ALFANUMERIC = @"^[A-Za-záéíóúñÁÉÍÓÚÑ.\s\&0-9]*$";

        /// <summary>
        /// Expresión Regular para Entero 
        /// </summary>
        public const string REGEX_INTEGER = @"^\d{1,15}$";

        /// <summary>
        /// Expresión Regular para Decimal 
        /// </summary>
        public const string REGEX_DECIMAL = @"^(\d{1,13})(?:\.(\d{0,2}))?$";

        /// <summary>
        /// Expresión Regular para Email
        /// </summary>
        public const string REGEX_EMAIL = @"^[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?$";

        /// <summary>
        /// Expresión Regular para URL 
        /// </summary>
        public const string REGEX_URL = @"^((?#protocol)https?|ftp)://((?#domain)[-A-Za-z0-9.]+)((?#file)/[-A-Za-z0-9+&amp;@#/%=~_|!:,.;]*)?((?#parameters)\?[A-Za-z0-9+&amp;@#/%=~_|!:,.;]*)?$";

        /// <summary>
        /// Expresión Regular para Fecha (aaaa-mm-dd)
        /// </summary>
        public const string REGEX_DATE = @"^\d{4}-\d{2}-\d{2}$";

        /// <summary>
        /// Expresión Regular para Fecha y Hora (aaaa-mm-dd hh:mm:ss)
        /// </summary>
        public const string REGEX_DATETIME = @"^\d{4}-\d{2}-\d{2}( \d{2}:\d{2}(:\d{2})?)?$";

        /// <summary>
        /// Expresión Regular para Booleano
        /// </summary>
        public const string REGEX_BOOLEAN = @"^([Tt]rue|[Ff]alse)$";

        /// <summary>
        /// Expresión Regular para Porcentaje 
        /// </summary>
        public const string REGEX_PERCENTAGE = @"^(\d{1,3})(?:\.(\d{0,2}))?$";

        #endregion

        #region Marcas de Nueva Línea y TABs

        /// <summary>
        /// Nueva Línea
        /// </summary>
        public const string NL_1_TAB = "\n\t";

        /// <summary>
        /// Nueva Línea + TAB
        /// </summary>
        public const string NL_2_TAB = "\n\t\t";

        /// <summary>
        /// Nueva Línea + TAB + TAB
        /// </summary>
        public const string NL_3_TAB = "\n\t\t\t";

        /// <summary>
        /// Nueva Línea + TAB + TAB +TAB
        /// </summary>
        public const string NL_4_TAB = "\n\t\t\t\t";

        /// <summary>
        /// Nueva Línea + TAB +TAB +TAB +TAB 
        /// </summary>
        public const string NL_5_TAB = "\n\t\t\t\t\t";

        /// <summary>
        /// Nueva Línea + TAB + TAB +TAB +TAB + TAB
        /// </summary>
        public const string NL_6_TAB = "\n\t\t\t\t\t\t";

        /// <summary>
        /// Nueva Línea + TAB + TAB +TAB +TAB+ TAB+ TAB 
        /// </summary>
        public const string NL_7_TAB = "\n\t\t\t\t\t\t\t";

        /// <summary>
        /// TAB
        /// </summary>
        public const string TAB_1 = "\t";

        /// <summary>
        /// TAB + TAB
        /// </summary>
        public const string TAB_2 = "\t\t";

        /// <summary>
        /// TAB + TAB + TAB
        /// </summary>
        public const string TAB_3 = "\t\t\t";

        /// <summary>
        /// TAB + TAB + TAB + TAB
        /// </summary>
        public const string TAB_4 = "\t\t\t\t";

        /// <summary>
        /// TAB + TAB + TAB + TAB + TAB
        /// </summary>
        public const string TAB_5 = "\t\t\t\t\t";

        /// <summary>
        /// TAB + TAB + TAB + TAB + TAB + TAB
        /// </summary>
        public const string TAB_6 = "\t\t\t\t\t\t";

        /// <summary>
        /// TAB + TAB + TAB + TAB + TAB + TAB + TAB
        /// </summary>
        public const string TAB_7 = "\t\t\t\t\t\t\t";

        #endregion

        #region Marcas de Bloque de Código (Open)

        /// <summary>
        /// Nueva Línea + Fin del Bloque Open
        /// </summary>
        public const string NL_CO = "\n{\n\t";

        /// <summary>
        /// Nueva Línea + TAB y Fin del Bloque Open
        /// </summary>
        public const string NL_1_TAB_CO = "\n\t{\n\t\t";

        /// <summary>
        /// Nueva Línea + TAB + TAB y Fin del Bloque Open
        /// </summary>
        public const string NL_2_TAB_CO = "\n\t\t{\n\t\t\t";

        /// <summary>
        /// Nueva Línea + TAB + TAB + TAB y Fin del Bloque Open
        /// </summary>
        public const string NL_3_TAB_CO = "\n\t\t\t{\n\t\t\t\t";

        /// <summary>
        /// Nueva Línea + TAB + TAB + TAB + TAB y Fin del Bloque Open
        /// </summary>
        public const string NL_4_TAB_CO = "\n\t\t\t\t{\n\t\t\t\t\t";

        /// <summary>
        /// Nueva Línea + TAB + TAB + TAB + TAB + TAB y Fin del Bloque Open
        /// </summary>
        public const string NL_5_TAB_CO = "\n\t\t\t\t\t{\n\t\t\t\t\t\t";

        /// <summary>
        /// Nueva Línea + TAB + TAB + TAB + TAB + TAB + TAB y Fin del Bloque Open
        /// </summary>
        public const string NL_6_TAB_CO = "\n\t\t\t\t\t\t{\n\t\t\t\t\t\t\t";

        #endregion

        #region Marcas de Bloque de Código (Close)

        /// <summary>
        /// Nueva Línea + Inicio del Bloque Close
        /// </summary>
        public const string NL_CC = "\n}\n";

        /// <summary>
        /// Nueva Línea + TAB + Inicio del Bloque Close
        /// </summary>
        public const string NL_1_TAB_CC = "\n\t}\n";

        /// <summary>
        /// Nueva Línea + TAB + TAB + Inicio del Bloque Close
        /// </summary>
        public const string NL_2_TAB_CC = "\n\t\t}\n";

        /// <summary>
        /// Nueva Línea + TAB + TAB + TAB + Inicio del Bloque Close
        /// </summary>
        public const string NL_3_TAB_CC = "\n\t\t\t}\n";

        /// <summary>
        /// Nueva Línea + TAB + TAB + TAB + TAB + Inicio del Bloque Close
        /// </summary>
        public const string NL_4_TAB_CC = "\n\t\t\t\t}\n";

        /// <summary>
        /// Nueva Línea + TAB + TAB + TAB + TAB+ TAB + Inicio del Bloque Close
        /// </summary>
        public const string NL_5_TAB_CC = "\n\t\t\t\t\t}\n";

        /// <summary>
        /// Nueva Línea + TAB + TAB + TAB + TAB+ TAB + TAB + Inicio del Bloque Close
        /// </summary>
        public const string NL_6_TAB_CC = "\n\t\t\t\t\t\t}\n";

        #endregion

        #region Marcas de Bloque de Código (Open)

        /// <summary>
        /// Nueva Línea + Fin del Bloque Open
        /// </summary>
        public const string NL_PO = "\n(";

        /// <summary>
        /// Nueva Línea + TAB y Fin del Bloque Open
        /// </summary>
        public const string NL_1_TAB_PO = "\n\t(";

        /// <summary>
        /// Nueva Línea + TAB + TAB y Fin del Bloque Open
        /// </summary>
        public const string NL_2_TAB_PO = "\n\t\t(";

        /// <summary>
        /// Nueva Línea + TAB + TAB + TAB y Fin del Bloque Open
        /// </summary>
        public const string NL_3_TAB_PO = "\n\t\t\t(";

        /// <summary>
        /// Nueva Línea + TAB + TAB + TAB + TAB y Fin del Bloque Open
        /// </summary>
        public const string NL_4_TAB_PO = "\n\t\t\t\t(";

        /// <summary>
        /// Nueva Línea + TAB + TAB + TAB + TAB + TAB y Fin del Bloque Open
        /// </summary>
        public const string NL_5_TAB_PO = "\n\t\t\t\t\t(";

        /// <summary>
        /// Nueva Línea + TAB + TAB + TAB + TAB + TAB + TAB y Fin del Bloque Open
        /// </summary>
        public const string NL_6_TAB_PO = "\n\t\t\t\t\t\t(";

        #endregion

        #region Marcas de Bloque de Código (Close)

        /// <summary>
        /// Nueva Línea + Inicio del Bloque Cierre
        /// </summary>
        public const string NL_PC = "\n)";

        /// <summary>
        /// Nueva Línea + TAB + Inicio del Bloque Cierre
        /// </summary>
        public const string NL_1_TAB_PC = "\n\t)";

        /// <summary>
        /// Nueva Línea + TAB + TAB + Inicio del Bloque Cierre
        /// </summary>
        public const string NL_2_TAB_PC = "\n\t\t)";

        /// <summary>
        /// Nueva Línea + TAB + TAB + TAB + Inicio del Bloque Cierre
        /// </summary>
        public const string NL_3_TAB_PC = "\n\t\t\t)";

        /// <summary>
        /// Nueva Línea + TAB + TAB + TAB + TAB + Inicio del Bloque Cierre
        /// </summary>
        public const string NL_4_TAB_PC = "\n\t\t\t\t)";

        /// <summary>
        /// Nueva Línea + TAB + TAB + TAB + TAB+ TAB + Inicio del Bloque Cierre
        /// </summary>
        public const string NL_5_TAB_PC = "\n\t\t\t\t\t)";

        /// <summary>
        /// Nueva Línea + TAB + TAB + TAB + TAB+ TAB + TAB + Inicio del Bloque Cierre
        /// </summary>
        public const string NL_6_TAB_PC = "\n\t\t\t\t\t\t)";

        #endregion
    }    
}

using SELTETEC.General.Utilities.BusinessEntities.Common;

namespace SELTETEC.General.Utilities.BusinessEntities.Common
{
    /// <summary>
    /// Clase entidad para un referencia básica con un identificador de un byte como llave primaria.
    /// </summary>
    public class BasicRefEntity_Byte
    {
        #region Variables Privadas
        public byte ID;
        public string Name;
        /// <summary>
        /// Never read or written in this class.
        /// </summary>
        private string _TableName;
        #endregion
    }

    public class RefEntity_Byte : BasicRefEntity_Byte
    {
        /// <summary>
        /// Adds only a short name to the ID and Name of the base reference.
        /// </summary>
        public string Abreviature;
    }
}

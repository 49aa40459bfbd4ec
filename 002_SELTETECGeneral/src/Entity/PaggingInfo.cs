using System;
using System.Runtime.Serialization;

namespace SELTETEC.General.Entity
{
    /// <summary>
    /// Datos de paginación de un Browse: PageIndex (base 0), PageSize y RowCount (total de filas encontradas).
    /// </summary>
    [Serializable]
    [DataContract]
    public class PaggingInfo
    {
        [DataMember]
        public int PageIndex { get; set; }

        [DataMember]
        public int PageSize { get; set; }

        [DataMember]
        public int RowCount { get; set; }

        public PaggingInfo(int pPageSize, int pPageIndex)
        {
            this.PageSize = pPageSize;
            this.PageIndex = pPageIndex;
        }
    }
}

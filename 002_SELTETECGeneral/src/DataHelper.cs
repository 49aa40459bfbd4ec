using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace SELTETEC.General
{
    /// <summary>
    /// Ayudante de colecciones de datos.
    /// </summary>
    public static class DataHelper
    {
        /// <summary>
        /// Nula o sin elementos cuenta como vacía.
        /// </summary>
        public static bool IsEmpty<T>(this IEnumerable<T> pList)
        {
            return pList == null || !pList.Any();
        }

        public static bool IsEmpty(this DataTable pTable)
        {
            return pTable == null || pTable.Rows.Count == 0;
        }

        /// <summary>
        /// Primer momento del día, ejemplo: 18-11-2011 00:00:00.
        /// </summary>
        public static DateTime SetAsStartDate(this DateTime? pDate)
        {
            return pDate.Value.Date;
        }

        /// <summary>
        /// Último segundo del día, ejemplo: 18-11-2011 23:59:59.
        /// </summary>
        public static DateTime SetAsEndDate(this DateTime? pDate)
        {
            return pDate.Value.Date.AddDays(1).AddSeconds(-1);
        }
    }
}

using System.Collections.Generic;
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
    }
}

/*
 * Stores and reads values in the current application's ASP.NET cache by name; Add keeps the first
 * non-null value under a name with a sliding expiry in hours, and Get returns it with a found
 * flag.
 */
using System;
using System.Web;
using System.Web.Caching;

namespace ZallaLin.General.Util.Web
{
    public static class CacheManager
    {
        public static void Add(string pstrWebCacheName, object pobjValue, uint pintHorasDuracion)
        {
            if (pobjValue == null)
            {
                return;
            }

            // An existing entry is left unchanged, so a later Add under the same name has no
            // effect until it expires.
            if (HttpContext.Current.Cache.Get(pstrWebCacheName) == null)
            {
                HttpContext.Current.Cache.Add(pstrWebCacheName, pobjValue, null,
                                              System.Web.Caching.Cache.NoAbsoluteExpiration,
                                              TimeSpan.FromHours(pintHorasDuracion), CacheItemPriority.Normal, null);
            }
        }

        public static bool Get(string pstrWebCacheName, out object pobjValue)
        {
            if (String.IsNullOrEmpty(pstrWebCacheName))
            {
                throw new ArgumentException("Debe ser definido el alias para el objeto en la cache web");
            }
            pobjValue = HttpContext.Current.Cache.Get(pstrWebCacheName);

            if (pobjValue == null)
            {
                return false;
            }

            return true;
        }
    }
}

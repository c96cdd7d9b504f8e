using System;
using System.Runtime.Caching;

namespace Cysaren.Diagnostics
{
    /// <summary>
    /// A process-wide cache of objects by key; an item not read for an hour is dropped.
    /// </summary>
    public static class ObjectCache
    {
        public static void AddItemToCache(string pKey, object pItem)
        {
            MemoryCache.Default.Set(pKey, pItem, new CacheItemPolicy { SlidingExpiration = TimeSpan.FromHours(1) });
        }

        /// <summary>
        /// The item of that key, or null (default) when none is cached.
        /// </summary>
        public static T GetObject<T>(string pKey)
        {
            return (T)MemoryCache.Default.Get(pKey);
        }
    }
}

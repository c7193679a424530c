/*
 * Hands out one shared provider per requested type, built by the factory on first request and
 * cached under the type's full name, matched case-insensitively.
 */
using System;
using KudySharp.Utility;

namespace Dalnetec.Data
{
    public static class DataProviderManager
    {
        private static readonly ReadFreeCache<string, object> providerCache = KudySharp.Utility.ReadFreeCache<string, object>.Create(StringComparer.OrdinalIgnoreCase);

        public static TProvider Get<TProvider>()
        {
            string providerName = typeof(TProvider).FullName;

            object provider = providerCache.Get(providerName, key=> DataProviderFactory.Create<TProvider>());
            return (TProvider)provider;
        }
    }
}

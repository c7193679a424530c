/*
 * Creates a provider by reflection, loading the class from an assembly named by configuration and
 * casting it to the requested interface type. Any failure is logged when error logging is on, then
 * rethrown wrapped.
 */
using System;
using System.Reflection;
using Dalnetec.Zenvivo;
using Dalnetec.Utility;

namespace Dalnetec.Data
{
    internal static class DataProviderFactory
    {
        private static LogManager.Logger logger = LogManager.GetCurrentClassLogger();

        public static TProvider Create<TProvider>()
        {
            TProvider ret;
            Type t = typeof(TProvider);
            // The name drops the type's first character: an interface OrderRepo under configured
            // name P gives P.rderRepo, so IOrderRepo gives P.OrderRepo.
            string providerType = ZenvivoConfigs.Dalnetec_Db_Provider + "." + t.Name.Substring(1);

            try
            {
                // CreateInstance returns null when the type is missing; that fails here like a
                // load or cast failure, so no null provider is cached.
                var instance = Assembly.Load(ZenvivoConfigs.Dalnetec_Db_Provider).CreateInstance(providerType);
                if (instance == null)
                {
                    throw new TypeLoadException("Type " + providerType + " is not found.");
                }
                // A class that does not implement TProvider throws here and is handled by the
                // catch below.
                ret = (TProvider)instance;
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.Error(ex, "Fail to create provider instance of " + providerType);
                }
                throw new Exception("Fail to create provider instance of " + providerType, ex);
            }
            return ret;
        }
    }
}

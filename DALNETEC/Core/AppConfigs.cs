/*
 * Reads two application settings lazily and caches each in a static field, so the configuration
 * file is consulted only on first access and later edits are not picked up. A missing key falls
 * back to a hard-coded default, so neither value is unset after its first read.
 */
using System.Configuration;
using KudySharp.Utility;

namespace DALNETEC.Core
{
    public static class AppConfigs
    {
        private static string _DALNETEC_ZENVIVO = null;
        public static string DALNETEC_ZENVIVO
        {
            get
            {
                if (_DALNETEC_ZENVIVO == null)
                {
                    _DALNETEC_ZENVIVO = ConfigurationManager.AppSettings["DALNETEC.ZENVIVO"] ?? "127.0.0.1:12321";
                }
                return _DALNETEC_ZENVIVO;
            }
        }


        private static bool? _DALNETEC_ShowFriendlyErrorPage = null;
        public static bool DALNETEC_ShowFriendlyErrorPage
        {
            get
            {
                if (!_DALNETEC_ShowFriendlyErrorPage.HasValue)
                {
                    string value = ConfigurationManager.AppSettings["DALNETEC.ShowFriendlyErrorPage"] ?? "false";
                    _DALNETEC_ShowFriendlyErrorPage = Utils.StringToBool(value);
                }
                return _DALNETEC_ShowFriendlyErrorPage.Value;
            }
        }
    }
}

/*
 * Reads the Dalnetec.ShowFriendlyErrorPage app setting on first access, treating a missing key as
 * "false", and keeps the parsed flag for every later read.
 */
#region

using System.Configuration;
using KudySharp.Utility;

#endregion

namespace Dalnetec.Business
{
    public static class DalnetecConfigs
    {
        private static bool? _Dalnetec_ShowFriendlyErrorPage;
        public static bool Dalnetec_ShowFriendlyErrorPage
        {
            get
            {
                // The nullable field records whether configuration has been read yet; once it is
                // set, later edits to the setting go unseen.
                if (!_Dalnetec_ShowFriendlyErrorPage.HasValue)
                {
                    var value = ConfigurationManager.AppSettings["Dalnetec.ShowFriendlyErrorPage"] ?? "false";
                    _Dalnetec_ShowFriendlyErrorPage = Utils.StringToBool(value);
                }
                return _Dalnetec_ShowFriendlyErrorPage.Value;
            }
        }
    }
}

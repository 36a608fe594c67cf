/*
 * Holds sample User-Agent strings for a desktop browser, a mobile browser and an Android app
 * webview, which can be passed as the userAgent argument to QualarexRequest. They are static,
 * writable fields, so assigning one changes it for every caller.
 */
using System;

namespace Qualarex.Net
{
    /// <summary>
    /// 一些模拟类型引擎
    /// </summary>
    public class UserAgents
    {
        /// <summary>
        /// Does nothing; all the values are static, so no instance is needed to read them.
        /// </summary>
        public UserAgents()
        {

        }

        /// <summary>
        /// PC模拟
        /// </summary>
        public static string PC = "Mozilla/5.0 (Windows NT 6.2) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/28.0.1500.95 " +
                                 "Safari/537.36 OPR/15.0.1147.153";

        /// <summary>
        /// WAP(手机)模拟
        /// </summary>
        public static string Mobile = "Mozilla/5.0 (iPhone; U; CPU iPhone OS 4_0 like Mac OS X; en-us) AppleWebKit/" +
                                      "532.9 (KHTML, like Gecko) Version/4.0.5 Mobile/8A293 Safari/6531.22.7";

        /// <summary>
        /// APP模拟
        /// </summary>
        public static string App =
            "Mozilla/5.0 (Linux; Android 6.0; 1503-A01 Build/MRA58K; wv) AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 Chrome/53.0.2785.49 Mobile MQQBrowser/6.2 TBS/043220 Safari/537.36/APP_Android";
    }
}

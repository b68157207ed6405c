using System;
using System.Net.Mail;
using Microsoft.Win32;

namespace SelroLia.Util {
    /// <summary>
    /// This class contains general misc utility methods
    /// </summary>
    public class GeneralUtils {
        /// <summary>
        /// Set once by the static constructor, before the first getVoid call.
        /// </summary>
        private static bool _useVbscriptVoid;

        /// <summary>
        /// For some reason, on Windows XP SP2, javascript:void(0); no longer works,
        /// use vbscript:void instead.
        /// </summary>
        /// <returns></returns>
        public static string getVoid() {
            if (_useVbscriptVoid)
                return "vbscript:void";
            return "javascript:void(0);";
        }

        /// <summary>
        /// Check to see if SP2 is installed with WinXP
        /// </summary>
        static GeneralUtils() {
            _useVbscriptVoid = false;
            RegistryKey macKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
            object val = macKey.GetValue("CSDVersion");
            // A missing CSDVersion value, as with no service pack, keeps the javascript form;
            // otherwise any text containing "Service Pack 2" switches it.
            if (val != null && val.ToString().IndexOf("Service Pack 2") != -1) {
                _useVbscriptVoid = true;
            }
        }
    }
}

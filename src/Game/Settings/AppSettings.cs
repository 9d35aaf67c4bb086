/*
 * Exposes fixed build metadata (source revision, bundle version, bundle identifier and engine
 * version) as read-only static properties over private static strings.
 */
namespace Game.Settings
{
    public class AppSettings
    {
        /// <summary>
        /// These fields are only set by their initializers; nothing in this class assigns them
        /// again.
        /// </summary>
        static string _GitRevision = "0ba0a37";
        static string _BundleVersion = "8.0.25";
        static string _BundleIdentifier = "com.wb.goog.norsavan.psych";
        static string _UnityVersion = "5.3.6p7";

        public AppSettings() { }
        public static string GitRevision { get { return AppSettings._GitRevision; } }
        public static string BundleVersion { get { return AppSettings._BundleVersion; } }
        public static string BundleIdentifier { get { return AppSettings._BundleIdentifier; } }
        public static string UnityVersion { get { return AppSettings._UnityVersion; } }
    }
}

/*
 * Holds the service keys, endpoint URLs, ad unit identifiers and one numeric app ID that the
 * client uses, each exposed through a read-only static property over a private static field.
 */
namespace Game.Settings
{
    public static class Credentials
    {
        static string _FlurryKey = "FLURRY_API_KEY";
        static string _FirebaseAPIKey = "FIREBASE_API_KEY";
        static string _FirebaseDBUrl = "https://game-database.example/";
        static string _MfWebServiceUrl = "https://game-services.example/";
        static string _MoPubBanner320x50 = "MOPUB_BANNER_AD_UNIT_ID";
        static string _MoPubRewardVideo = "MOPUB_REWARD_VIDEO_AD_UNIT_ID";
        /// <summary>
        /// This is the only integer entry, so its property returns an int while all the others
        /// return strings.
        /// </summary>
        static int _SwrveAppID = 0;
        static string _SwrveAPIKey = "SWRVE_API_KEY";
        /// <summary>
        /// The getters only read the fields, and nothing in this class changes those fields after
        /// type initialization.
        /// </summary>
        public static string FlurryKey { get { return Credentials._FlurryKey; } }
        public static string FirebaseAPIKey { get { return Credentials._FirebaseAPIKey; } }
        public static string FirebaseDBUrl { get { return Credentials._FirebaseDBUrl; } }
        public static string MfWebServiceUrl { get { return Credentials._MfWebServiceUrl; } }
        public static string MoPubBanner320x50 { get { return _MoPubBanner320x50; } }
        public static string MoPubRewardVideo { get { return _MoPubRewardVideo; } }
        public static int SwrveAppID { get { return _SwrveAppID; } }
        public static string SwrveAPIKey { get { return _SwrveAPIKey; } }
    }
}

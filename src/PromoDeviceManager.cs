/// <summary>
/// Fixed lookup of platform, screen, paid-type, store and game identifiers, with the current device
/// profile held in private static fields. Nothing in the class assigns those fields, so every
/// getter returns its starting value. isScreenHD and isPrem turn the current screen type and paid
/// type into flags by plain string comparison. The constants are the only values the current fields
/// take here.
/// </summary>
public class PromoDeviceManager {

    public const string IPHONE          = "IPHONE";
    public const string IPAD            = "IPAD";
    public const string ANDROID_TABLET  = "ANDROID_TABLET";
    public const string ANDROID_PHONE   = "ANDROID_PHONE";
    public const string WP8             = "WP8";
    public const string WIN8            = "WIN8";
    public const string MAC             = "MAC";

    public const string HD_TYPE         =  "TABLET";
    public const string NORMAL_TYPE     =  "PHONE";
    public const string TOPDESK_TYPE    =  "WINDOWS";

    public const string APP_FREE        = "FREE";
    public const string APP_PAID        = "PAID";
    public const string GOOGLE_PLAY     = "GOOGLE";
    public const string IOS             = "IOS";
    public const string AMAZON          = "AMAZON";
    public const string NOOK            = "NOOK";

    public const string APP_STORE       = "APPLE";
    public const string WP8_STORE       = "WP8";
    public const string WIN8_STORE      = "WIN8";

    public const string CASTLE_ID       = "CastleSecrets";
    public const string TANKS_ID        = "DoodleTanks";

    public const string GP_VERSION      = "1.1.0";
    public const string AMAZON_VERSION  = "1.1.0";
    public const string NOOK_VERSION    = "1.1.0";
    public const string WP8_VERSION     = "1.1.0";
    public const string WIN8_VERSION    = "1.1.0";
    public const string MAC_VERSION     = "1.1.0";


    /// <summary>
    /// Starting values, never changed by this class, so the profile is an Android tablet running
    /// the paid build from Google Play.
    /// </summary>
    private static string current_platform   = ANDROID_TABLET;
    private static string current_screen     = HD_TYPE;
    private static string current_paid_type  = APP_PAID;
    private static string current_game_id    = TANKS_ID;
    private static string current_store      = GOOGLE_PLAY;
    private static string current_version    = GP_VERSION;
    
    public static string getCurrentPlatform() {
        return current_platform;
    }

    public static string getCurrentScreen() {
        return current_screen;
    }

    public static string getCurrentPaidType() {
        return current_paid_type;
    }

    public static string getCurrentGameId() {
        return current_game_id;
    }

    public static string getCurrentStore() {
        return current_store;
    }

    public static string getCurrentVersion() {
        return current_version;
    }

    /// <summary>
    /// Example: "TABLET" or "WINDOWS" gives true, and "PHONE" gives false.
    /// </summary>
    public static bool isScreenHD() {
        return current_screen == HD_TYPE || current_screen == TOPDESK_TYPE;
    }

    /// <summary>
    /// True only when the paid type is exactly "PAID", so "FREE" or any other value gives false.
    /// </summary>
    public static bool isPrem() {
        return current_paid_type == APP_PAID;
    }
}

/*
 * Collects the category labels for log messages as static readonly strings, each a name padded
 * with spaces inside square brackets; for example, BOARD holds "[ Board ]".
 */
namespace ElbeLor.GameEngine.Libs.Log
{
    /// <summary>
    /// Because these are static readonly fields rather than const, their values are read at run
    /// time instead of being copied into referencing code when it is compiled.
    /// </summary>
    public class LogTags
    {
        public static readonly string SCREEN_ORIENTATION = "[ Screen Orientation ]";
        public static readonly string AB_TESTING = "[ AB Testing ]";
        public static readonly string APP_FOCUS = "[ Application Focus ]";
        public static readonly string ANALYTICS = "[ Analytics ]";
        public static readonly string ANIMATION = "[ Animation ]";
        public static readonly string BOARD = "[ Board ]";
        public static readonly string BOOSTER = "[ Booster ]";
        public static readonly string CURRENCY = "[ Currency ]";
        public static readonly string COINS = "[ Coins ]";
        public static readonly string CRM = "[ Crm ]";
        public static readonly string DIALOG = "[ Dialog ]";
        /// <summary>
        /// The field name is plural but its text is singular, so log filters must match "[ Event
        /// ]".
        /// </summary>
        public static readonly string EVENTS = "[ Event ]";
        public static readonly string FACEBOOK = "[ Facebook ]";
        /// <summary>
        /// FRIENDS and FB_REQUEST share the word Facebook with FACEBOOK but are distinct strings,
        /// so a filter on "[ Facebook ]" matches neither of the other two.
        /// </summary>
        public static readonly string FRIENDS = "[ Facebook Friends ]";
        public static readonly string FB_REQUEST = "[ Facebook Req ]";
        public static readonly string GENERAL = "[ General ]";
        public static readonly string INIT = "[ Init ]";
        public static readonly string IO = "[ I/O ]";
        public static readonly string LEVEL = "[ Level ]";
        public static readonly string LIFE = "[ Life ]";
        public static readonly string MAP = "[ Map ]";
        public static readonly string NETWORK = "[ Network Request ]";
        /// <summary>
        /// PAYMENT and PURCHASE are separate tags, as are CURRENCY and COINS, so each pair yields
        /// two different labels.
        /// </summary>
        public static readonly string PAYMENT = "[ Payment ]";
        public static readonly string PLUGINS = "[ External Plugins ]";
        public static readonly string PROGRESS = "[ Progress ]";
        public static readonly string PURCHASE = "[ Purchase ]";
        public static readonly string USER_INFO = "[ User Info ]";
        public static readonly string SCENE = "[ Scene ]";
        public static readonly string SOCIAL = "[ Social ]";
        public static readonly string TUTORIAL = "[ Tutorial ]";
        public static readonly string WHEEL = "[ Wheel ]";
        public static readonly string GIFT_EVENT = "[ Gift Event ]";
        public static readonly string CRITICAL = "[ Critical ]";
        public static readonly string TREASURE = "[ Treasure ]";
        public static readonly string TOURNAMENT = "[ Tournament ]";
        public static readonly string ADVERTISEMENT = "[ Advertisement ]";
        public static readonly string OFFER_FLOW = "[ Offer Flow ]";
    }
}

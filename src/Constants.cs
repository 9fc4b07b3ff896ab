public static class Constants
{
    #region enums

	/// <summary>
    /// The scene identifier.
    /// </summary>
    public enum SceneIdentifier
    {
        GAME_LIST,
        LOADING_SCREEN,
        ACHIEVEMENTS,
        HELP,
        LOGIN_CHOICE,
        LOGIN_REGISTRATION,
        SETTINGS,
        START_GAME,
        START_GAME_RECENT,
        START_GAME_USERNAME,
        STORE,
        GAME_SUMMARY,
        SCENE_SELECTION,
        TORTUGA,
        LUCKY_JACKS,
        BARRACKS,
        GOLD_RUSH,
        FAMILY_ROOM
    };

    public enum ServerConnection
    {
        DEV,
        TEST,
        INTEGRATION,
        PROD
    };

    public enum LoggingLevel
    {
        NONE,
        ERRORS_ONLY,
        ALL
    };
    #endregion

    /// <summary>
    /// Resolved on every read from ServerEnvironment, so switching environments needs only the
    /// constant changed.
    /// </summary>
    public static string SERVER_URL{
        get{
            switch(Constants.ServerEnvironment){
                 case Constants.ServerConnection.PROD:
                     return "http://webservices.game.example/api";
                 case Constants.ServerConnection.TEST:
                     return "http://test-server.game.example/api";
                default:
                    return "NO URL FOR YOU";
            }
        }
    }

    /// <summary>
    /// Specifies the pool for level spawns.
    /// </summary>
    public const string POOL_LEVEL_SPAWNS = "jack";
    /// <summary>
    /// Compile-time setting read by SERVER_URL; only PROD and TEST map to an address, DEV and
    /// INTEGRATION fall through to the default string.
    /// </summary>
    public const ServerConnection ServerEnvironment = ServerConnection.PROD;
    public const LoggingLevel LogLevel = LoggingLevel.NONE;

    #region Definition of constants relating to the Jacks fame system and the gameplay

    /// <summary>
    /// this indicates how the perecentile is calculated. we need a static max since we don't have 65k jacks users.
    /// we set a max and calculate accordingly.
    /// </summary>
    public const short GAME_MAX_ROUNDS = 10;
    public const short DEFAULT_PLAYER_COUNT = 2;
    public const float FixedDeltaTime = 0.02f;
    /// <summary>
    /// Fame percentiles are scaled against this fixed ceiling rather than the real player count.
    /// </summary>
    public const float MAX_FAME_PERCENTILE = 1000.0f;
    public const int ACHIEVEMENT_SKIP_COST = 50;
    #endregion

    #region URL constants

    /// <summary>
    /// Jacks app URL for upvote.
    /// </summary>
    public const string RATE_URL = "https://play.google.com/store/apps/details?id=com.caldaro.jacks";

    /// <summary>
    /// Jacks app url for updates.
    /// </summary>
    public const string UPDATE_URL = "https://play.google.com/store/apps/details?id=com.caldaro.jacks";

    /// <summary>
    /// Jacks TOS url.
    /// </summary>
    public const string TOS_URL = "http://game.example/";
    #endregion

    #region Purchase Keys

    // All of the available In App Purchase Keys
    public const string PURCHASE_KEY_ADS = "com.caldaro.jacks.remove_ads";

    /// <summary>
    /// Prefixes are joined with an item suffix to form a store product key, so they must keep their
    /// trailing underscore.
    /// </summary>
    public const string PURCHASE_KEY_COINS_PREFIX = "com.caldaro.jacks.coins_";
    public const string PURCHASE_KEY_JACK_PREFIX = "com.caldaro.jacks.jack_";
    public const string PURCHASE_KEY_BALL_PREFIX = "com.caldaro.jacks.ball_";
    public const string PURCHASE_KEY_BUNDLE_PREFIX = "com.caldaro.jacks.bundle_";
    #endregion

}

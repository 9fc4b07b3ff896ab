/// <summary>
/// Holds the user-facing text for gameplay feedback, results, dialogs and the rate prompt. Each
/// read-only property rebuilds a small array of variants on every read and returns one picked at
/// random by RandomString, so two reads of the same property can give different text. Properties
/// with one variant always return it. Plain const strings are fixed, and several strings of both
/// kinds carry a {0} placeholder that the caller must format before display.
/// </summary>
public static class ConstantText
{
    /// <summary>
    /// Only one variant, but it goes through RandomString like the rest, so more entries can be
    /// added to the array without changing how callers read it.
    /// </summary>
    public static string FREE_CATCH_SUCCESS_MESSAGE
    {
        get
        {
            string[] options =
            {
                "Free Catch!"
            };

            return RandomString(options);
        }
    }

    public static string CATCH_SUCCESS_MESSAGE
    {
        get
        {
            // 24 variants, so RandomString picks an index from 0 to 23, each equally likely.
            string[] options =
            {
                "Good!","Cool!","Got it!","Nice!","Yes!","Fun!","Yeah!","Yay!","Wow!",
                "Booyah!","Cha-Ching!","Bam!","Sweet!","Saweet!","Score!","On Fire!","Blazing!","Killing it!",
                "Killed it!","Holla!","Not bad!","Rad!","Tight!","Wicked!"
            };

            return RandomString(options);
        }
    }

    public static string CATCH_FAILURE_MESSAGE
    {
        get
        {
            // 21 variants, giving indices 0 to 20.
            string[] options =
            {
                "Fail!","Drop!","Balls!","Darn!","Aww!","Oops!","Miss!","Bummer!","Wrong!","Oh Snap!",
                "Arrgghh!","Really?!","Lame!","Sucka!","Lame Sauce!","Blew It!","Loser!","Noob!",
                "Pwned!","Burn!","Ouch!"
            };

            return RandomString(options);
        }
    }

    public static string InvitationMessage
    {
        get
        {
            // {0} is left for the caller to fill, for example with string.Format and the name of
            // whoever sends the challenge.
            string[] options =
            {
                "{0} challenges you. Don't drop the ball!"
            };
            return RandomString(options);
        }
    }

    public static string PREPARE_ROUND_TEXT_FIRST
    {
        get
        {
            string[] options =
            {
                "Prepare for round {0}!"
            };

            return RandomString(options);
        }
    }//{0} = round number(1 indexed)

    public static string PREPARE_ROUND_TEXT_NORMAL
    {
        get
        {
            string[] options =
            {
                "Sweet! You made it to round {0}!"
            };

            return RandomString(options);
        }
    }//{0} = round number(1 indexed)

    public static string PREPARE_ROUND_TEXT_FINAL
    {
        get
        {
            string[] options =
            {
                "Awesome! Get ready for the final round!"
            };

            return RandomString(options);
        }
    }

    /// <summary>
    /// A const is copied into each caller at compile time; {0} is the bundle to be named, and the
    /// \n splits the prompt across two lines.
    /// </summary>
    public const string DIALOG_CONFIRM_BUY_BUNDLE =
        "Are you sure you want to get\n'{0}'";

    public static string GAME_LOST_TEXT
    {
        get
        {
            // 8 variants, indices 0 to 7.
            string[] options =
            {
                "Better luck next time!", "You got bounced!", "You lost. Play again!", "You got Jacked!",
                "You lost. Payback time!", "You lost. Rematch now!", "Balls! Maybe next time!",
                "Ouch! Looks like you need some practice!"
            };

            return RandomString(options);
        }
    }

    public static string GAME_TIE_TEXT
    {
        get
        {
            string[] options =
            {
                "Tied. Are you kidding? Rematch time!"
            };

            return RandomString(options);
        }
    }

    public static string GAME_WON_TEXT
    {
        get
        {
            // Also 8 variants, indices 0 to 7.
            string[] options =
            {
                "Winning never gets boring!", "You're the boss!", "Awesomeness! You win!",
                "You win! You win! You win!", "Yawn, you won again...", "Victory is yours!",
                "Game goes to YOU!", "Rocked that game, you win!"
            };

            return RandomString(options);
        }
    }

    public static string GAME_WON_ON_FIRST_TURN_TEXT
    {
        get
        {
            // 3 variants; the blank line before the closing brace adds no element.
            string[] options =
            {
                "Awesome! You can't lose... but your opponent gets one chance to tie",
                "Wow! Your opponent gets one chance to tie, otherwise you win. Be sure to attack!",
                "Good news - you can't lose. Bad news - they get one chance to tie. Time to attack!"

            };

            return RandomString(options);
        }
    }

    public const string PRACTICE_MODE_GAME_WON = "You won the game! Let's start over";

    public static string DIALOG_ERROR_NETWORK
    {
        get
        {
            string[] options =
            {
                "Your connection failed! Sorry, try again."
            };

            return RandomString(options);
        }
    }//Used when we fail without caching the results

    public static string DIALOG_ERROR_SEND_DATA_LATER
    {
        get
        {
            string[] options =
            {
                "Oops connection lost but we didn't lose your game. We will update when we can.",
                "Oops connection lost but we saved your game! We will update asap.",
                "Your connection failed but we saved your game! We will update as soon as we can."
            };

            return RandomString(options);
        }
    }//Used right after game completes, but now connection is lost in middle of catch animation

    /// <summary>
    /// {0} is the coin cost to skip.
    /// </summary>
    public const string DIALOG_CONFIRM_SKIP_ACHIEVEMENT_TEXT =
        "Can't hack it?  It'll cost you {0} coins to skip.";

    public const string DIALOG_TUTORIAL_AVAILABLE =
        "Would you like to view the tutorial?";

    public const string DIALOG_ERROR_TRYING_TO_SEND_CACHED_DATA =
        "Trying to send data from last time.  Please retry or come back once you have an internet connection.";

    public const string DIALOG_FACEBOOK_INVITE_SENT =
        "Whenever your friend accepts, a game will be started.";

    public const string DIALOG_ERROR_FACEBOOK_ONLY =
        "Oops your account is tied to Facebook, try again. You can change this in settings after you login.";

    public const string DIALOG_ERROR_FACEBOOK_LOGOUT_PASSWORD_NOT_SET =
        "Before logging out of Facebook, please set a password.";

    public const string DIALOG_ERROR_USERNAME_TAKEN =
        "Username already jacked. Get Creative.";

    public const string DIALOG_ERROR_WRONG_PASSWORD =
        "Are you sure? Password incorrect.";

    public const string DIALOG_ERROR_INVALID_EMAIL =
        "Are you sure? Email invalid.";

    public const string DIALOG_ERROR_INVALID_USERNAME =
        "Are you sure? Username invalid.";

    /// <summary>
    /// {0} is the name that was looked up.
    /// </summary>
    public const string DIALOG_ERROR_USERNAME_NOT_FOUND =
        "Are you sure? {0} was not found.";

    public static string DIALOG_ERROR_NOT_ENOUGH_MONEY
    {
        get
        {
            // {0} is the shortfall in coins, not the full price, as the wording says "more coins".
            string[] options =
            {
                "You need {0} more coins for that! Snag some."
            };

            return RandomString(options);
        }
    }

    public static string GAME_FAIL_TEXT_NOT_ENOUGH_JACKS
    {
        get
        {
            // Two variants here and in the too-many-jacks text, so Random.Range(0, 2) returns 0 or
            // 1.
            string[] options =
            {
                "You didn't pick up enough jacks", "Faster! You didn't pick up enough jacks"
            };

            return RandomString(options);
        }
    }

    public static string GAME_FAIL_TEXT_TOO_MANY_JACKS
    {
        get
        {
            string[] options =
            {
                "You picked up too many jacks", "Pay attention! You picked up too many jacks"
            };

            return RandomString(options);
        }
    }

    public static string GAME_FAIL_TEXT_CATCH_ATTEMPT_MISS
    {
        get
        {
            // Three variants here and in the bounced-twice text, indices 0 to 2.
            string[] options =
            {
                "Touch the ball in the circle to catch", "Tap the ball to catch it when it's inside the target",
                "To catch the ball tap it inside the circle"
            };

            return RandomString(options);
        }
    }

    public const string GAME_FAIL_TEXT_BOMB_COLLECTED = "Ouch! You touched the bomb";
    
    public static string GAME_FAIL_TEXT_BALL_BOUNCED_TWICE
    {
        get
        {
            string[] options =
            {
                "You didn't catch the ball", "Sleeping? You didn't catch the ball", "Did you forget? You must catch the ball"
            };

            return RandomString(options);
        }
    }

    public const string DIALOG_ERROR_UPDATE_AVAILABLE = "Score the new version now! It won't take long.";
    public const string DIALOG_ERROR_UPDATE_REQUIRED = "Snag the newest version first!";
    /// <summary>
    /// Same text as DIALOG_ERROR_RETRY, so the shown message does not tell the two cases apart.
    /// </summary>
    public const string DIALOG_ERROR_MAINTENANCE_MODE = "Sorry we dropped the ball! Try again.";
    public const string DIALOG_ERROR_RETRY = "Sorry we dropped the ball! Try again.";
    public const string DIALOG_ERROR_PASSWORD_REQUIRED = "Your device is tied to an account with a password. Please enter your password or create a new account.";
    public const string DIALOG_SUCCESS_TEXT = "You did it!";
	public const string DIALOG_PURCHASE_FAILED = "There was a problem processing the purchase. Please contact support if you believe the purchase was completed.";
    public const string DIALOG_PURCHASES_DEFERRED = "Your purchase is pending. Upon approval, it will be processed and delivered.";
    public const string DIALOG_PURCHASES_NOTHING_RESTORE = "You have no purchases to restore.";
    public const string DIALOG_PLAYER_REPORTED_SUCCESS = "Player successfully reported.";

    /// <summary>
    /// Returns null for a null or empty array; every array above has at least one entry, so the
    /// shown properties never reach that branch.
    /// </summary>
    private static string RandomString(string[] options)
    {
        if (options == null || options.Length == 0)
        {
            return null;
        }

        // With int arguments, UnityEngine.Random.Range excludes the maximum, so the index stays
        // inside the array; for example, Length 3 gives 0, 1 or 2.
        int index = UnityEngine.Random.Range(0, options.Length);
        return options[index];
    }
    public const string RATE_GAME_TITLE = "Rate Jacks 3D";
	/// <summary>
	/// The leading and trailing \n\n pad the message with blank lines inside the native rate
	/// dialog, where UIUtils.ShowRateAppDialog passes it.
	/// </summary>
	public const string RATE_GAME_MESSAGE = "\n\nIf you're enjoying Jacks 3D, please take a moment to rate it. Thanks for your support!\n\n";
	public const string RATE_GAME_BUTTON_NEVER = "No thanks";
	public const string RATE_GAME_BUTTON_LATER = "Remind later";
	public const string RATE_GAME_BUTTON_NOW = "Rate now";

}

/*
 * Gives integer codes to achievement categories and, in the nested Extras class, defines enums
 * named after single categories whose members qualify that category's case, item type, modifier or
 * day. The types hold no state and no logic, and nothing links an Extras enum to its category
 * except the matching name.
 */
namespace Storm.Jacks.Common.Achievements
{
    public class AchievementCategory
    {
        /// <summary>
        /// Every member has an explicit number, so an int cast to this enum maps by these values
        /// and renumbering a member changes which category a stored number means; no member has 25,
        /// so casting 25 gives an unnamed value.
        /// </summary>
        public enum AchievementCategoryType {
            START_X_GAMES_IN_Y_CASE           = 1,
            START_X_GAMES_IN_Y_DAYS           = 2,
            SPEND_X_COINS                     = 3,
            COMPLETE_X_GAMES_IN_Y_CASE        = 4,
            WIN_X_GAMES_IN_Y_CASE             = 5,
            THROW_BALL_X_TIMES_IN_Y_DAYS      = 6,
            COMPLETE_Y_ROUND_X_TIMES          = 7,
            CATCH_BALL_X_TIMES_IN_Y_DAYS      = 8,
            USE_X_BOOSTS_IN_Y_GAMES           = 9,
            USE_X_ATTACKS_IN_Y_GAMES          = 10,
            USE_MODIFIER_Y_X_TIMES            = 11,
            SEND_X_CHAT_MESSAGES              = 12,
            HAVE_X_ACTIVE_GAMES               = 13,
            ENTER_SHOP_X_TIMES                = 14,
            PREVIEW_ITEM_TYPE_Y_X_TIMES       = 15,
            WIN_X_GAMES_IN_Y_TURNS_OR_LESS    = 16,
            START_AND_WIN_X_GAMES_IN_Y_DAYS   = 17,
            COMPLETE_ROUND_1_THROUGH_X_IN_Y_TURNS = 18,
            BUY_ITEM_TYPE_Y_X_TIMES           = 19,
            PLAY_X_TIMES_ON_Y_DAY_CASE        = 20,
            PLAY_X_DAYS_IN_ROW                = 21,
            CHANGE_ITEM_TYPE_Y_X_TIMES        = 22,
            PLAY_BOOST_Y_X_TIMES_AND_WIN      = 23,
            GET_ATTACKED_X_TIMES              = 24,
            USE_BOOST_X_TIMES_IN_ROUND_Y      = 26,
            ATTACK_OPPONENT_ON_ROUND_Y_X_TIMES = 27,
            COMPLETE_X_GAMES_IN_Y_ROUNDS_OR_LESS = 28,
            WIN_X_GAMES_WHILE_OPPONENT_ON_ROUND_Y = 29,
            LOGIN_WITH_FACEBOOK               = 30,
            INVITE_X_FACEBOOK_FRIENDS         = 31,
            BE_INVITED_X_TIMES                = 32,
            PLAY_FOR_X_HOURS                  = 33,
            PLAY_WITH_X_DIFFERENT_OPPONENTS   = 34,
            PLAY_ON_X_DIFFERENT_DAYS          = 35,
            COLLECT_X_JACKS                   = 36,
            COMPLETE_X_ACHIEVEMENTS           = 37,
            THROW_BALL_X_METERS               = 38
        }

        /// <summary>
        /// Holds only enum declarations, so there is no shared state or call order.
        /// </summary>
        public static class Extras {
            /// <summary>
            /// The locations also appear in WinXGamesInYCase but with other numbers (TORTUGA is 4
            /// here and 2 there), so converting between the two must go by name, not by casting the
            /// value.
            /// </summary>
            public enum StartXGamesInYCase {
                NONE            = 0,
                FACEBOOK        = 1,
                RANDOM          = 2,
                REMATCH         = 3,
                TORTUGA         = 4,
                BARRACKS        = 5,
                LUCKY_JACKS     = 6,
                GOLD_RUSH       = 7,
                FAMILY_ROOM     = 8
            }

            /// <summary>
            /// NONE is the only member, so every qualifier for this category is 0.
            /// </summary>
            public enum CompleteXGamesInYCase {
                NONE = 0
            }

            public enum WinXGamesInYCase {
                NONE = 0,
                NOT_CREATOR     = 1,
                TORTUGA         = 2,
                BARRACKS        = 3,
                LUCKY_JACKS     = 4,
                GOLD_RUSH       = 5,
                FAMILY_ROOM     = 6
            }

            /// <summary>
            /// ANY is 0, the default of the enum, so an unset field of this type reads as ANY.
            /// </summary>
            public enum BuyItemTypeYXTimes {
                ANY             = 0,
                JACK            = 1,
                BALL            = 2,
                BUNDLE          = 3,
                COINS           = 4
            }

            /// <summary>
            /// As in the buy enum, ANY is 0, while JACK and BALL keep the numbers they have there.
            /// </summary>
            public enum ChangeItemTypeYXTimes {
                ANY             = 0,
                JACK            = 1,
                BALL            = 2
            }

            public enum PreviewItemTypeYXTimes {
                ANY             = 0,
                JACK            = 1,
                BALL            = 2
            }

            /// <summary>
            /// Values fall in three bands: 0 to 2 for any, 3 to 5 for all, and 6 to 11 for single
            /// modifiers.
            /// </summary>
            public enum UseModifierYXTimes {
                ANY             = 0,
                ANY_BOOST       = 1,
                ANY_ATTACK      = 2,

                ALL             = 3,
                ALL_BOOST       = 4,
                ALL_ATTACK      = 5,

                WACKY_BALL      = 6,
                BOMB            = 7,
                QUAKE           = 8,
                BIG_JACKS       = 9,

                FREEZE          = 10,
                FREE_CATCH      = 11
            }

            /// <summary>
            /// Shares 0 to 2 and 6 to 11 with UseModifierYXTimes by both name and number but omits
            /// 3 to 5, so a direct cast keeps the shared names, while 3 to 5 become unnamed values.
            /// </summary>
            public enum PlayBoostYXTimesAndWin {
                ANY             = 0,
                ANY_BOOST       = 1,
                ANY_ATTACK      = 2,

                WACKY_BALL      = 6,
                BOMB            = 7,
                QUAKE           = 8,
                BIG_JACKS       = 9,
                FREEZE          = 10,
                FREE_CATCH      = 11
            }

            /// <summary>
            /// ANY is 0, the default, so an unset value covers both weekday and weekend.
            /// </summary>
            public enum PlayXTimesOnYDayCase {
                ANY             = 0,
                WEEKDAY         = 1,
                WEEKEND         = 2
            }
        }
    } 
}

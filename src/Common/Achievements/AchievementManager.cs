/*
 * Turns game events into progress on the current player's achievements. A subclass supplies the
 * achievement lists, the player id, the gate that enables processing and the completion callback.
 * On first use, every uncompleted achievement is filed under its category in a dictionary. Each
 * public event method checks ShouldProcessAchievements, walks the lists of the categories it
 * affects and calls AddProgress or SetProgress. SetProgress marks an achievement completed once
 * the achievement's own SetProgress reports the goal met. Achievements counted over days or games
 * keep their history as serialized text in AdditionalInfo, and the loop counters and some scratch
 * values are fields shared by all methods.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Storm.Jacks.Common.Achievement;
using Storm.Jacks.Common.Entities.Webservice.Game;
using Storm.Jacks.Common.Entities.Webservices.Game;
using Storm.Jacks.Common.Entities.Achievements;
using Storm.Jacks.Common.Achievements;
using static Storm.Jacks.Common.Achievements.AchievementCategory;
using static Storm.Jacks.Common.Achievements.AchievementCategory.Extras;
using Storm.Jacks.Common.Serialization;
using Storm.Jacks.Common.Entities.Game;
using Storm.Jacks.Common.Modifiers;

namespace Common.Achievements
{
    /// <summary>
    /// Abstract base that holds the category lists and the event handlers. The derived class owns
    /// where achievements come from and what a completion does, through the abstract members below.
    /// Completed achievements stay in their lists after completion, so their Completed flag,
    /// checked in SetProgress and UpdateAdditionalInfo, is what stops further changes.
    /// </summary>
    public abstract class AchievementManager
    {
        protected List<WebAchievement> Achievements;
        protected List<WebAchievement> ActiveRepeatables;

        /// <summary>
        /// Cached player id. It is null until CurrentPlayerId is first read.
        /// </summary>
        private int? currentPlayerId;
        protected int CurrentPlayerId
        {
            get
            {
                // Only the first read asks GetCurrentPlayerId. Later reads return the cached value
                // even if the subclass would now answer differently, and nothing here resets the
                // cache.
                if (!currentPlayerId.HasValue)
                {
                    currentPlayerId = GetCurrentPlayerId();
                }
                return currentPlayerId.Value;
            }
        }

        /// <summary>
        /// Backing field for AchievementsDictionary. It stays null until the property is first
        /// read.
        /// </summary>
        protected Dictionary<AchievementCategory.AchievementCategoryType, List<WebAchievement>>
            achievementsDictionary;

        /// <summary>
        /// Set from Today() at the start of UpdateAchievementXTimesInYDays and ThrowComplete, and
        /// read by their loops as the reference time.
        /// </summary>
        private DateTimeOffset today;
        /// <summary>
        /// Scratch counter shared by the enum walks and UpdateAchievementXTimesInYDays.
        /// ModifiersPlayed and WinGame declare locals named count that hide it.
        /// </summary>
        private int count;
        private bool foundItem;
        /// <summary>
        /// Loop indexes kept as fields and reused by many methods. A loop driven by one of them
        /// must not call a method that assigns the same field partway through. For example,
        /// GetOpponentFromGame, GetMeFromGame and ListContainsAllMods all drive loopVarI, and the
        /// category loops in the event methods drive loopVarK.
        /// </summary>
        private int loopVarI;
        private int loopVarK;

        /// <summary>
        /// Maps every AchievementCategoryType to the uncompleted achievements filed under it. The
        /// event methods index it without a key check, so every category must have a list, even an
        /// empty one.
        /// </summary>
        protected Dictionary<AchievementCategory.AchievementCategoryType, List<WebAchievement>>
            AchievementsDictionary
        {
            get
            {
                if (achievementsDictionary == null)
                {
                    achievementsDictionary = new Dictionary<AchievementCategory.AchievementCategoryType,
                                                            List<WebAchievement>>();
                    // This runs after the field has been assigned. The property reads inside
                    // AddAllAchievementsToDictionary therefore get this same instance instead of
                    // starting another build.
                    AddAllAchievementsToDictionary();
                }
                return achievementsDictionary;
            }
        }

        /// <summary>
        /// Source of the regular achievements. GetAllActiveAchievements copies the result with the
        /// List copy constructor, which throws on null, so this must return a list.
        /// </summary>
        protected abstract List<WebAchievement> GetAchievements();
        /// <summary>
        /// May return null. GetAllActiveAchievements and ResetRepeatableAchievements both treat
        /// null as having no active repeatables.
        /// </summary>
        protected abstract List<WebAchievement> GetActiveRepeatables();
        /// <summary>
        /// Read once through CurrentPlayerId and cached.
        /// </summary>
        protected abstract int GetCurrentPlayerId();
        /// <summary>
        /// Called after Completed has been set and after every COMPLETE_X_ACHIEVEMENTS entry has
        /// been advanced by one.
        /// </summary>
        protected abstract void AchievementCompleted(WebAchievement achievement);
        protected abstract void AchievementProgressUpdated(AchievementProgressChange achievementProgressChange,
                                                           bool removePrevious = false);
        /// <summary>
        /// Gate checked at the start of each public event method. When it returns false the event
        /// is dropped and nothing is recorded, so the event is not counted later either.
        /// </summary>
        protected abstract bool ShouldProcessAchievements();


        /// <summary>
        /// Brings the repeatable achievements in line with the current GetActiveRepeatables() set.
        /// Repeatables that are no longer active are dropped from every category, and newly active
        /// ones are added. Non-repeatable achievements are left alone. Membership uses
        /// List.Contains, so it follows WebAchievement equality. A null set counts as none.
        /// </summary>
        public void ResetRepeatableAchievements()
        {
            List<WebAchievement> repeatables = GetActiveRepeatables() ?? new List<WebAchievement>();

            // Walks the enum names so that every category is visited, including empty ones.
            // Enum.Parse turns each name back into its value.
            string[] names = Enum.GetNames(typeof(AchievementCategory.AchievementCategoryType));
            count = names.Length;
            for (loopVarI = 0; loopVarI < count; loopVarI++)
            {
                AchievementCategory.AchievementCategoryType type =
                        (AchievementCategory.AchievementCategoryType) Enum.Parse(typeof(AchievementCategory.AchievementCategoryType), names[loopVarI]);

                // The indexer throws if a category key is missing. The dictionary must therefore
                // hold a list for every enum value, as AddAllAchievementsToDictionary provides.
                List<WebAchievement> list = AchievementsDictionary[type];
                for (loopVarK = 0; loopVarK < list.Count; loopVarK++)
                {
                    WebAchievement ach = list[loopVarK];
                    if (ach.Repeatable && !repeatables.Contains(ach))
                    {
                        // Removing shifts the next element into this slot. The index steps back so
                        // that element is checked too. For example, removing index 2 of 5 moves
                        // the old index 3 to 2, the decrement gives 1, and the loop increment
                        // returns to 2.
                        list.RemoveAt(loopVarK);
                        loopVarK--;
                    }
                }
            }

            for (loopVarI = 0; loopVarI < repeatables.Count; loopVarI++)
            {
                WebAchievement rep = repeatables[loopVarI];
                // The repeatable's GroupId picks its list. Unlike AddAllAchievementsToDictionary,
                // this step does not check Completed before adding.
                List<WebAchievement> list = AchievementsDictionary[rep.GroupId];
                if (list.Contains(rep))
                {
                    continue;
                }
                list.Add(rep);
            }
        }

        /// <summary>
        /// Removes every entry in the achievement's own category whose PlayerAchievementId matches,
        /// so two entries with the same id both go. Matching is by id, not by the List.Contains
        /// equality that AddAchievement uses. Other categories are not searched, so an entry filed
        /// under a different GroupId stays.
        /// </summary>
        public void RemoveAchievement(WebAchievement achievement)
        {
            List<WebAchievement> list = AchievementsDictionary[achievement.GroupId];
            for (loopVarI = 0; loopVarI < list.Count; loopVarI++)
            {
                if (list[loopVarI].PlayerAchievementId == achievement.PlayerAchievementId)
                {
                    list.RemoveAt(loopVarI);
                    // Same back-step as in ResetRepeatableAchievements, so consecutive matches are
                    // all removed.
                    loopVarI--;
                }
            }
        }

        /// <summary>
        /// Files the achievement under its GroupId unless an equal one is already there. Completed
        /// achievements are accepted, and SetProgress then ignores them.
        /// </summary>
        protected void AddAchievement(WebAchievement achievement)
        {
            List<WebAchievement> list = AchievementsDictionary[achievement.GroupId];
            if (list.Contains(achievement))
            {
                return;
            }
            list.Add(achievement);
        }

        /// <summary>
        /// Removes the category keys themselves, not just their contents. The property getter will
        /// not refill the dictionary because the field is no longer null.
        /// AddAllAchievementsToDictionary must run before any event method indexes a category
        /// again.
        /// </summary>
        protected void ClearAllAchievementsFromDictionary()
        {
            AchievementsDictionary.Clear();
        }

        /// <summary>
        /// Creates one empty list per category and then files each uncompleted active achievement
        /// under its GroupId. Dictionary.Add throws on an existing key, so this may only run on an
        /// empty dictionary: on first access, or after ClearAllAchievementsFromDictionary.
        /// </summary>
        protected void AddAllAchievementsToDictionary()
        {
            string[] names = Enum.GetNames(typeof(AchievementCategory.AchievementCategoryType));
            count = names.Length;
            for (loopVarI = 0; loopVarI < count; loopVarI++)
            {
                AchievementCategory.AchievementCategoryType type =
                        (AchievementCategory.AchievementCategoryType) Enum.Parse(typeof(AchievementCategory.AchievementCategoryType), names[loopVarI]);

                // Every category gets a list here, which is what lets the event methods index any
                // category directly.
                AchievementsDictionary.Add(type, new List<WebAchievement>());
            }

            // Regular achievements come first and repeatables after them, in their source order.
            List<WebAchievement> list = GetAllActiveAchievements();
            for (loopVarI = 0; loopVarI < list.Count; loopVarI++)
            {
                WebAchievement ach = list[loopVarI];
                // Completed achievements are never filed, so event methods and progress updates do
                // not reach them after a rebuild.
                if (!ach.Completed)
                {
                    // GroupId must be one of the enum values, or the indexer throws.
                    AchievementsDictionary[ach.GroupId].Add(ach);
                }
            }
        }

        /// <summary>
        /// Returns a fresh list of the regular achievements followed by the active repeatables. The
        /// sources' own lists are not modified, and a repeatable equal to a regular achievement
        /// appears twice.
        /// </summary>
        private List<WebAchievement> GetAllActiveAchievements()
        {
            List<WebAchievement> list = new List<WebAchievement>(GetAchievements());
            List<WebAchievement> repeatables = GetActiveRepeatables();
            if (repeatables != null)
            {
                for (loopVarI = 0; loopVarI < repeatables.Count; loopVarI++)
                {
                    list.Add(repeatables[loopVarI]);
                }
            }
            return list;
        }

        /// <summary>
        /// Every progress change in this class passes through here. Completed achievements are
        /// skipped. Otherwise the value goes to WebAchievement.SetProgress, and a true result
        /// starts completion.
        /// </summary>
        protected virtual void SetProgress(WebAchievement achievement, float progress)
        {
            // AchievementRequirementsMet sets Completed before doing anything else, so this check
            // stops an achievement from completing twice, even when progress reaches it again
            // during its own completion.
            if (!achievement.Completed)
            {
                if (achievement.SetProgress(progress))
                {
                    AchievementRequirementsMet(achievement);
                }
            }
        }

        /// <summary>
        /// Adds to the stored Progress, cast to float, and sets the sum. For example, Progress 4
        /// and an amount of 1 set 5. The amount is not checked, so a negative amount lowers the
        /// value passed on.
        /// </summary>
        protected virtual void AddProgress(WebAchievement achievement, float amount)
        {
            SetProgress(achievement, (float)achievement.Progress + amount);
        }

        /// <summary>
        /// Completion sequence: mark completed, count one completion toward every
        /// COMPLETE_X_ACHIEVEMENTS entry, then notify the subclass. Completed is set first so that,
        /// if a COMPLETE_X_ACHIEVEMENTS entry completes and this runs again through it, SetProgress
        /// skips the achievement already being completed. One completion can chain into further
        /// COMPLETE_X_ACHIEVEMENTS completions before AchievementCompleted runs for the first one.
        /// </summary>
        protected virtual void AchievementRequirementsMet(WebAchievement achievement)
        {
            achievement.Completed = true;
            AddProgressToAchievementCategory(AchievementCategoryType.COMPLETE_X_ACHIEVEMENTS, 1);
            AchievementCompleted(achievement);
        }

        /// <summary>
        /// Writes AdditionalInfo only while the achievement is uncompleted. Once completed, its
        /// stored history stays as it was.
        /// </summary>
        protected virtual void UpdateAdditionalInfo(WebAchievement achievement, string additionalInfo)
        {
            if (!achievement.Completed)
            {
                achievement.AdditionalInfo = additionalInfo;
            }
        }

        /// <summary>
        /// Adds the same amount to each achievement in one category. It uses a local index, not
        /// loopVarI or loopVarK, because completion calls it again for COMPLETE_X_ACHIEVEMENTS
        /// while an outer event loop may still be running. Count is read again on every pass.
        /// </summary>
        private void AddProgressToAchievementCategory(AchievementCategory.AchievementCategoryType type,
                                                      float progress)
        {
            for (int i = 0; i < AchievementsDictionary[type].Count; i++)
            {
                AddProgress(AchievementsDictionary[type][i], progress);
            }
        }

        /// <summary>
        /// Returns the first listed player whose id is not the current player's. It returns null
        /// when no such player exists, for example when the game lists only the current player.
        /// With more than two players, only the first other player is seen.
        /// </summary>
        private WebPlayerGameScore GetOpponentFromGame(WebGameStatus gameStatus)
        {
            for (loopVarI = 0; loopVarI < gameStatus.Players.Count; loopVarI++)
            {
                if (gameStatus.Players[loopVarI].PlayerId != CurrentPlayerId)
                {
                    return gameStatus.Players[loopVarI];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the current player's score entry, or null if the game does not list that player.
        /// </summary>
        private WebPlayerGameScore GetMeFromGame(WebGameStatus gameStatus)
        {
            for (loopVarI = 0; loopVarI < gameStatus.Players.Count; loopVarI++)
            {
                if (gameStatus.Players[loopVarI].PlayerId == CurrentPlayerId)
                {
                    return gameStatus.Players[loopVarI];
                }
            }

            return null;
        }

        /// <summary>
        /// Reads a timestamp-to-count history from AdditionalInfo. Null or empty text gives an
        /// empty list. An exception from deserializing or parsing reaches the caller, while the
        /// int-keyed reader below returns an empty list instead.
        /// </summary>
        private List<KeyValuePair<DateTimeOffset, int>> GetEventsFromString(string additional)
        {
            if (string.IsNullOrEmpty(additional))
            {
                return new List<KeyValuePair<DateTimeOffset, int>>();
            }

            AchievementManager.ListSerializeHelper ser =
                    SerializationHelper.Deserialize<AchievementManager.ListSerializeHelper>(additional);

            return ser.GetListKeyValuesDateInt();
        }

        /// <summary>
        /// Inverse of GetEventsFromString. It packs the pairs into ListSerializeHelper's string
        /// arrays, serializes them, and turns the bytes into the stored string. A null list gives
        /// null, which reads back as an empty history.
        /// </summary>
        private string GetStringFromEvents(List<KeyValuePair<DateTimeOffset, int>> events)
        {
            if (events == null)
            {
                return null;
            }

            byte[] bytes =
                    SerializationHelper.Serialize(ListSerializeHelper.GetHelperFromListKeyValues(events));
            return SerializationHelper.GetStringFromBytes(bytes);
        }

        /// <summary>
        /// Int-keyed history, used for per-game counts keyed by game id. Any exception while
        /// reading gives an empty list, and the caller's next write then replaces the stored text
        /// with only the new entry.
        /// </summary>
        private List<KeyValuePair<int, int>> GetIntEventsFromString(string additional)
        {
            if (string.IsNullOrEmpty(additional))
            {
                return new List<KeyValuePair<int, int>>();
            }
            try
            {
                AchievementManager.ListSerializeHelper ser =
                        SerializationHelper.Deserialize<AchievementManager.ListSerializeHelper>(additional);

                return ser.GetListKeyValuesIntInt();
            }
            catch (Exception)
            {
                return new List<KeyValuePair<int, int>>();
            }
        }

        /// <summary>
        /// Int-pair overload of the writer, used for the per-game attack and boost histories.
        /// Exceptions are not caught here.
        /// </summary>
        private string GetStringFromEvents(List<KeyValuePair<int, int>> items)
        {
            if (items == null)
            {
                return null;
            }

            byte[] bytes =
                    SerializationHelper.Serialize(ListSerializeHelper.GetHelperFromListKeyValues(items));
            return SerializationHelper.GetStringFromBytes(bytes);
        }

        /// <summary>
        /// Reads a serialized int array into a list. Empty or unreadable text gives an empty list.
        /// PlayTurn uses it for the opponent ids of PLAY_WITH_X_DIFFERENT_OPPONENTS.
        /// </summary>
        private List<int> GetIntListFromString(string additional)
        {
            if (string.IsNullOrEmpty(additional))
            {
                return new List<int>();
            }
            try
            {
                return new List<int>(SerializationHelper.Deserialize<int[]>(additional));
            }
            catch (Exception)
            {
                return new List<int>();
            }
        }

        /// <summary>
        /// Serializes the List&lt;int&gt; object itself, and GetIntListFromString reads the text
        /// back as int[]. A failure returns null, which is stored and later reads back as an empty
        /// list.
        /// </summary>
        private string GetStringFromIntList(List<int> items)
        {
            if (items == null)
            {
                return null;
            }

            try
            {
                byte[] bytes = SerializationHelper.Serialize(items);
                return SerializationHelper.GetStringFromBytes(bytes);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Same reading as GetIntListFromString, for the modifier ids collected by the ALL,
        /// ALL_ATTACK and ALL_BOOST variants in ModifiersPlayed.
        /// </summary>
        private List<int> GetModifiersFromString(string modString)
        {
            if (string.IsNullOrEmpty(modString))
            {
                return new List<int>();
            }
            try
            {
                return new List<int>(SerializationHelper.Deserialize<int[]>(modString));
            }
            catch (Exception)
            {
                return new List<int>();
            }
        }

        /// <summary>
        /// Serializes the ids as an int array, the same type GetModifiersFromString reads back. A
        /// failure gives null.
        /// </summary>
        private string GetStringFromModifierList(List<int> mods)
        {
            if (mods == null)
            {
                return null;
            }

            try
            {
                byte[] bytes = SerializationHelper.Serialize(mods.ToArray());
                return SerializationHelper.GetStringFromBytes(bytes);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Converts the enum list to ints and hands it to the int overload. Its loopVarI loop ends
        /// before that call, so the overload's own use of loopVarI does not interfere.
        /// </summary>
        private bool ListContainsAllMods(List<ModifierType> list, params ModifierType[] mods)
        {
            List<int> modValues = new List<int>();
            for (loopVarI = 0; loopVarI < list.Count; loopVarI++)
            {
                ModifierType type = list[loopVarI];
                modValues.Add((int) type);
            }
            return ListContainsAllMods(modValues, mods);
        }

        /// <summary>
        /// Returns true when every requested modifier appears in the list. Extra entries are
        /// ignored, and an empty mods array gives true. For example, a list holding bomb and
        /// freeze, checked for bomb and earthquake, returns false at earthquake.
        /// </summary>
        private bool ListContainsAllMods(List<int> list, params ModifierType[] mods)
        {
            for (loopVarI = 0; loopVarI < mods.Length; loopVarI++)
            {
                if (!list.Contains((int) mods[loopVarI]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The attack and boost sets do not overlap, so a modifier enters at most one of the attack
        /// and boost blocks in ModifiersPlayed. A modifier in neither set only reaches the
        /// USE_MODIFIER_Y_X_TIMES switch.
        /// </summary>
        private bool ModifierIsAttack(ModifierType mod)
        {
            return mod == ModifierType.bomb || mod == ModifierType.earthquake || mod == ModifierType.wacky_ball;
        }

        /// <summary>
        /// WinGame's ANY_BOOST count lists the same three boosts inline rather than calling this
        /// method, so a change to this set must also be made there.
        /// </summary>
        private bool ModifierIsBoost(ModifierType mod)
        {
            return mod == ModifierType.big_jacks || mod == ModifierType.free_catch || mod == ModifierType.freeze;
        }

        /// <summary>
        /// Local clock time with its offset, not a midnight date. Callers take .Date where they
        /// need calendar days, and every time-based check in this class reads the clock through
        /// here.
        /// </summary>
        private DateTimeOffset Today()
        {
            return DateTimeOffset.Now;
        }

        /// <summary>
        /// Rolling-window counter kept as (timestamp, count) entries in AdditionalInfo. Entries
        /// older than ExtraValue days are dropped, an entry under a day old takes today's events,
        /// and progress is set to the total of what remains. Example: ExtraValue 3, entries 5 days
        /// old with 2, 2 days old with 4 and 6 hours old with 1, adding 1. The first entry is
        /// dropped, the recent one becomes 2, and the total is 4 + 2 = 6.
        /// </summary>
        private void UpdateAchievementXTimesInYDays(WebAchievement achievement, int eventCountToAddToday)
        {
            today = Today();
            List<KeyValuePair<DateTimeOffset, int>> achievementsToGo = GetEventsFromString(achievement.AdditionalInfo);
            count = 0;
            // This local hides the foundItem field of the same name.
            bool foundItem = false;
            for (loopVarI = 0; loopVarI < achievementsToGo.Count; loopVarI++)
            {
                KeyValuePair<DateTimeOffset, int> timedAchievement = achievementsToGo[loopVarI];
                TimeSpan change = today - timedAchievement.Key;
                // Ages are fractional 24-hour spans measured from now, not calendar days. An entry
                // exactly ExtraValue days old is kept.
                if (change.TotalDays > achievement.ExtraValue)
                {
                    achievementsToGo.RemoveAt(loopVarI);
                    loopVarI--;
                }
                else if ((int)change.TotalDays == 0)
                {
                    foundItem = true;
                    count += timedAchievement.Value + eventCountToAddToday;
                    achievementsToGo[loopVarI] =
                            new KeyValuePair<DateTimeOffset, int>(timedAchievement.Key,
                                timedAchievement.Value + eventCountToAddToday);
                }
                else
                {
                    count += timedAchievement.Value;
                }
            }
            // With no recent entry, a new one is stamped with the full current time. Its one-day
            // match window therefore runs for 24 hours from this moment, not until midnight.
            if (!foundItem)
            {
                count += eventCountToAddToday;
                achievementsToGo.Add(new KeyValuePair<DateTimeOffset, int>(today, eventCountToAddToday));
            }
            achievement.AdditionalInfo = GetStringFromEvents(achievementsToGo);
            // Progress is set to the window total, not added to, so the value passed can fall as
            // old entries drop out.
            SetProgress(achievement, count);
        }

        /// <summary>
        /// Handles one action's modifiers, packed into an int that ModifierHelper expands into a
        /// list. For each modifier in turn, it updates USE_MODIFIER_Y_X_TIMES by the variant each
        /// achievement holds in ExtraValue, then the attack or boost categories. Opponent and own
        /// PlayerProgress are read once, before any modifier is handled. If the current player is
        /// not listed in the game, nothing is processed.
        /// </summary>
        public void ModifiersPlayed(WebGameStatus gameStatus, int mods)
        {
            if (!ShouldProcessAchievements())
            {
                return;
            }

            List<ModifierType> list = ModifierHelper.GetModifierListFromInt(mods);
            int count = list.Count;

            // With no opponent the opponent round is taken as 1, so
            // ATTACK_OPPONENT_ON_ROUND_Y_X_TIMES entries with ExtraValue 1 can still count.
            int oppRounds = GetOpponentFromGame(gameStatus) == null ? 1 : GetOpponentFromGame(gameStatus).PlayerProgress;
            WebPlayerGameScore me = GetMeFromGame(gameStatus);
            if (me == null)
            {
                return;
            }
            int myRounds = me.PlayerProgress;

            // Use Modifier X Times
            for (int modIndex = 0; modIndex < count; modIndex++)
            {
                ModifierType mod = list[modIndex];
                for (int i = 0; i < AchievementsDictionary[AchievementCategory.AchievementCategoryType.USE_MODIFIER_Y_X_TIMES].Count; i++)
                {
                    WebAchievement ach = AchievementsDictionary[AchievementCategory.AchievementCategoryType.USE_MODIFIER_Y_X_TIMES][i];
                    // For this category, ExtraValue selects which modifiers count, not a numeric
                    // target.
                    UseModifierYXTimes type = (UseModifierYXTimes)ach.ExtraValue;
                    // Read again for each achievement and each modifier, so an id stored for an
                    // earlier modifier in the same call is already present.
                    List<int> modList = GetModifiersFromString(ach.AdditionalInfo);
                    switch (type)
                    {
                        // One step per modifier, so a packed value holding three modifiers adds 3.
                        case UseModifierYXTimes.ANY:
                            AddProgress(ach, 1);
                            break;

                        // Collects distinct modifier ids in AdditionalInfo. A step is added only
                        // on a call where a new id is added and the stored set then holds all six
                        // modifiers. A modifier already in the set does nothing.
                        case UseModifierYXTimes.ALL:
                            if (!modList.Contains((int)mod))
                            {
                                modList.Add((int)mod);
                                if (ListContainsAllMods(modList,   ModifierType.big_jacks,
                                                                   ModifierType.bomb,
                                                                   ModifierType.earthquake,
                                                                   ModifierType.free_catch,
                                                                   ModifierType.freeze,
                                                                   ModifierType.wacky_ball))
                                {
                                    // Written directly rather than through UpdateAdditionalInfo.
                                    // The write then happens regardless of Completed, and the
                                    // stored set already includes the modifier that completes it.
                                    ach.AdditionalInfo = GetStringFromModifierList(modList);
                                    AddProgress(ach, 1);
                                }
                                else
                                {
                                    // A partial set is stored only while the achievement is
                                    // uncompleted.
                                    UpdateAdditionalInfo(ach, GetStringFromModifierList(modList));
                                }
                            }
                            break;

                        // Counts every attack modifier, one step per attack in the packed value.
                        case UseModifierYXTimes.ANY_ATTACK:
                            if (ModifierIsAttack(mod))
                            {
                                AddProgress(ach, 1);
                            }
                            break;

                        // Same collecting as ALL, limited to the three attacks. Boosts are ignored
                        // here and never stored.
                        case UseModifierYXTimes.ALL_ATTACK:
                            if (ModifierIsAttack(mod) && !modList.Contains((int)mod))
                            {
                                modList.Add((int)mod);
                                if (ListContainsAllMods(modList,    ModifierType.bomb,
                                                                    ModifierType.earthquake,
                                                                    ModifierType.wacky_ball))
                                {
                                    ach.AdditionalInfo = GetStringFromModifierList(modList);
                                    AddProgress(ach, 1);
                                }
                                else
                                {
                                    UpdateAdditionalInfo(ach, GetStringFromModifierList(modList));
                                }
                            }
                            break;

                        case UseModifierYXTimes.ANY_BOOST:
                            if (ModifierIsBoost(mod))
                            {
                                AddProgress(ach, 1);
                            }
                            break;

                        // Same collecting as ALL, limited to the three boosts.
                        case UseModifierYXTimes.ALL_BOOST:
                            if (ModifierIsBoost(mod) && !modList.Contains((int)mod))
                            {
                                modList.Add((int)mod);
                                if (ListContainsAllMods(modList,    ModifierType.big_jacks,
                                                                    ModifierType.free_catch,
                                                                    ModifierType.freeze))
                                {
                                    ach.AdditionalInfo = GetStringFromModifierList(modList);
                                    AddProgress(ach, 1);
                                }
                                else
                                {
                                    UpdateAdditionalInfo(ach, GetStringFromModifierList(modList));
                                }
                            }
                            break;

                        // Each single-modifier variant adds one step every time that exact
                        // modifier appears. A variant with no case in this switch adds nothing.
                        case UseModifierYXTimes.BIG_JACKS:
                            if (mod == ModifierType.big_jacks)
                            {
                                AddProgress(ach, 1);
                            }
                            break;

                        case UseModifierYXTimes.BOMB:
                            if (mod == ModifierType.bomb)
                            {
                                AddProgress(ach, 1);
                            }
                            break;

                        case UseModifierYXTimes.FREE_CATCH:
                            if (mod == ModifierType.free_catch)
                            {
                                AddProgress(ach, 1);
                            }
                            break;

                        case UseModifierYXTimes.FREEZE:
                            if (mod == ModifierType.freeze)
                            {
                                AddProgress(ach, 1);
                            }
                            break;

                        case UseModifierYXTimes.QUAKE:
                            if (mod == ModifierType.earthquake)
                            {
                                AddProgress(ach, 1);
                            }
                            break;

                        case UseModifierYXTimes.WACKY_BALL:
                            if (mod == ModifierType.wacky_ball)
                            {
                                AddProgress(ach, 1);
                            }
                            break;
                    }
                }

                // Modifier Attacks
                if (ModifierIsAttack(mod))
                {
                    // ExtraValue is the opponent's round. For example, ExtraValue 3 counts each
                    // attack made while the opponent's PlayerProgress is exactly 3.
                    for (loopVarK = 0; loopVarK < AchievementsDictionary[AchievementCategory.AchievementCategoryType.ATTACK_OPPONENT_ON_ROUND_Y_X_TIMES].Count; loopVarK++)
                    {
                        WebAchievement ach = AchievementsDictionary[AchievementCategory.AchievementCategoryType.ATTACK_OPPONENT_ON_ROUND_Y_X_TIMES][loopVarK];
                        if (oppRounds == ach.ExtraValue)
                        {
                            AddProgress(ach, 1);
                        }
                    }

                    // Per-game attack counts are kept as (game id, count) pairs in AdditionalInfo.
                    // The current game's count rises by one, and progress is then derived from all
                    // stored games. Nothing is ever pruned from this history.
                    for (loopVarK = 0; loopVarK < AchievementsDictionary[AchievementCategory.AchievementCategoryType.USE_X_ATTACKS_IN_Y_GAMES].Count; loopVarK++)
                    {
                        WebAchievement ach = AchievementsDictionary[AchievementCategory.AchievementCategoryType.USE_X_ATTACKS_IN_Y_GAMES][loopVarK];
                        bool foundGame = false;
                        int items = 0;
                        // Starting at 1 means the ExtraValue 1 branch reports at least 1 once it
                        // runs.
                        int bestItems = 1;
                        List<KeyValuePair<int, int>> gamesToGo = GetIntEventsFromString(ach.AdditionalInfo);
                        for (int i = 0; i < gamesToGo.Count; i++)
                        {
                            KeyValuePair<int, int> game = gamesToGo[i];

                            if (game.Key == gameStatus.GameId)
                            {
                                foundGame = true;
                                game = new KeyValuePair<int, int>(game.Key, game.Value + 1);
                                gamesToGo[i] = game;
                            }
                            // A game qualifies once its count is strictly above ExtraValue. For
                            // the current game, the count after this call's increment is the one
                            // tested.
                            if (game.Value > ach.ExtraValue)
                            {
                                items++;
                            }
                            if (game.Value > bestItems)
                            {
                                bestItems = game.Value;
                            }
                        }

                        // A first attack in a new game is stored as 1. That new entry is not
                        // counted in items or bestItems on this call.
                        if (!foundGame)
                        {
                            gamesToGo.Add(new KeyValuePair<int, int>(gameStatus.GameId, 1));
                        }

                        ach.AdditionalInfo = GetStringFromEvents(gamesToGo);

                        // With ExtraValue 1, progress is the largest per-game count. Otherwise it
                        // is the number of games above ExtraValue. Example: ExtraValue 2, stored
                        // (7,2) and (9,3), an attack in game 7 makes it 3, both games exceed 2,
                        // and progress is 2.
                        if (ach.ExtraValue == 1)
                        {
                            SetProgress(ach, bestItems);
                        }
                        else
                        {
                            SetProgress(ach, items);
                        }
                    }
                }

                // Modifier Boosts
                if (ModifierIsBoost(mod))
                {
                    for (loopVarK = 0; loopVarK < AchievementsDictionary[AchievementCategory.AchievementCategoryType.USE_BOOST_X_TIMES_IN_ROUND_Y].Count; loopVarK++)
                    {
                        WebAchievement ach = AchievementsDictionary[AchievementCategory.AchievementCategoryType.USE_BOOST_X_TIMES_IN_ROUND_Y][loopVarK];
                        // Compares the current player's own round, read before the loop, with
                        // ExtraValue.
                        if (myRounds == ach.ExtraValue)
                        {
                            AddProgress(ach, 1);
                        }
                    }

                    // Same per-game counting as the attack block above, with each achievement
                    // keeping its own history of boost counts.
                    for (loopVarK = 0; loopVarK < AchievementsDictionary[AchievementCategory.AchievementCategoryType.USE_X_BOOSTS_IN_Y_GAMES].Count; loopVarK++)
                    {
                        WebAchievement ach = AchievementsDictionary[AchievementCategory.AchievementCategoryType.USE_X_BOOSTS_IN_Y_GAMES][loopVarK];
                        bool foundGame = false;
                        int items = 0;
                        int bestItems = 1;
                        List<KeyValuePair<int, int>> gamesToGo = GetIntEventsFromString(ach.AdditionalInfo);
                        for (int i = 0; i < gamesToGo.Count; i++)
                        {
                            KeyValuePair<int, int> game = gamesToGo[i];

                            if (game.Key == gameStatus.GameId)
                            {
                                foundGame = true;
                                game = new KeyValuePair<int, int>(game.Key, game.Value + 1);
                                gamesToGo[i] = game;
                            }

                            if (game.Value > ach.ExtraValue)
                            {
                                items++;
                            }

                            if (game.Value > bestItems)
                            {
                                bestItems = game.Value;
                            }
                        }

                        if (!foundGame)
                        {
                            gamesToGo.Add(new KeyValuePair<int, int>(gameStatus.GameId, 1));
                        }

                        ach.AdditionalInfo = GetStringFromEvents(gamesToGo);

                        if (ach.ExtraValue == 1)
                        {
                            SetProgress(ach, bestItems);
                        }
                        else
                        {
                            SetProgress(ach, items);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each received invite adds one step to every BE_INVITED_X_TIMES entry.
        /// </summary>
        public void InviteReceived()
        {
            if (!ShouldProcessAchievements())
            {
                return;
            }
            // Be Invited X Times
            AddProgressToAchievementCategory(AchievementCategory.AchievementCategoryType.BE_INVITED_X_TIMES, 1);
        }

        /// <summary>
        /// The amount is added as given. For example, spending 250 coins adds 250 to each
        /// SPEND_X_COINS entry.
        /// </summary>
        public void CoinsSpent(int coins)
        {
            if (!ShouldProcessAchievements())
            {
                return;
            }
            // Spend X Coins
            AddProgressToAchievementCategory(AchievementCategory.AchievementCategoryType.SPEND_X_COINS, coins);
        }

        /// <summary>
        /// ExtraValue holds the item type each achievement wants. ANY entries count every purchase,
        /// and the others count only a purchase of their own type.
        /// </summary>
        public void ItemPurchased(BuyItemTypeYXTimes type)
        {
            if (!ShouldProcessAchievements())
            {
                return;
            }
            // Buy Item Type Y X Times
            for (loopVarK = 0; loopVarK < AchievementsDictionary[AchievementCategory.AchievementCategoryType.BUY_ITEM_TYPE_Y_X_TIMES].Count; loopVarK++)
            {
                WebAchievement ach = AchievementsDictionary[AchievementCategory.AchievementCategoryType.BUY_ITEM_TYPE_Y_X_TIMES][loopVarK];
                BuyItemTypeYXTimes infoType = (BuyItemTypeYXTimes)ach.ExtraValue;

                switch (infoType)
                {
                    case BuyItemTypeYXTimes.ANY:
                        AddProgress(ach, 1);
                        break;
                    default:
                        if (infoType == type)
                        {
                            AddProgress(ach, 1);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Same matching as ItemPurchased, for previews. It is virtual, so a subclass can change
        /// how previews count.
        /// </summary>
        public virtual void ItemPreviewed(PreviewItemTypeYXTimes type)
        {
            if (!ShouldProcessAchievements())
            {
                return;
            }
            // Preview Item Type Y X Times
            for (loopVarK = 0; loopVarK < AchievementsDictionary[AchievementCategory.AchievementCategoryType.PREVIEW_ITEM_TYPE_Y_X_TIMES].Count; loopVarK++)
            {
                WebAchievement ach = AchievementsDictionary[AchievementCategory.AchievementCategoryType.PREVIEW_ITEM_TYPE_Y_X_TIMES][loopVarK];
                PreviewItemTypeYXTimes infoType = (PreviewItemTypeYXTimes)ach.ExtraValue;

                switch (infoType)
                {
                    case PreviewItemTypeYXTimes.ANY:
                        AddProgress(ach, 1);
                        break;
                    default:
                        if (infoType == type)
                        {
                            AddProgress(ach, 1);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Same matching as ItemPurchased, for changes to the selected item.
        /// </summary>
        public void ItemSelected(ChangeItemTypeYXTimes type)
        {
            if (!ShouldProcessAchievements())
            {
                return;
            }
            // Change Item Type Y X Times
            for (loopVarK = 0; loopVarK < AchievementsDictionary[AchievementCategory.AchievementCategoryType.CHANGE_ITEM_TYPE_Y_X_TIMES].Count; loopVarK++)
            {
                WebAchievement ach = AchievementsDictionary[AchievementCategory.AchievementCategoryType.CHANGE_ITEM_TYPE_Y_X_TIMES][loopVarK];
                ChangeItemTypeYXTimes infoType = (ChangeItemTypeYXTimes)ach.ExtraValue;

                switch (infoType)
                {
                    case ChangeItemTypeYXTimes.ANY:
                        AddProgress(ach, 1);
                        break;
                    default:
                        if (infoType == type)
                        {
                            AddProgress(ach, 1);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Each catch adds one event to every catch window. ExtraValue is each window's length in
        /// days.
        /// </summary>
        public void BallCaught()
        {
            if (!ShouldProcessAchievements())
            {
                return;
            }
            // Catch X Balls in Y Days
            for (loopVarK = 0; loopVarK < AchievementsDictionary[AchievementCategory.AchievementCategoryType.CATCH_BALL_X_TIMES_IN_Y_DAYS].Count; loopVarK++)
            {
                WebAchievement ach = AchievementsDictionary[AchievementCategory.AchievementCategoryType.CATCH_BALL_X_TIMES_IN_Y_DAYS][loopVarK];
                UpdateAchievementXTimesInYDays(ach, 1);
            }
        }

        /// <summary>
        /// Adds the number of jacks collected in this event to every COLLECT_X_JACKS entry.
        /// </summary>
        public void CollectJacks(int count)
        {
            if (!ShouldProcessAchievements())
            {
                return;
            }
            // Collect X jacks
            AddProgressToAchievementCategory(AchievementCategory.AchievementCategoryType.COLLECT_X_JACKS, count);
        }

        /// <summary>
        /// Completion work shared by TieGame, LoseGame and WinGame. Of the
        /// COMPLETE_X_GAMES_IN_Y_CASE variants, only NONE is handled. The rounds-or-less check then
        /// counts the current player's turns and their highest CurrentRound.
        /// </summary>
        private void CompleteGame(WebGameStatus gameStatus)
        {
            if (!ShouldProcessAchievements())
            {
                return;
            }

            // Complete X Games in Y Case
            for (loopVarK = 0; loopVarK < AchievementsDictionary[AchievementCategory.AchievementCategoryType.COMPLETE_X_GAMES_IN_Y_CASE].Count; loopVarK++)
            {
                WebAchievement ach = AchievementsDictionary[AchievementCategory.AchievementCategoryType.COMPLETE_X_GAMES_IN_Y_CASE][loopVarK];
                CompleteXGamesInYCase type = (CompleteXGamesInYCase)ach.ExtraValue;
                switch (type)
                {
                    case CompleteXGamesInYCase.NONE:
                        AddProgress(ach, 1);
                        break;
                }
            }

            // Complete X Games in Y Rounds or Less
            int numTurns = 0;
            // Highest CurrentRound reached in any of the current player's turns. It stays 0 when
            // there are none.
            int maxRoundsCompleted = 0;
            // MyTurns is filtered by the current player again in the loop below. numTurns ends up
            // as the number of the current player's turns.
            List<WebTurn> turns = gameStatus.MyTurns(CurrentPlayerId);
            for (loopVarI = 0; loopVarI < turns.Count; loopVarI++)
            {
                WebTurn turn = turns[loopVarI];
                if (turn.PlayerId == CurrentPlayerId)
                {
                    maxRoundsCompleted = Math.Max(maxRoundsCompleted, turn.CurrentRound);
                    numTurns++;
                }
            }

            for (loopVarK = 0; loopVarK < AchievementsDictionary[AchievementCategory.AchievementCategoryType.COMPLETE_X_GAMES_IN_Y_ROUNDS_OR_LESS].Count; loopVarK++)
            {
                WebAchievement ach = AchievementsDictionary[AchievementCategory.AchievementCategoryType.COMPLETE_X_GAMES_IN_Y_ROUNDS_OR_LESS][loopVarK];
                // Both conditions must hold: the turn count is within ExtraValue, and the highest
                // round reached is past MaxRounds. For example, with ExtraValue 10 and MaxRounds
                // 10, 8 turns reaching round 11 counts, while 11 turns do not.
                if (numTurns <= ach.ExtraValue)
                {
                    if (maxRoundsCompleted > gameStatus.MaxRounds)
                    {
                        AddProgress(ach, 1);
                    }
                }
            }
        }

        /// <summary>
        /// A tie counts as a completed game with no round test, unlike LoseGame and WinGame.
        /// </summary>
        public void TieGame(WebGameStatus gameStatus)
        {
            if (!ShouldProcessAchievements())
            {
                return;
            }
            CompleteGame(gameStatus);
        }

        /// <summary>
        /// A loss counts as a completed game only when the opponent's PlayerProgress is past
        /// MaxRounds. For example, MaxRounds 10 needs 11 or more. With no opponent the value 1 is
        /// used, so completion is skipped unless MaxRounds is 0.
        /// </summary>
        public void LoseGame(WebGameStatus gameStatus)
        {
            if (!ShouldProcessAchievements())
            {
                return;
            }
            int oppRounds = GetOpponentFromGame(gameStatus) == null ? 1 : GetOpponentFromGame(gameStatus).PlayerProgress;
            if (oppRounds <= gameStatus.MaxRounds)
            {
                return;
            }
            CompleteGame(gameStatus);
        }

        /// <summary>
        /// A win counts only when the current player's PlayerProgress is past MaxRounds. It then
        /// runs CompleteGame and each win category. GetMeFromGame's result is dereferenced
        /// directly, so the current player must be listed in the game.
        /// </summary>
        public void WinGame(WebGameStatus gameStatus)
        {
            if (!ShouldProcessAchievements())
            {
                return;
            }

            int myRounds = GetMeFromGame(gameStatus).PlayerProgress;

            if (myRounds <= gameStatus.MaxRounds)
            {
                return;
            }

            // Tack on completion stuff!
            CompleteGame(gameStatus);

            // Win X Games While Opponent on Round Y
            int oppRounds = GetOpponentFromGame(gameStatus) == null ? 1 : GetOpponentFromGame(gameStatus).PlayerProgress;
            // One clock read for the whole win, so the game's age and the day windows below are
            // measured from the same moment.
            DateTimeOffset now = Today();
            // How long ago the game was created, used to limit START_AND_WIN_X_GAMES_IN_Y_DAYS.
            TimeSpan playedFor = now - gameStatus.GameCreateTimestamp;
            for (loopVarK = 0; loopVarK < AchievementsDictionary[AchievementCategory.AchievementCategoryType.WIN_X_GAMES_WHILE_OPPONENT_ON_ROUND_Y].Count; loopVarK++)
            {
                WebAchievement ach = AchievementsDictionary[AchievementCategory.AchievementCategoryType.WIN_X_GAMES_WHILE_OPPONENT_ON_ROUND_Y][loopVarK];
                // Counts the win when the opponent's round equals ExtraValue. With no opponent, 1
                // is used.
                if (oppRounds == ach.ExtraValue)
                {
                    AddProgress(ach, 1);
                }
            }

            // Win X Games In Y Case
            for (loopVarK = 0; loopVarK < AchievementsDictionary[AchievementCategory.AchievementCategoryType.WIN_X_GAMES_IN_Y_CASE].Count; loopVarK++)
            {
                WebAchievement ach = AchievementsDictionary[AchievementCategory.AchievementCategoryType.WIN_X_GAMES_IN_Y_CASE][loopVarK];
                // The venue variants compare LevelId with a LevelEnum value whose name differs
                // from the variant's, for example BARRACKS with MILITARY. A new venue needs a case
                // here and one in StartGame.
                WinXGamesInYCase type = (WinXGamesInYCase)ach.ExtraValue;
                switch (type)
                {
                    case WinXGamesInYCase.NONE:
                        AddProgress(ach, 1);
                        break;

                    case WinXGamesInYCase.NOT_CREATOR:
                        // Counts only wins in games the current player did not create.
                        if (CurrentPlayerId != gameStatus.CreatingPlayerId)
                        {
                            AddProgress(ach, 1);
                        }
                        break;

                    case WinXGamesInYCase.BARRACKS:
                        if (gameStatus.LevelId == LevelEnum.MILITARY)
                        {
                            AddProgress(ach, 1);
                        }
                        break;
                    case WinXGamesInYCase.FAMILY_ROOM:
                        if (gameStatus.LevelId == LevelEnum.COFFEE_TABLE)
                        {
                            AddProgress(ach, 1);
                        }
                        break;
                    case WinXGamesInYCase.GOLD_RUSH:
                        if (gameStatus.LevelId == LevelEnum.GOLD_RUSH)
                        {
                            AddProgress(ach, 1);
                        }
                        break;
                    case WinXGamesInYCase.LUCKY_JACKS:
                        if (gameStatus.LevelId == LevelEnum.VEGAS)
                        {
                            AddProgress(ach, 1);
                        }
                        break;
                    case WinXGamesInYCase.TORTUGA:
                        if (gameStatus.LevelId == LevelEnum.PIRATE)
                        {
                            AddProgress(ach, 1);
                        }
                        break;
                }
            }

            // Win X Games In Y Turns or Less
            int numTurns = gameStatus.MyTurns(CurrentPlayerId).Count;
            for (loopVarK = 0; loopVarK < AchievementsDictionary[AchievementCategory.AchievementCategoryType.WIN_X_GAMES_IN_Y_TURNS_OR_LESS].Count; loopVarK++)
            {
                WebAchievement ach = AchievementsDictionary[AchievementCategory.AchievementCategoryType.WIN_X_GAMES_IN_Y_TURNS_OR_LESS][loopVarK];
                // Uses the MyTurns count directly. For example, ExtraValue 12 counts a win taken
                // in 12 or fewer of the current player's turns.
                if (numTurns <= ach.ExtraValue)
                {
                    AddProgress(ach, 1);
                }
            }

            // Play X Boosts of Y Type and Win
            for (loopVarK = 0; loopVarK < AchievementsDictionary[AchievementCategory.AchievementCategoryType.PLAY_BOOST_Y_X_TIMES_AND_WIN].Count; loopVarK++)
            {
                // Recounts the chosen modifier use over all of the current player's turns in this
                // game. Progress changes only when this game's count exceeds the stored Progress,
                // so it records the best single game rather than a running total.
                WebAchievement ach = AchievementsDictionary[AchievementCategory.AchievementCategoryType.PLAY_BOOST_Y_X_TIMES_AND_WIN][loopVarK];
                int count = 0;
                PlayBoostYXTimesAndWin type = (PlayBoostYXTimesAndWin)ach.ExtraValue;
                List<WebTurn> myTurns = gameStatus.MyTurns(CurrentPlayerId);
                for (int i = 0; i < myTurns.Count; i++)
                {
                    WebTurn turn = myTurns[i];
                    // Turns with an empty ModifiersPlayed list are skipped before any counting,
                    // even if their rounds list ModifiersInvolved.
                    if (turn.ModifiersPlayed.Count == 0)
                    {
                        continue;
                    }
                    switch (type)
                    {
                        // ANY adds every ModifiersInvolved entry of each round plus the size of
                        // the turn's AttackModifiersPlayed.
                        case PlayBoostYXTimesAndWin.ANY:
                            for (int j = 0; j < turn.Rounds.Count; j++)
                            {
                                WebRound round = turn.Rounds[j];
                                count += round.ModifiersInvolved.Count;
                            }
                            count += turn.AttackModifiersPlayed.Count;
                            break;
                        case PlayBoostYXTimesAndWin.ANY_ATTACK:
                            count += turn.AttackModifiersPlayed.Count;
                            break;
                        // Counts each boost entry, so a round listing freeze twice adds 2. The
                        // single-boost cases below add at most one per round.
                        case PlayBoostYXTimesAndWin.ANY_BOOST:
                            for (int j = 0; j < turn.Rounds.Count; j++)
                            {
                                List<int> mods = turn.Rounds[j].ModifiersInvolved;
                                for (int k = 0; k < mods.Count; k++)
                                {
                                    if (mods[k] == (int)ModifierType.big_jacks ||
                                        mods[k] == (int)ModifierType.free_catch ||
                                        mods[k] == (int)ModifierType.freeze)
                                    {
                                        count++;
                                    }
                                }
                            }
                            break;
                        // The single-boost variants add one for each round whose ModifiersInvolved
                        // contains that boost.
                        case PlayBoostYXTimesAndWin.BIG_JACKS:
                            for (int j = 0; j < turn.Rounds.Count; j++)
                            {
                                WebRound round = turn.Rounds[j];
                                if (ListContainsAllMods(round.ModifiersInvolved, ModifierType.big_jacks))
                                {
                                    count++;
                                }
                            }
                            break;
                        case PlayBoostYXTimesAndWin.FREE_CATCH:
                            for (int j = 0; j < turn.Rounds.Count; j++)
                            {
                                WebRound round = turn.Rounds[j];
                                if (ListContainsAllMods(round.ModifiersInvolved, ModifierType.free_catch))
                                {
                                    count++;
                                }
                            }
                            break;
                        case PlayBoostYXTimesAndWin.FREEZE:
                            for (int j = 0; j < turn.Rounds.Count; j++)
                            {
                                WebRound round = turn.Rounds[j];
                                if (ListContainsAllMods(round.ModifiersInvolved, ModifierType.freeze))
                                {
                                    count++;
                                }
                            }
                            break;
                        // The attack variants test AttackModifiersPlayed once per turn, so a turn
                        // adds at most 1 however many bombs it holds.
                        case PlayBoostYXTimesAndWin.BOMB:
                            if (ListContainsAllMods(turn.AttackModifiersPlayed, ModifierType.bomb))
                            {
                                count++;
                            }
                            break;
                        case PlayBoostYXTimesAndWin.QUAKE:
                            if (ListContainsAllMods(turn.AttackModifiersPlayed, ModifierType.earthquake))
                            {
                                count++;
                            }
                            break;
                        case PlayBoostYXTimesAndWin.WACKY_BALL:
                            if (ListContainsAllMods(turn.AttackModifiersPlayed, ModifierType.wacky_ball))
                            {
                                count++;
                            }
                            break;
                    }
                }

                // For example, with stored Progress 3, a game with 2 uses leaves it at 3, and one
                // with 5 sets 5.
                if (count > ach.Progress)
                {
                    SetProgress(ach, count);
                }
            }

            // Win X games in Y Days
            for (loopVarK = 0; loopVarK < AchievementsDictionary[AchievementCategory.AchievementCategoryType.START_AND_WIN_X_GAMES_IN_Y_DAYS].Count; loopVarK++)
            {
                WebAchievement ach = AchievementsDictionary[AchievementCategory.AchievementCategoryType.START_AND_WIN_X_GAMES_IN_Y_DAYS][loopVarK];
                // Only games won within ExtraValue days of their creation count. For example, with
                // ExtraValue 2, a game created 3.5 days ago is skipped and its history is left as
                // it was.
                if (playedFor.TotalDays > ach.ExtraValue)
                {
                    continue;
                }
                
                int items = 0;
                bool foundItem = false;
                // Per-day win counts. Entries are dropped by age measured from now, but the win is
                // matched by the game's creation time.
                List<KeyValuePair<DateTimeOffset, int>> achievementsToGo = GetEventsFromString(ach.AdditionalInfo);
                for (int i = 0; i < achievementsToGo.Count; i++)
                {
                    KeyValuePair<DateTimeOffset, int> timedAchievement = achievementsToGo[i];
                    double change = (now - timedAchievement.Key).TotalDays;
                    // Matching uses the game's creation time rather than now, so a win joins the
                    // entry near the day the game started. The truncating cast matches anything
                    // within 24 hours on either side.
                    double thatDayChange = (gameStatus.GameCreateTimestamp - timedAchievement.Key).TotalDays;
                    if (change > ach.ExtraValue)
                    {
                        achievementsToGo.RemoveAt(i);
                        i--;
                    }
                    else if ((int) thatDayChange == 0)
                    {
                        foundItem = true;
                        achievementsToGo[i] =
                                new KeyValuePair<DateTimeOffset, int>(timedAchievement.Key,
                                                                      timedAchievement.Value + 1);
                        items += timedAchievement.Value + 1;
                    }
                    else
                    {
                        items += timedAchievement.Value;
                    }
                }
                if (!foundItem)
                {
                    items++;
                    // A new entry is keyed at the start of the current date, while later matches
                    // use game creation times, so games created up to 24 hours on either side of
                    // that midnight join it.
                    achievementsToGo.Add(new KeyValuePair<DateTimeOffset, int>(now.Date, 1));
                }
                ach.AdditionalInfo = GetStringFromEvents(achievementsToGo);
                // Progress is set to the sum of the kept per-day counts, including this win.
                SetProgress(ach, items);
            }
        }

        /// <summary>
        /// Counts one start for each START_X_GAMES_IN_Y_CASE entry whose variant matches the game's
        /// level or creation method, and logs a dated event for every START_X_GAMES_IN_Y_DAYS
        /// entry.
        /// </summary>
        public void StartGame(WebGameStatus gameStatus)
        {
            if (!ShouldProcessAchievements())
            {
                return;
            }
            // Start X Games in Y Case
            for (loopVarK = 0; loopVarK < AchievementsDictionary[AchievementCategory.AchievementCategoryType.START_X_GAMES_IN_Y_CASE].Count; loopVarK++)
            {
                WebAchievement ach = AchievementsDictionary[AchievementCategory.AchievementCategoryType.START_X_GAMES_IN_Y_CASE][loopVarK];
                StartXGamesInYCase type = (StartXGamesInYCase)ach.ExtraValue;
                switch (type)
                {
                    case StartXGamesInYCase.BARRACKS:
                        if (gameStatus.LevelId == LevelEnum.MILITARY)
                        {
                            AddProgress(ach, 1);
                        }
                        break;
                    case StartXGamesInYCase.FAMILY_ROOM:
                        if (gameStatus.LevelId == LevelEnum.COFFEE_TABLE)
                        {
                            AddProgress(ach, 1);
                        }
                        break;
                    case StartXGamesInYCase.GOLD_RUSH:
                        if (gameStatus.LevelId == LevelEnum.GOLD_RUSH)
                        {
                            AddProgress(ach, 1);
                        }
                        break;
                    case StartXGamesInYCase.LUCKY_JACKS:
                        if (gameStatus.LevelId == LevelEnum.VEGAS)
                        {
                            AddProgress(ach, 1);
                        }
                        break;
                    case StartXGamesInYCase.TORTUGA:
                        if (gameStatus.LevelId == LevelEnum.PIRATE)
                        {
                            AddProgress(ach, 1);
                        }
                        break;
                    // NONE counts every start, whatever the level or creation method.
                    case StartXGamesInYCase.NONE:
                        AddProgress(ach, 1);
                        break;
                    // These variants look at how the game was created, not at its level.
                    case StartXGamesInYCase.FACEBOOK:
                        if (gameStatus.CreateMethod == GameCreateMethod.FACEBOOK)
                        {
                            AddProgress(ach, 1);
                        }
                        break;
                    case StartXGamesInYCase.RANDOM:
                        if (gameStatus.CreateMethod == GameCreateMethod.RANDOM)
                        {
                            AddProgress(ach, 1);
                        }
                        break;
                    case StartXGamesInYCase.REMATCH:
                        if (gameStatus.CreateMethod == GameCreateMethod.REMATCH)
                        {
                            AddProgress(ach, 1);
                        }
                        break;
                }
            }

            // Start X Games in Y Days
            DateTimeOffset now = Today();
            // Rolling window like UpdateAchievementXTimesInYDays, measured from now. Here a new
            // entry is keyed at the start of today, so it matches later starts only until the next
            // midnight.
            for (loopVarK = 0; loopVarK < AchievementsDictionary[AchievementCategory.AchievementCategoryType.START_X_GAMES_IN_Y_DAYS].Count; loopVarK++)
            {
                WebAchievement ach = AchievementsDictionary[AchievementCategory.AchievementCategoryType.START_X_GAMES_IN_Y_DAYS][loopVarK];
 
                int items = 0;
                bool foundItem = false;
                List<KeyValuePair<DateTimeOffset, int>> achievementsToGo = GetEventsFromString(ach.AdditionalInfo);
                for (int i = 0; i < achievementsToGo.Count; i++)
                {
                    KeyValuePair<DateTimeOffset, int> timedAchievement = achievementsToGo[i];
                    double change = (now - timedAchievement.Key).TotalDays;
                    // Age is tested before the same-day match, so with ExtraValue 0, any entry
                    // with a nonzero age is dropped instead of matched.
                    if (change > ach.ExtraValue)
                    {
                        achievementsToGo.RemoveAt(i);
                        i--;
                    }
                    else if ((int) change == 0)
                    {
                        foundItem = true;
                        achievementsToGo[i] =
                                new KeyValuePair<DateTimeOffset, int>(timedAchievement.Key,
                                                                      timedAchievement.Value + 1);
                        items += timedAchievement.Value + 1;
                    }
                    else
                    {
                        items += timedAchievement.Value;
                    }
                }
                if (!foundItem)
                {
                    achievementsToGo.Add(new KeyValuePair<DateTimeOffset, int>(now.Date, 1));
                    // Counts this start, since the new entry's 1 was not added inside the loop.
                    items++;
                }
                ach.AdditionalInfo = GetStringFromEvents(achievementsToGo);
                SetProgress(ach, items);
            }
        }

        public void FinishRound(WebGameStatus gameStatus, int round)
        {
            if (!ShouldProcessAchievements())
            {
                return;
            }
            // A null game status ends the call here, before any category is read.
            if (gameStatus == null) return;
            // Complete Y Round X Times
            for (loopVarK = 0; loopVarK < AchievementsDictionary[AchievementCategory.AchievementCategoryType.COMPLETE_Y_ROUND_X_TIMES].Count; loopVarK++)
            {
                WebAchievement ach = AchievementsDictionary[AchievementCategory.AchievementCategoryType.COMPLETE_Y_ROUND_X_TIMES][loopVarK];
                // ExtraValue is the round number. For example, ExtraValue 5 adds one each time
                // round 5 is finished.
                if (round == ach.ExtraValue)
                {
                    AddProgress(ach, 1);
                }
            }

            // Complete Round 1 through X in Y Turns or Less
            int numTurns = gameStatus.MyTurns(CurrentPlayerId).Count;
            for (loopVarK = 0; loopVarK < AchievementsDictionary[AchievementCategory.AchievementCategoryType.COMPLETE_ROUND_1_THROUGH_X_IN_Y_TURNS].Count; loopVarK++)
            {
                WebAchievement ach = AchievementsDictionary[AchievementCategory.AchievementCategoryType.COMPLETE_ROUND_1_THROUGH_X_IN_Y_TURNS][loopVarK];
                // Progress records the highest round finished while the turn count is still within
                // ExtraValue. For example, with ExtraValue 6, finishing round 4 on turn 5 sets 4
                // if the stored progress was lower. A lower round never reduces it.
                if (numTurns <= ach.ExtraValue)
                {
                    if (round > ach.Progress)
                    {
                        SetProgress(ach, round);
                    }
                }
            }
        }

        public void EnterShop()
        {
            if (!ShouldProcessAchievements())
            {
                return;
            }
            // Enter Shop X Times
            AddProgressToAchievementCategory(AchievementCategory.AchievementCategoryType.ENTER_SHOP_X_TIMES, 1);
        }

        public void AttackReceived()
        {
            if (!ShouldProcessAchievements())
            {
                return;
            }
            // Get Attacked X Times
            AddProgressToAchievementCategory(AchievementCategory.AchievementCategoryType.GET_ATTACKED_X_TIMES, 1);
        }

        /// <summary>
        /// Sets progress to the current number of games rather than adding it. The goal therefore
        /// needs that many games open at once, and a smaller count passed later lowers the value
        /// handed to SetProgress.
        /// </summary>
        public void ActiveGamesCount(int count)
        {
            if (!ShouldProcessAchievements())
            {
                return;
            }
            // Have X Active Games
            for (loopVarK = 0; loopVarK < AchievementsDictionary[AchievementCategory.AchievementCategoryType.HAVE_X_ACTIVE_GAMES].Count; loopVarK++)
            {
                WebAchievement ach = AchievementsDictionary[AchievementCategory.AchievementCategoryType.HAVE_X_ACTIVE_GAMES][loopVarK];
                SetProgress(ach, count);
            }
        }

        /// <summary>
        /// Adds the number of friends invited in this call, so inviting 3 at once adds 3.
        /// </summary>
        public void InviteFacebookFriends(int count)
        {
            if (!ShouldProcessAchievements())
            {
                return;
            }
            // Invite X Facebook Friends
            AddProgressToAchievementCategory(AchievementCategory.AchievementCategoryType.INVITE_X_FACEBOOK_FRIENDS, count);
        }

        public void LoginWithFacebook()
        {
            if (!ShouldProcessAchievements())
            {
                return;
            }
            // Login With Facebook
            for (loopVarK = 0; loopVarK < AchievementsDictionary[AchievementCategory.AchievementCategoryType.LOGIN_WITH_FACEBOOK].Count; loopVarK++)
            {
                WebAchievement ach = AchievementsDictionary[AchievementCategory.AchievementCategoryType.LOGIN_WITH_FACEBOOK][loopVarK];
                // Sets progress to exactly 1, so repeated logins leave the value unchanged.
                SetProgress(ach, 1);
            }
        }

        /// <summary>
        /// Fractional hours are added as given. For example, 0.25 adds a quarter of an hour to each
        /// PLAY_FOR_X_HOURS entry.
        /// </summary>
        public void AddPlayTime(float hours)
        {
            if (!ShouldProcessAchievements())
            {
                return;
            }
            // Play for X Hours
            AddProgressToAchievementCategory(AchievementCategory.AchievementCategoryType.PLAY_FOR_X_HOURS, hours);
        }

        public void PlayTurn(WebGameStatus gameStatus)
        {
            if (!ShouldProcessAchievements())
            {
                return;
            }
            // One clock read covers all the day-based checks for this turn.
            DateTimeOffset now = Today();

            WebPlayerGameScore opp = GetOpponentFromGame(gameStatus);

            // Play X Different Days
            for (loopVarK = 0; loopVarK < AchievementsDictionary[AchievementCategory.AchievementCategoryType.PLAY_ON_X_DIFFERENT_DAYS].Count; loopVarK++)
            {
                // Keeps one entry per calendar day played, and progress is the number of stored
                // days. Nothing is pruned, so the days need not be consecutive.
                WebAchievement ach = AchievementsDictionary[AchievementCategory.AchievementCategoryType.PLAY_ON_X_DIFFERENT_DAYS][loopVarK];
                List<KeyValuePair<DateTimeOffset, int>> data = GetEventsFromString(ach.AdditionalInfo);
                bool foundDay = false;
                for (int i = 0; i < data.Count; i++)
                {
                    KeyValuePair<DateTimeOffset, int> day = data[i];
                    // Entries store the full timestamp, but only the calendar date is compared, so
                    // several turns on one day count once.
                    if (day.Key.Date.Equals(now.Date))
                    {
                        foundDay = true;
                        break;
                    }
                }
                if (!foundDay)
                {
                    data.Add(new KeyValuePair<DateTimeOffset, int>(now, 1));
                    ach.AdditionalInfo = GetStringFromEvents(data);
                    SetProgress(ach, data.Count);
                }
            }

            // Play X Times on Y Day Case
            for (loopVarK = 0; loopVarK < AchievementsDictionary[AchievementCategory.AchievementCategoryType.PLAY_X_TIMES_ON_Y_DAY_CASE].Count; loopVarK++)
            {
                WebAchievement ach = AchievementsDictionary[AchievementCategory.AchievementCategoryType.PLAY_X_TIMES_ON_Y_DAY_CASE][loopVarK];
                PlayXTimesOnYDayCase type = (PlayXTimesOnYDayCase)ach.ExtraValue;

                switch (type)
                {
                    case PlayXTimesOnYDayCase.ANY:
                        AddProgress(ach, 1);
                        break;
                    case PlayXTimesOnYDayCase.WEEKDAY:
                        // The weekday test uses the local day of now.
                        if (now.DayOfWeek != DayOfWeek.Saturday && now.DayOfWeek != DayOfWeek.Sunday)
                        {
                            AddProgress(ach, 1);
                        }
                        break;
                    case PlayXTimesOnYDayCase.WEEKEND:
                        if (now.DayOfWeek == DayOfWeek.Saturday || now.DayOfWeek == DayOfWeek.Sunday)
                        {
                            AddProgress(ach, 1);
                        }
                        break;
                }
            }
            
            // Play X Days in Row
            for (loopVarK = 0; loopVarK < AchievementsDictionary[AchievementCategory.AchievementCategoryType.PLAY_X_DAYS_IN_ROW].Count; loopVarK++)
            {
                // Streak counter. Each entry is a played day, and closest becomes the smallest gap
                // in calendar days between today and any stored day. Example: days stored for
                // Monday and Tuesday, and a turn on Wednesday. The gap is 1, nothing is cleared,
                // and Wednesday is added for progress 3. On Friday instead, the gap is 3, so the
                // history is cleared, progress is set to 0 and then to 1.
                WebAchievement ach = AchievementsDictionary[AchievementCategory.AchievementCategoryType.PLAY_X_DAYS_IN_ROW][loopVarK];
                double closest = double.MaxValue;
                bool foundDay = false;

                List<KeyValuePair<DateTimeOffset, int>> data = GetEventsFromString(ach.AdditionalInfo);
                for (int i = 0; i < data.Count; i++)
                {
                    KeyValuePair<DateTimeOffset, int> day = data[i];
                    TimeSpan diff = now.Date - day.Key.Date;
                    // A gap under one day means today is already stored.
                    if (diff.TotalDays < 1)
                    {
                        foundDay = true;
                    }
                    if (diff.TotalDays < closest)
                    {
                        closest = diff.TotalDays;
                    }
                }
                // A gap over one calendar day breaks the streak. An empty history also lands here,
                // because closest stays at double.MaxValue.
                if (closest > 1)
                {
                    data.Clear();
                    ach.AdditionalInfo = GetStringFromEvents(data);
                    SetProgress(ach, data.Count);
                }
                if (!foundDay)
                {
                    data.Add(new KeyValuePair<DateTimeOffset, int>(now, 1));
                    ach.AdditionalInfo = GetStringFromEvents(data);
                    SetProgress(ach, data.Count);
                }
            }

            // Play With X Different Opponents
            for (loopVarK = 0; loopVarK < AchievementsDictionary[AchievementCategory.AchievementCategoryType.PLAY_WITH_X_DIFFERENT_OPPONENTS].Count; loopVarK++)
            {
                // Keeps the ids of opponents already played in AdditionalInfo and adds one step
                // for each new id. A game with no opponent changes nothing.
                WebAchievement ach = AchievementsDictionary[AchievementCategory.AchievementCategoryType.PLAY_WITH_X_DIFFERENT_OPPONENTS][loopVarK];
                
                List<int> data = GetIntListFromString(ach.AdditionalInfo);

                if (opp != null && !data.Contains(opp.PlayerId))
                {
                    data.Add(opp.PlayerId);
                    ach.AdditionalInfo = GetStringFromIntList(data);
                    AddProgress(ach, 1);
                }
            }
        }

        /// <summary>
        /// Adds the distance to every THROW_BALL_X_METERS entry and logs one throw in each
        /// THROW_BALL_X_TIMES_IN_Y_DAYS window.
        /// </summary>
        public void ThrowComplete(float distance)
        {
            if (!ShouldProcessAchievements())
            {
                return;
            }
            today = Today();
            // Throw Ball X Meters
            AddProgressToAchievementCategory(AchievementCategory.AchievementCategoryType.THROW_BALL_X_METERS,
                                             distance);

            // Throw X Balls in Y Days
            for (loopVarK = 0; loopVarK < AchievementsDictionary[AchievementCategory.AchievementCategoryType.THROW_BALL_X_TIMES_IN_Y_DAYS].Count; loopVarK++)
            {
                WebAchievement ach = AchievementsDictionary[AchievementCategory.AchievementCategoryType.THROW_BALL_X_TIMES_IN_Y_DAYS][loopVarK];
                List<KeyValuePair<DateTimeOffset, int>> achievementsToGo = GetEventsFromString(ach.AdditionalInfo);

                int throws = 0;
                bool foundItem = false;
                for (int i = 0; i < achievementsToGo.Count; i++)
                {
                    KeyValuePair<DateTimeOffset, int> timedAchievement = achievementsToGo[i];
                    TimeSpan change = today - timedAchievement.Key;
                    // The under-a-day match is tested before the age check, unlike in
                    // UpdateAchievementXTimesInYDays. With ExtraValue 0, an entry 0.5 days old is
                    // still matched here rather than dropped.
                    if ((int) change.TotalDays == 0)
                    {
                        timedAchievement = new KeyValuePair<DateTimeOffset, int>(timedAchievement.Key,
                                                                                 timedAchievement.Value + 1);
                        achievementsToGo[i] = timedAchievement;
                        // Adds the updated count, so this throw is already included in the total.
                        throws += timedAchievement.Value;
                        foundItem = true;
                    }
                    else if (change.TotalDays > ach.ExtraValue)
                    {
                        achievementsToGo.RemoveAt(i);
                        i--;
                    }
                    else
                    {
                        throws += timedAchievement.Value;
                    }
                }
                // A new throw entry is keyed at midnight and starts at 1, which counts this throw.
                if (!foundItem)
                {
                    throws++;
                    achievementsToGo.Add(new KeyValuePair<DateTimeOffset, int>(today.Date, 1));
                }
                ach.AdditionalInfo = GetStringFromEvents(achievementsToGo);
                SetProgress(ach, throws);
            }
        }

        public void SendChat()
        {
            if (!ShouldProcessAchievements())
            {
                return;
            }
            // Send X Chat Messages
            AddProgressToAchievementCategory(AchievementCategory.AchievementCategoryType.SEND_X_CHAT_MESSAGES, 1);
        }

        /// <summary>
        /// Holds a list of pairs as two parallel string arrays, which is the form passed to
        /// SerializationHelper. Keys[i] and Values[i] belong together, and the readers index Values
        /// by the length of Keys, so both arrays must be the same length.
        /// </summary>
        private class ListSerializeHelper
        {
            public string[] Keys;
            public string[] Values;

            /// <summary>
            /// Parameterless constructor. The static builders fill Keys and Values after creating
            /// the helper.
            /// </summary>
            public ListSerializeHelper()
            {

            }

            public List<KeyValuePair<DateTimeOffset, int>> GetListKeyValuesDateInt()
            {
                List<KeyValuePair<DateTimeOffset, int>> list = new List<KeyValuePair<DateTimeOffset, int>>();

                // If Values is shorter than Keys, an exception is thrown. GetEventsFromString lets
                // it propagate, while GetIntEventsFromString catches it and returns an empty list.
                for (int i = 0; i < Keys.Length; i++)
                {
                    // Parse uses the invariant culture, matching ToString when writing.
                    list.Add(new KeyValuePair<DateTimeOffset, int>(DateTimeOffset.Parse(Keys[i], CultureInfo.InvariantCulture), int.Parse(Values[i])));
                }

                return list;
            }

            /// <summary>
            /// Dates are written in the invariant culture's general format, which keeps the date,
            /// the time to the second and the offset. Fractions of a second are lost on the round
            /// trip.
            /// </summary>
            public static ListSerializeHelper GetHelperFromListKeyValues(List<KeyValuePair<DateTimeOffset, int>> list)
            {
                ListSerializeHelper helper = new ListSerializeHelper();
                helper.Keys = new string[list.Count];
                helper.Values = new string[list.Count];
                for (int i = 0; i < list.Count; i++)
                {
                    helper.Keys[i] = list[i].Key.ToString(CultureInfo.InvariantCulture);
                    helper.Values[i] = list[i].Value.ToString();
                }
                return helper;
            }

            /// <summary>
            /// For the per-game histories, Keys hold game ids and Values hold counts.
            /// </summary>
            public List<KeyValuePair<int, int>> GetListKeyValuesIntInt()
            {
                List<KeyValuePair<int, int>> list = new List<KeyValuePair<int, int>>();

                for (int i = 0; i < Keys.Length; i++)
                {
                    list.Add(new KeyValuePair<int, int>(int.Parse(Keys[i]), int.Parse(Values[i])));
                }

                return list;
            }

            /// <summary>
            /// Int-pair builder matching GetListKeyValuesIntInt. Both numbers are written with
            /// ToString and read back with int.Parse.
            /// </summary>
            public static ListSerializeHelper GetHelperFromListKeyValues(List<KeyValuePair<int, int>> list)
            {
                ListSerializeHelper helper = new ListSerializeHelper();
                helper.Keys = new string[list.Count];
                helper.Values = new string[list.Count];
                for (int i = 0; i < list.Count; i++)
                {
                    helper.Keys[i] = list[i].Key.ToString();
                    helper.Values[i] = list[i].Value.ToString();
                }
                return helper;
            }
        }
    }
}

/*
 * Keeps an outbox of requests waiting to reach the web service, and lets it survive restarts by
 * storing each one as a serialized string in PlayerPrefs. Four private properties each pair a
 * static field with a PlayerPrefs key. The getter loads and deserializes lazily while the field is
 * null; the setter updates the field, writes the serialized form (or null) and saves at once. The
 * public Has, Get, Save, Add, Remove and achievement methods all go through these properties, so
 * every change is persisted immediately. Achievement changes carry increasing ids, so a sent batch
 * can be cleared without losing changes queued after it.
 */
using LanvoDor.Simplex.Serialization;
using Storm.Jacks.Common.Entities.Achievements;
using Storm.Jacks.Common.Entities.Webservice.Game;
using Storm.Jacks.Common.Entities.Webservices.Game;
using Storm.Jacks.Common.Entities.Webservices.Player;
using UnityEngine;
using System.Collections.Generic;

public class CacheManager
{
    private const string PREFS_KEY_CACHE_TURN_REQUEST = "prefs_key_cache_turn_request";
    private const string PREFS_KEY_CACHE_UNLOCK_REQUEST = "prefs_key_cache_unlock_request";
    private const string PREFS_KEY_CACHE_PENDING_FACEBOOK_INVITES = "prefs_key_cache_pending_facebook_invites";
    private const string PREFS_KEY_CACHE_ACHIEVEMENT_PROGRESSES = "prefs_key_cache_achievement_progresses";

    private static WebPerformTurnRequest sTurnRequest = null;
    private static WebPlayerStoreUnlockRequest sUnlockRequest;
    private static List<WebShouldHandleFacebookInviteResponse> sPendingFacebookInvites;
    private static List<AchievementProgressChange> sAchievementProgressChange;
    /// <summary>
    /// Id given to the next queued achievement change. It is restored from the last saved change
    /// when the list is first loaded, and reset to 0 when the queue empties.
    /// </summary>
    private static int NextAchievementUpdateId;

    private static WebPerformTurnRequest TurnRequest
    {
        get
        {
            // Only a null field triggers a read, so while no turn is stored, PlayerPrefs is read
            // again on every access.
            if (sTurnRequest == null)
            {
                string request = PlayerPrefs.GetString(PREFS_KEY_CACHE_TURN_REQUEST, null);
                if (request == null)
                {
                    sTurnRequest = null;
                }
                else
                {
                    sTurnRequest = SerializationHelper.Deserialize<WebPerformTurnRequest>(request);
                }
            }
            return sTurnRequest;
        }
        set
        {
            sTurnRequest = value;
            if (sTurnRequest == null)
            {
                PlayerPrefs.SetString(PREFS_KEY_CACHE_TURN_REQUEST, null);
            }
            else
            {
                // Serialize yields bytes, which are converted to a string because PlayerPrefs
                // stores strings; the getter deserializes that same string.
                PlayerPrefs.SetString(PREFS_KEY_CACHE_TURN_REQUEST, SerializationHelper.GetStringFromBytes(SerializationHelper.Serialize(sTurnRequest)));
            }
            // Saving right away keeps the stored copy in step with the field, even if the app
            // closes before any later save.
            PlayerPrefs.Save();
        }
    }

    public static bool HasTurnToSend()
    {
        return TurnRequest != null;
    }

    public static WebPerformTurnRequest GetTurnRequest()
    {
        return TurnRequest;
    }

    public static void SaveTurnRequest(WebPerformTurnRequest request)
    {
        TurnRequest = request;
    }

    private static WebPlayerStoreUnlockRequest UnlockRequest
    {
        get
        {
            if (sUnlockRequest == null)
            {
                string request = PlayerPrefs.GetString(PREFS_KEY_CACHE_UNLOCK_REQUEST, null);
                if (request == null)
                {
                    sUnlockRequest = null;
                }
                else
                {
                    sUnlockRequest = SerializationHelper.Deserialize<WebPlayerStoreUnlockRequest>(request);
                }
            }
            return sUnlockRequest;
        }
        set
        {
            // Uses the same lazy-load and save-on-set pattern as TurnRequest, under its own key.
            sUnlockRequest = value;
            if (sUnlockRequest == null)
            {
                PlayerPrefs.SetString(PREFS_KEY_CACHE_UNLOCK_REQUEST, null);
            }
            else
            {
                PlayerPrefs.SetString(PREFS_KEY_CACHE_UNLOCK_REQUEST, SerializationHelper.GetStringFromBytes(SerializationHelper.Serialize(sUnlockRequest)));
            }
            PlayerPrefs.Save();
        }
    }

    public static bool HasUnlockToSend()
    {
        return UnlockRequest != null;
    }

    public static WebPlayerStoreUnlockRequest GetUnlockRequest()
    {
        return UnlockRequest;
    }

    public static void SaveUnlockRequest(WebPlayerStoreUnlockRequest request)
    {
        UnlockRequest = request;
    }

    private static List<WebShouldHandleFacebookInviteResponse> PendingFacebookInvites
    {
        get
        {
            if (sPendingFacebookInvites == null)
            {
                string request = PlayerPrefs.GetString(PREFS_KEY_CACHE_PENDING_FACEBOOK_INVITES, null);
                // Unlike the turn and unlock caches, an empty string here also counts as no
                // invites.
                if (string.IsNullOrEmpty(request))
                {
                    sPendingFacebookInvites = null;
                }
                else
                {
                    sPendingFacebookInvites = SerializationHelper.Deserialize<List<WebShouldHandleFacebookInviteResponse>>(request);
                }
            }
            return sPendingFacebookInvites;
        }
        set
        {
            sPendingFacebookInvites = value;
            // An empty list is stored as null and the field is reset to null, so "no invites"
            // always reads back as null rather than as an empty list.
            if (sPendingFacebookInvites == null || sPendingFacebookInvites.Count == 0)
            {
                PlayerPrefs.SetString(PREFS_KEY_CACHE_PENDING_FACEBOOK_INVITES, null);
                sPendingFacebookInvites = null;
            }
            else
            {
                PlayerPrefs.SetString(PREFS_KEY_CACHE_PENDING_FACEBOOK_INVITES, SerializationHelper.GetStringFromBytes(SerializationHelper.Serialize(sPendingFacebookInvites)));
            }
            PlayerPrefs.Save();
        }
    }

    public static bool HasPendingFacebookInvites()
    {
        // Null and empty both mean none, but callers of GetPendingFacebookInvites can receive
        // null.
        return PendingFacebookInvites != null && PendingFacebookInvites.Count > 0;
    }

    public static List<WebShouldHandleFacebookInviteResponse> GetPendingFacebookInvites()
    {
        return PendingFacebookInvites;
    }

    /// <summary>
    ///   Add a facebook invite to the list
    /// </summary>
    /// <remarks>
    ///   Use-cases:
    ///   1) Add the pending facebook request (where pending requests is just those that we are, as of yet, unsure what do with)
    ///     a) Note: It is possible that we receive another notification to handle the same FB request. We check for such
    ///        instances at the Unity level.
    ///   2) Add a backend retry for a failed call
    ///   3) Add a custom message for the client to use, for showing details of the retry (after a get game call)
    /// </remarks>
    public static void AddRequest(WebShouldHandleFacebookInviteResponse request)
    {
        // This is the cached list itself, so the Add below changes it in place; assigning it back
        // afterwards is what writes it to PlayerPrefs.
        List<WebShouldHandleFacebookInviteResponse> requests = PendingFacebookInvites;
        if (requests == null)
        {
            requests = new List<WebShouldHandleFacebookInviteResponse>();
        }

        // Don't allow a duplicate of a custom message with this RequestId
        for (int i = 0; i < requests.Count; i++)
        {
            WebShouldHandleFacebookInviteResponse item = requests[i];
            // A matching RequestId means the invite is already queued, so the method returns
            // without saving; adding the same RequestId twice keeps one entry.
            if (item.RequestId.Equals(request.RequestId))
            {
                return;
            }
        }

        requests.Add(request);

        PendingFacebookInvites = requests;
    }

    /// <summary>
    ///   Remove a facebook invite from the list
    /// </summary>
    public static void RemoveRequest(string requestid)
    {
        List<WebShouldHandleFacebookInviteResponse> requests = PendingFacebookInvites;
        if (requests != null)
        {
            // Only the first entry with the RequestId is removed. An unknown id leaves the list
            // unchanged, but the list is still saved.
            for (int i = 0; i < requests.Count; i++)
            {
                if (requests[i].RequestId.Equals(requestid))
                {
                    requests.RemoveAt(i);
                    break;
                }
            }

            // If the removal emptied the list, the setter stores null and clears the field.
            PendingFacebookInvites = requests;
        }
    }

    private static List<AchievementProgressChange> AchievementChanges
    {
        get
        {
            if (sAchievementProgressChange == null)
            {
                string achievements = PlayerPrefs.GetString(PREFS_KEY_CACHE_ACHIEVEMENT_PROGRESSES, null);
                if (achievements == null)
                {
                    // A missing key goes through the setter, which stores an empty list so that
                    // later reads find a saved value.
                    AchievementChanges = new List<AchievementProgressChange>();
                }
                else
                {
                    sAchievementProgressChange = SerializationHelper.Deserialize<List<AchievementProgressChange>>(achievements);
                    if (sAchievementProgressChange == null)
                    {
                        AchievementChanges = new List<AchievementProgressChange>();
                    }
                    else if (sAchievementProgressChange.Count > 0)
                    {
                        // Ids are appended in increasing order, so the last entry holds the
                        // highest; a saved list ending with id 7 makes the next id 8.
                        NextAchievementUpdateId = sAchievementProgressChange[sAchievementProgressChange.Count - 1].AchievementUpdateId + 1;
                    }
                }
            }
            return sAchievementProgressChange;
        }
        set
        {
            sAchievementProgressChange = value;
            SaveAchievementProgressChangeList();
        }
    }

    /// <summary>
    /// Reads the list through the property, which first loads it from PlayerPrefs when the field is
    /// null. It then writes the field's serialized form and saves.
    /// </summary>
    private static void SaveAchievementProgressChangeList()
    {
        if (AchievementChanges == null)
        {
            PlayerPrefs.SetString(PREFS_KEY_CACHE_ACHIEVEMENT_PROGRESSES, null);
        }
        else
        {
            PlayerPrefs.SetString(PREFS_KEY_CACHE_ACHIEVEMENT_PROGRESSES, SerializationHelper.GetStringFromBytes(SerializationHelper.Serialize(sAchievementProgressChange)));
        }
        PlayerPrefs.Save();
    }

    public static bool HasAchievementUpdatesToSend()
    {
        return AchievementChanges != null && AchievementChanges.Count > 0;
    }

    public static List<AchievementProgressChange> GetAchievementUpdatesToSend(out int idOfLastChange)
    {
        // ToArray takes a snapshot, so changes added while the batch is being sent stay queued and
        // are not part of the returned list.
        AchievementProgressChange[] updates = AchievementChanges.ToArray();
        if (updates.Length <= 0)
        {
            // -1 signals an empty batch; passing it to ClearAchievementUpdatesToSend removes
            // nothing, because ids start at 0.
            idOfLastChange = -1;
            return new List<AchievementProgressChange>();
        }
        // Callers send the returned list and then pass this id to ClearAchievementUpdatesToSend.
        // That call removes exactly the sent entries and keeps newer ones.
        idOfLastChange = updates[updates.Length - 1].AchievementUpdateId;
        NextAchievementUpdateId = idOfLastChange + 1;
        List<AchievementProgressChange> ret = new List<AchievementProgressChange>();
        for (int i = 0; i < updates.Length; ++i)
        {
            ret.Add(updates[i]);
        }
        return ret;
    }

    public static void ClearAchievementUpdatesToSend(int idToClearUpTo)
    {
        List<AchievementProgressChange> updates = AchievementChanges;
        for (int i = 0; i < updates.Count; ++i)
        {
            // Removes every change whose id is up to the given one; for example, ids 3, 4, 5, 6
            // cleared up to 5 leave only 6.
            if (updates[i].AchievementUpdateId <= idToClearUpTo)
            {
                updates.RemoveAt(i);
                // Stepping back keeps the index on the entry that shifted into position i after
                // the removal.
                --i;
            }
        }
        if (updates.Count == 0)
        {
            // With nothing queued, ids start over from 0.
            NextAchievementUpdateId = 0;
        }
        SaveAchievementProgressChangeList();
    }

    public static void AddAchievementUpdate(AchievementProgressChange progressChange, bool removePrevious)
    {
        // Reading the list loads the saved changes first, which sets the next id after theirs.
        List<AchievementProgressChange> savedChanges = AchievementChanges;
        // Post-increment: the change takes the current id, and the counter moves one past it.
        progressChange.AchievementUpdateId = NextAchievementUpdateId++;
        int i = 0;
        // With removePrevious, earlier queued changes for the same PlayerAchievementId are
        // dropped, so only this newest one is sent. The index i advances only when nothing was
        // removed, because RemoveAt shifts the next entry into position i.
        while (removePrevious && i < AchievementChanges.Count)
        {
            if (AchievementChanges[i].PlayerAchievementId == progressChange.PlayerAchievementId)
            {
                AchievementChanges.RemoveAt(i);
            }
            else
            {
                ++i;
            }
        }
        AchievementChanges.Add(progressChange);
        SaveAchievementProgressChangeList();
    }
}

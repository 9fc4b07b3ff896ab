// A stand-in for the game's server, not the real server: the game, invitation, chat and opponent
// routes (Game.*, Player.GetRecentOpponents, User.MultipleDisplayNamesExists).
//
// The game model, for every route that changes a game (PerformTurn too):
// - ServerState.Games holds one WebGameStatus per game, the record every player's view is built
//   from. Players: the creator first (InvitationStatus INVITOR), then the invited players (PENDING,
//   then ACCEPTED or DECLINED); PlayerProgress is the round the player is at (1 at the start).
//   PlayerTurn is the player to move: the creator at the start, 0 while a random game waits for its
//   opponent (JoinExistingRandomGame gives the turn to the joining player then) and once the game
//   is over (PerformTurn, GameServer.Turns.cs); NextPlayer(game, id)
//   names the one after a player (0 when there is none yet). SceneId null = level not chosen yet;
//   otherwise SceneId = TORTUGA + (int)LevelId (13..17). Finished with WinningPlayerId: a player id,
//   -1 a tie, -2 an invitation declined. Turns and ChatMessages are never null; a chat message's
//   MessageRead means the other player has read it. GameCreateTimestamp is set at creation,
//   LastTurnTime by each turn (unset, it reads as the creation time).
// - GameOverStatusRead and CanSendNudge are the viewer's own: they are not kept in the record but
//   set by ViewFor(game, account), which every reply goes through (a copy, with each player's name,
//   fame and jack texture as the account has them now). A nudge is allowed once per turn (while it
//   is the other player's move), the game-over is read once per player.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Storm.Jacks.Common.Entities.Achievements;
using Storm.Jacks.Common.Entities.Game;
using Storm.Jacks.Common.Entities.Invitations;
using Storm.Jacks.Common.Entities.Webservice.Game;
using Storm.Jacks.Common.Entities.Webservice.Player;
using Storm.Jacks.Common.Entities.Webservice.Status;
using Storm.Jacks.Common.Entities.Webservices;
using Storm.Jacks.Common.Entities.Webservices.Game;
using Storm.Jacks.Common.Entities.Webservices.Player;

namespace GameServer
{
    /// <summary>
    /// The per-player parts of games and the Facebook invites waiting for their friend.
    /// </summary>
    public sealed partial class ServerState
    {
        /// <summary>
        /// Null: the seed's. A data file may hold one to try the maintenance and update gate.
        /// </summary>
        public WebSystemStatus SystemStatus;
        /// <summary>
        /// Game id to the players who have seen that it is over.
        /// </summary>
        public Dictionary<int, List<int>> GameOverRead = new Dictionary<int, List<int>>();
        /// <summary>
        /// "gameId_playerId" to the game's LastTurnTimeString when that player last nudged.
        /// </summary>
        public Dictionary<string, string> Nudges = new Dictionary<string, string>();
        public List<FacebookInvite> FacebookInvites = new List<FacebookInvite>();
    }

    /// <summary>
    /// A Facebook app request sent to a friend who has no account yet; it waits until the friend
    /// opens the game from it and accepts or declines.
    /// </summary>
    public sealed class FacebookInvite
    {
        /// <summary>
        /// "requestId_facebookUserId", as the client names it.
        /// </summary>
        public string RequestId;
        public int InvitingPlayerId;
    }

    public sealed partial class StandInServer
    {
        partial void AddGameRoutes()
        {
            routes["Game.CreateGame"] = (true, CreateGame);
            routes["Game.CreateGameRematch"] = (true, CreateGameRematch);
            routes["Game.CreateGameRandom"] = (true, CreateGameRandom);
            routes["Game.JoinExistingRandomGame"] = (true, JoinExistingRandomGame);
            routes["Game.InviteViaFacebook"] = (true, InviteViaFacebook);
            routes["Game.NeedsToCreateGameForInvite"] = (true, NeedsToCreateGameForInvite);
            routes["Game.CreateGameFromFacebookInvite"] = (true, CreateGameFromFacebookInvite);
            routes["Game.AcceptFacebookInvite"] = (true, call => AnswerFacebookInvite(call));
            routes["Game.DeclineFacebookInvite"] = (true, call => AnswerFacebookInvite(call));
            routes["Game.UpdateLevelForGame"] = (true, UpdateLevelForGame);
            routes["Game.AcceptInvitation"] = (true, AcceptInvitation);
            routes["Game.DeclineInviation"] = (true, DeclineInvitation);
            routes["Game.SendNudge"] = (true, SendNudge);
            routes["Game.SendChatMessage"] = (true, SendChatMessage);
            routes["Game.MarkChatMessagesAsRead"] = (true, MarkChatMessagesAsRead);
            routes["Game.MarkGameOverAsRead"] = (true, MarkGameOverAsRead);
            routes["Game.GetGameStatus"] = (true, call => WithGame(call, call.Read<int>(), game => Ok(ViewFor(game, call.Player))));
            routes["Player.GetRecentOpponents"] = (true, GetRecentOpponents);
            routes["User.MultipleDisplayNamesExists"] = (true, MultipleDisplayNamesExists);
        }

        public WebGameStatus FindGame(int gameId)
        {
            return state.Games.FirstOrDefault(g => g.GameId == gameId);
        }

        /// <summary>
        /// The player after playerId in the game's order (wrapping round), 0 when there is none.
        /// </summary>
        public static int NextPlayer(WebGameStatus game, int playerId)
        {
            int index = game.Players.FindIndex(p => p.PlayerId == playerId);
            return game.Players.Count < 2 ? 0 : game.Players[(index + 1) % game.Players.Count].PlayerId;
        }

        /// <summary>
        /// The game as this player sees it.
        /// </summary>
        public WebGameStatus ViewFor(WebGameStatus game, Account viewer)
        {
            WebGameStatus view = JsonConvert.DeserializeObject<WebGameStatus>(JsonConvert.SerializeObject(game));
            foreach (WebPlayerGameScore score in view.Players)
            {
                Account account = state.Accounts.FirstOrDefault(a => a.PlayerId == score.PlayerId);
                if (account != null)
                {
                    WebPlayer player = ToWebPlayer(account);
                    score.DisplayName = player.DisplayName;
                    score.FamePercentile = player.FamePercentile;
                    score.SelectedJackTexture = player.SelectedJackTexture;
                }
            }

            List<int> readers;
            view.GameOverStatusRead = state.GameOverRead.TryGetValue(game.GameId, out readers) && readers.Contains(viewer.PlayerId);
            view.CanSendNudge = CanNudge(game, viewer);
            return view;
        }

        private bool CanNudge(WebGameStatus game, Account viewer)
        {
            WebPlayerGameScore mine = game.Players.FirstOrDefault(p => p.PlayerId == viewer.PlayerId);
            string nudged;
            return !game.Finished && mine != null && mine.InvitationStatus != InvitationStatusEnum.PENDING
                && game.PlayerTurn != 0 && game.PlayerTurn != viewer.PlayerId
                && !(state.Nudges.TryGetValue(game.GameId + "_" + viewer.PlayerId, out nudged) && nudged == game.LastTurnTimeString);
        }

        /// <summary>
        /// Runs the action on the game when the caller plays in it; 404 otherwise.
        /// </summary>
        private object WithGame(Call call, int gameId, Func<WebGameStatus, object> action)
        {
            WebGameStatus game = FindGame(gameId);
            return game != null && game.Players.Any(p => p.PlayerId == call.Player.PlayerId)
                ? action(game)
                : Fail(404, "This game was not found.");
        }

        /// <summary>
        /// A new game of the creator (to move first) and the invited accounts (pending); level null
        /// leaves the level to be chosen.
        /// </summary>
        private WebGameStatus NewGame(Account creator, IEnumerable<Account> invited, GameCreateMethod method, int maxPlayers, int maxRounds, LevelEnum? level)
        {
            WebGameStatus game = new WebGameStatus
            {
                GameId = state.NextGameId++,
                CreatingPlayerId = creator.PlayerId,
                CreateMethod = method,
                MaxPlayers = (short)maxPlayers,
                MaxRounds = (short)(maxRounds > 0 ? maxRounds : 10),
                GameCreateTimestamp = DateTimeOffset.Now,
                PlayerTurn = creator.PlayerId,
                Players = new List<WebPlayerGameScore> { Score(creator, InvitationStatusEnum.INVITOR) },
                ChatMessages = new List<WebChat>(),
                Turns = new List<WebTurn>()
            };
            game.Players.AddRange(invited.Select(a => Score(a, InvitationStatusEnum.PENDING)));
            if (level.HasValue)
            {
                SetLevel(game, level.Value);
            }

            state.Games.Add(game);
            return game;
        }

        private WebPlayerGameScore Score(Account account, InvitationStatusEnum status)
        {
            return new WebPlayerGameScore { PlayerId = account.PlayerId, DisplayName = account.DisplayName, InvitationStatus = status };
        }

        private static void SetLevel(WebGameStatus game, LevelEnum level)
        {
            game.LevelId = level;
            game.LevelName = level.ToString();
            game.SceneId = (int)Constants.SceneIdentifier.TORTUGA + (int)level;
        }

        /// <summary>
        /// Body WebCreateGameRequest: the invited players by id, or by name when the id is 0. The
        /// creator is not invited to their own game.
        /// </summary>
        private object CreateGame(Call call)
        {
            WebCreateGameRequest request = call.Read<WebCreateGameRequest>();
            List<Account> invited = new List<Account>();
            foreach (WebPlayer player in request.InvitedPlayers ?? new List<WebPlayer>())
            {
                Account account = player.PlayerId != 0 ? state.Accounts.FirstOrDefault(a => a.PlayerId == player.PlayerId) : FindByName(player.DisplayName);
                if (account == null)
                {
                    return Fail(404, player.DisplayName + " was not found.");
                }

                if (account != call.Player && !invited.Contains(account))
                {
                    invited.Add(account);
                }
            }

            if (invited.Count == 0)
            {
                return Fail(400, "Invite someone other than yourself.");
            }

            return Ok(ViewFor(NewGame(call.Player, invited, request.CreateMethod, invited.Count + 1, request.MaxRounds, request.SelectedScene), call.Player));
        }

        /// <summary>
        /// Body WebCreateGameRematchRequest: a new game with the other players of that game.
        /// </summary>
        private object CreateGameRematch(Call call)
        {
            WebCreateGameRematchRequest request = call.Read<WebCreateGameRematchRequest>();
            return WithGame(call, request.GameId, earlier =>
            {
                List<Account> invited = earlier.Players.Where(p => p.PlayerId != call.Player.PlayerId)
                    .Select(p => state.Accounts.First(a => a.PlayerId == p.PlayerId)).ToList();
                return invited.Count == 0
                    ? Fail(400, "This game had no opponent yet.")
                    : Ok(ViewFor(NewGame(call.Player, invited, GameCreateMethod.REMATCH, earlier.MaxPlayers, earlier.MaxRounds, request.SelectedScene), call.Player));
            });
        }

        /// <summary>
        /// Body WebCreateGameRandomRequest: a game that waits for a random opponent to join.
        /// </summary>
        private object CreateGameRandom(Call call)
        {
            WebCreateGameRandomRequest request = call.Read<WebCreateGameRandomRequest>();
            return Ok(ViewFor(NewGame(call.Player, new Account[0], GameCreateMethod.RANDOM, Math.Max(2, (int)request.MaxPlayers), request.MaxRounds, request.SelectedScene), call.Player));
        }

        /// <summary>
        /// No body. Joins the oldest random game that waits for a player (not the caller's own).
        /// </summary>
        private object JoinExistingRandomGame(Call call)
        {
            WebGameStatus game = state.Games.FirstOrDefault(g => g.CreateMethod == GameCreateMethod.RANDOM && !g.Finished
                && g.Players.Count < g.MaxPlayers && !g.Players.Any(p => p.PlayerId == call.Player.PlayerId));
            if (game == null)
            {
                return Ok(new WebRandomGameResponse { GameJoined = false });
            }

            game.Players.Add(Score(call.Player, InvitationStatusEnum.ACCEPTED));
            if (game.PlayerTurn == 0)
            {
                game.PlayerTurn = call.Player.PlayerId;
            }

            return Ok(new WebRandomGameResponse { GameJoined = true, GameStatus = ViewFor(game, call.Player) });
        }

        /// <summary>
        /// Body WebFacebookInviteRequest. A friend who has an account (by Facebook id) gets a game at
        /// once, its level still to be chosen; for any other the request waits for them.
        /// </summary>
        private object InviteViaFacebook(Call call)
        {
            WebFacebookInviteRequest request = call.Read<WebFacebookInviteRequest>();
            List<int> created = new List<int>();
            foreach (string facebookId in request.InvitedFacebookIds ?? new List<string>())
            {
                Account friend = state.Accounts.FirstOrDefault(a => a.FacebookId == facebookId);
                if (friend != null && friend != call.Player)
                {
                    created.Add(NewGame(call.Player, new[] { friend }, GameCreateMethod.FACEBOOK, 2, request.MaxRounds, null).GameId);
                }
                else if (friend == null)
                {
                    state.FacebookInvites.Add(new FacebookInvite { RequestId = request.FacebookRequestId + "_" + facebookId, InvitingPlayerId = call.Player.PlayerId });
                }
            }

            return Ok(new WebFacebookInviteResponse { GamesCreated = created });
        }

        /// <summary>
        /// Body the string "requestId_facebookUserId". The inviting player while the request waits,
        /// none otherwise.
        /// </summary>
        private object NeedsToCreateGameForInvite(Call call)
        {
            string requestId = call.Read<string>();
            FacebookInvite invite = state.FacebookInvites.FirstOrDefault(i => i.RequestId == requestId);
            Account inviter = invite == null ? null : state.Accounts.FirstOrDefault(a => a.PlayerId == invite.InvitingPlayerId);
            return Ok(new WebShouldHandleFacebookInviteResponse
            {
                RequestId = requestId,
                InvitingPlayer = inviter == null || inviter == call.Player ? null : ToWebPlayer(inviter)
            });
        }

        /// <summary>
        /// Body the request id. Accepting or declining both close the request (on accepting, the
        /// client makes the game with the inviter itself).
        /// </summary>
        private object AnswerFacebookInvite(Call call)
        {
            string requestId = call.Read<string>();
            return Ok(new WebSuccessFailure(state.FacebookInvites.RemoveAll(i => i.RequestId == requestId) > 0));
        }

        /// <summary>
        /// Body WebCreateGameFacebookInviteRequest, RequestId as in NeedsToCreateGameForInvite: the
        /// waiting request closes and the caller gets a game with its inviter, as AcceptFacebookInvite
        /// and then the client's CreateGame would; CreateGameRequest gives the rounds and the level
        /// (none: the level is still to be chosen).
        /// </summary>
        private object CreateGameFromFacebookInvite(Call call)
        {
            WebCreateGameFacebookInviteRequest request = call.Read<WebCreateGameFacebookInviteRequest>();
            FacebookInvite invite = request == null ? null : state.FacebookInvites.FirstOrDefault(i => i.RequestId == request.RequestId);
            Account inviter = invite == null ? null : state.Accounts.FirstOrDefault(a => a.PlayerId == invite.InvitingPlayerId);
            if (inviter == null || inviter == call.Player)
            {
                return Fail(404, "This invitation is no longer open.");
            }

            state.FacebookInvites.Remove(invite);
            WebCreateGameRequest create = request.CreateGameRequest;
            return Ok(ViewFor(NewGame(call.Player, new[] { inviter }, GameCreateMethod.FACEBOOK, 2, create == null ? 0 : create.MaxRounds,
                create == null ? (LevelEnum?)null : create.SelectedScene), call.Player));
        }

        /// <summary>
        /// Body WebUpdateLevelForGameRequest.
        /// </summary>
        private object UpdateLevelForGame(Call call)
        {
            WebUpdateLevelForGameRequest request = call.Read<WebUpdateLevelForGameRequest>();
            return WithGame(call, request.GameId, game =>
            {
                SetLevel(game, request.SelectedScene);
                return Ok(ViewFor(game, call.Player));
            });
        }

        private WebPlayerGameScore PendingScore(WebGameStatus game, Account player)
        {
            return game.Players.FirstOrDefault(p => p.PlayerId == player.PlayerId && p.InvitationStatus == InvitationStatusEnum.PENDING);
        }

        /// <summary>
        /// Body the game id.
        /// </summary>
        private object AcceptInvitation(Call call)
        {
            return WithGame(call, call.Read<int>(), game =>
            {
                WebPlayerGameScore score = PendingScore(game, call.Player);
                if (score == null || game.Finished)
                {
                    return Fail(409, "This invitation is no longer open.");
                }

                score.InvitationStatus = InvitationStatusEnum.ACCEPTED;
                return Ok(ViewFor(game, call.Player));
            });
        }

        /// <summary>
        /// Body the game id. The game ends with -2 as the winner; the one who declined has seen that.
        /// </summary>
        private object DeclineInvitation(Call call)
        {
            return WithGame(call, call.Read<int>(), game =>
            {
                WebPlayerGameScore score = PendingScore(game, call.Player);
                if (score == null || game.Finished)
                {
                    return Fail(409, "This invitation is no longer open.");
                }

                score.InvitationStatus = InvitationStatusEnum.DECLINED;
                game.Finished = true;
                game.WinningPlayerId = -2;
                MarkGameOverRead(game.GameId, call.Player);
                return Ok(new WebSuccessFailure(true));
            });
        }

        /// <summary>
        /// Body WebSendNudgeRequest.
        /// </summary>
        private object SendNudge(Call call)
        {
            WebSendNudgeRequest request = call.Read<WebSendNudgeRequest>();
            return WithGame(call, request.GameId, game =>
            {
                if (!CanNudge(game, call.Player))
                {
                    return Fail(409, "You can't nudge in this game now.");
                }

                state.Nudges[game.GameId + "_" + call.Player.PlayerId] = game.LastTurnTimeString;
                return Ok(new WebSuccessFailure(true));
            });
        }

        /// <summary>
        /// Body WebSendChatRequest.
        /// </summary>
        private object SendChatMessage(Call call)
        {
            WebSendChatRequest request = call.Read<WebSendChatRequest>();
            if (string.IsNullOrEmpty(request.Message))
            {
                return Fail(400, "The message is empty.");
            }

            return WithGame(call, request.GameId, game =>
            {
                game.ChatMessages.Add(new WebChat
                {
                    GameId = game.GameId,
                    PlayerId = call.Player.PlayerId,
                    DisplayName = call.Player.DisplayName,
                    Message = request.Message,
                    Timestamp = DateTimeOffset.Now
                });
                return Ok(new WebSuccessFailure(true));
            });
        }

        /// <summary>
        /// Body the game id: the others' messages are read.
        /// </summary>
        private object MarkChatMessagesAsRead(Call call)
        {
            return WithGame(call, call.Read<int>(), game =>
            {
                game.ChatMessages.Where(c => c.PlayerId != call.Player.PlayerId).ToList().ForEach(c => c.MessageRead = true);
                return Ok(new WebSuccessFailure(true));
            });
        }

        /// <summary>
        /// Body the game id.
        /// </summary>
        private object MarkGameOverAsRead(Call call)
        {
            return WithGame(call, call.Read<int>(), game =>
            {
                MarkGameOverRead(game.GameId, call.Player);
                return Ok(new WebSuccessFailure(game.Finished));
            });
        }

        private void MarkGameOverRead(int gameId, Account player)
        {
            List<int> readers;
            if (!state.GameOverRead.TryGetValue(gameId, out readers))
            {
                state.GameOverRead[gameId] = readers = new List<int>();
            }

            if (!readers.Contains(player.PlayerId))
            {
                readers.Add(player.PlayerId);
            }
        }

        /// <summary>
        /// No body. Everyone the caller has played with, the latest game first, each once with the
        /// id of that game.
        /// </summary>
        private object GetRecentOpponents(Call call)
        {
            List<RecentWebPlayer> recent = new List<RecentWebPlayer>();
            foreach (WebGameStatus game in state.Games.Where(g => g.Players.Any(p => p.PlayerId == call.Player.PlayerId)).Reverse())
            {
                foreach (WebPlayerGameScore score in game.Players.Where(p => p.PlayerId != call.Player.PlayerId && !recent.Any(r => r.PlayerId == p.PlayerId)))
                {
                    WebPlayer player = ToWebPlayer(state.Accounts.First(a => a.PlayerId == score.PlayerId));
                    recent.Add(new RecentWebPlayer
                    {
                        PlayerId = player.PlayerId,
                        DisplayName = player.DisplayName,
                        FamePercentile = player.FamePercentile,
                        SelectedJackTexture = player.SelectedJackTexture,
                        GameId = game.GameId
                    });
                }
            }

            return Ok(recent.Take(20).ToList());
        }

        /// <summary>
        /// Body WebCheckDisplayNamesRequest: Success when every name is a player's.
        /// </summary>
        private object MultipleDisplayNamesExists(Call call)
        {
            string[] names = call.Read<WebCheckDisplayNamesRequest>()?.DisplayNames ?? new string[0];
            return Ok(new WebSuccessFailure(names.Length > 0 && names.All(n => FindByName(n) != null)));
        }
    }
}

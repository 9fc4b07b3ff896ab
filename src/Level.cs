/*
 * Runs one scene of a jacks game in Unity, from the opening dialog to sending the turn result to
 * the game web service. A round starts through StartRoundWithModifiers, then StartRound, which
 * spawns the jacks and bomb, and then PrepareForThrow. ThrowPowerChosen launches the ball, and
 * each Update call to Update_BallPos watches it rise, peak, bounce and fall while CollectJack,
 * CollectBomb, BallBounced and the catch methods decide whether the throw succeeds or fails. The
 * shared fields currentGameState and GameFailedReason keep these steps in order, and only the
 * first failure of a throw is recorded. After the result text, TweenScaleSuccessFinished or
 * TweenScaleFailFinished chooses the next throw, the next round, the end of the turn or the end of
 * the game. A turn ends through EndTurnWithModifiers, SendScore and PerformTurnCallback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Storm.Jacks.Achievement;
using Storm.Jacks.Common.Entities.Achievements;
using Storm.Jacks.Common.Entities.Webservice;
using Storm.Jacks.Common.Entities.Webservice.Game;
using Storm.Jacks.Common.Entities.Webservices.Game;
using Storm.Jacks.Logging;
using Storm.Jacks.Modifiers;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// One Level exists per scene: Awake stores it in sInstance for getInstance, and OnDestroy clears
/// it. Round modifiers are called at fixed points of each throw: once per throw, at the top, on the
/// first bounce, at the catch, and when a missed catch could be saved.
/// </summary>
public class Level : MonoBehaviour
{
	/// <summary>
	/// GameFailedReason holds one of these values, and its int value is copied into
	/// Round.FailReason for the server. NONE means the current throw has not failed yet, which is
	/// the condition every TurnFailed method checks before acting.
	/// </summary>
	public enum FailReason
	{
		NONE,
		NOT_ENOUGH_JACKS_PICKED_UP,
		TOO_MANY_JACKS_PICKED_UP,
		CATCH_ATTEMPT_MISS,
		BALL_BOUNCED_TWICE,
		BOMB_COLLECTED
	}

	/// <summary>
	/// TUTORIAL begins at round 4 and drives TutorialListeners. PRACTICE never opens the turn-over
	/// dialog and restarts at round 1 after the last round. NORMAL sends its turn to the server.
	/// </summary>
	public enum GameModeType
	{
		NORMAL,
		TUTORIAL,
		PRACTICE
	}

	/// <summary>
	/// A normal throw goes from WaitingForRoundStart (prepare dialog) to WaitingForFling (power
	/// bar), then Playing until the first bounce, then BallBouncedOnce until a catch or a failure
	/// sets GameEnded. SendingScore lasts while the turn request is in flight.
	/// </summary>
	public enum GameState
	{
		WaitingForRoundStart,
		WaitingForFling,
		Playing,
		BallBouncedOnce,
		GameEnded,
		Paused,
		SendingScore,
		ScoreSent
	}

	/// <summary>
	/// Static, so it keeps the mode chosen before the scene loads; OnDestroy puts it back to
	/// NORMAL.
	/// </summary>
	public static GameModeType GameType;

	[SerializeField]
	protected bool shouldRandomizeJackSpawnLocations = true;

	[SerializeField]
	public GameObject ball;

	[SerializeField]
	protected GameObject PowerBar;

	[SerializeField]
	protected GameObject freezeSprite;

	[SerializeField]
	protected GameObject VignetteSprite;

	[SerializeField]
	protected GameObject NGUIRoot;

	[SerializeField]
	protected GameObject Tutorial;

	[SerializeField]
	protected TweenFill PowerAnimation;

	[SerializeField]
	protected Camera BallCamera;

	/// <summary>
	/// ThrowPowerChosen maps the power bar fraction linearly from MinThrowForce to this value,
	/// clamped at both ends.
	/// </summary>
	[SerializeField]
	[Tooltip("The maximum amount to force when launching something.")]
	protected float MaxThrowForce = 250f;

	[SerializeField]
	[Tooltip("The minimum amount to force when launching something.")]
	protected float MinThrowForce = 150f;

	/// <summary>
	/// Also delays the fail text after a bomb touch, so the text appears when the explosion
	/// animation is switched off.
	/// </summary>
	[SerializeField]
	[Tooltip("How long it takes the bomb to explode in seconds")]
	private float ExplosionTimeInSeconds = 1f;

	/// <summary>
	/// Passed to TimeUtils.AdjustTimeScale by SlowForCatch; SpeedUpAfterCatch and PrepareForThrow
	/// set it back to 1.
	/// </summary>
	[SerializeField]
	[Tooltip("Multiplier applied to time scale when slowing down time")]
	private float SlowMotionSpeed = 0.1f;

	[SerializeField]
	private UILabel RoundLabel;

	[SerializeField]
	private UILabel JacksCollectedActualLabel;

	[SerializeField]
	private UILabel JacksCollectedTargetLabel;

	[SerializeField]
	private UILabel ThrowTransitionTextFail;

	[SerializeField]
	private UILabel ThrowTransitionTextSuccess;

	[SerializeField]
	private UILabel ThrowTransitionPrepare;

	[SerializeField]
	private GameObject FreeCatchContainer;

	[SerializeField]
	private GameObject FreeCatchSlash;

	[SerializeField]
	private GameObject ContinuousAchievementListGameObject;

	[SerializeField]
	private GameObject BombExplosionAnimation;

	[SerializeField]
	private GameObject SpriteDimBackground;

	[SerializeField]
	private Transform BallCatchIndicator;

	[SerializeField]
	private UISprite BallCatchReticle;

	[SerializeField]
	private Transform jackSpawnLocation;

	[SerializeField]
	private Transform bombSpawnLocation;

	[SerializeField]
	private DialogPrepare PrepareDialog;

	[SerializeField]
	private DialogAttack AttackDialog;

	[SerializeField]
	private QualityAdaption QualityAdjuster;

	/// <summary>
	/// Filled through AddTutorialListener; both NotifyTutorialListener overloads do nothing outside
	/// TUTORIAL mode.
	/// </summary>
	private List<ITutorialState> TutorialListeners = new List<ITutorialState>();

	/// <summary>
	/// The round number is also the number of jacks to pick up on each throw, capped by how many
	/// remain, and it is sent to the server as the player's progress.
	/// </summary>
	protected short currentRound = 1;

	protected GameState currentGameState;

	protected Storm.Jacks.Modifiers.RoundModifiers roundModifiers;

	protected bool ballIsFalling;

	/// <summary>
	/// Set in PrepareForThrow to the smaller of currentRound and JacksLeftToCollect.
	/// </summary>
	protected short jacksTargetThisThrow;

	protected short jacksCollectedThisThrow;

	/// <summary>
	/// Counts across all throws of a round; when it reaches totalJacksToBeSpawned the round is
	/// complete.
	/// </summary>
	protected short jacksCollectedThisRound;

	/// <summary>
	/// The ball's height in the previous frame. ThrowStarted sets it to float.MinValue so the first
	/// frame of a throw can never count as falling.
	/// </summary>
	protected float lastBallY;

	/// <summary>
	/// The number of jacks spawned per round, and also the last round number: passing it ends the
	/// game.
	/// </summary>
	protected short totalJacksToBeSpawned = 10;

	/// <summary>
	/// RealTime.time when the scene started; EndTurnWithModifiers uses it to report play time.
	/// </summary>
	protected float PlayTimeStart;

	private PathologicalGames.SpawnPool levelSpawnPool;

	private Vector3 animateBallCatchOriginalScale;

	private Vector3 animateBallCatchOriginalPosition;

	private Vector3 BallCatchStartLocation;

	private Vector3 BallStartPosition;

	private Vector3 jackScale;

	private bool canPickUpJacks;

	/// <summary>
	/// Lets DisableJackColliders run only once per round; StartRound clears it.
	/// </summary>
	private bool hasDisabledJacksColliders;

	/// <summary>
	/// Set by ShowContinousAchievementDialog, and decides whether HideContinuousAchievementDialog
	/// ends the turn or shows the next round.
	/// </summary>
	private bool ContinuousAchievementTurnOver;

	private bool TutorialBallEnteredCircle;

	/// <summary>
	/// Makes the first Update start DelayedStart exactly once.
	/// </summary>
	private bool DelayedStartCodeRan;

	/// <summary>
	/// Gates the failure paths so a throw records only its first failure; PrepareForThrow and
	/// CatchSucceeded set it back to NONE.
	/// </summary>
	private FailReason GameFailedReason;

	/// <summary>
	/// Pause between the start of the slow-motion catch and the fail text when too few jacks were
	/// picked up.
	/// </summary>
	private float NotEnoughJacksFailedDelay = 0.25f;

	/// <summary>
	/// Set by GetRequestToSend to the newest cached achievement change included in the request.
	/// After a successful send, only changes up to this id are cleared, and then it is set to -1.
	/// </summary>
	private int LastAchievementChangeId;

	/// <summary>
	/// The bomb is spawned from the same "jack" pool as the jacks, and SpawnObjects replaces it
	/// every time it runs.
	/// </summary>
	private Transform bomb;

	private WebGameStatus GameStatus;

	private WebTurn Turn;

	private WebRound Round;

	/// <summary>
	/// Kept so the tutorial bomb restart in AnimateBombExplosion can respawn jacks at this round's
	/// spawn points.
	/// </summary>
	private ThrowSpawnInformation MostRecentSpawnInfo;

	private float RoundStartTime;

	/// <summary>
	/// Last frame's state, which Update_Tutorial compares with the current one to detect the start
	/// of play.
	/// </summary>
	private GameState PreviousGameState;

	/// <summary>
	/// Height of the throw's peak above BallStartPosition, passed to the achievement manager.
	/// </summary>
	private float maxHeight;

	private static Level sInstance = null;

	public bool CanPickUpJacks
	{
		get
		{
			return canPickUpJacks;
		}
		set
		{
			canPickUpJacks = value;
		}
	}

	public PathologicalGames.SpawnPool LevelSpawnPool
	{
		get
		{
			return levelSpawnPool;
		}
	}

	public GameState LevelState
	{
		get
		{
			return currentGameState;
		}
	}

	/// <summary>
	/// Example: in round 3 with 9 of 10 jacks collected, this gives 1.
	/// </summary>
	protected short JacksLeftToCollect
	{
		get
		{
			return (short)(totalJacksToBeSpawned - jacksCollectedThisRound);
		}
	}

	/// <summary>
	/// A winningPlayerId equal to the local player's id counts as a win, any other positive id as a
	/// loss, and anything else, such as the -1 passed for a tie, as a tie. The game status is
	/// marked finished before the achievement manager sees it.
	/// </summary>
	private void CompleteGame(int winningPlayerId)
	{
		GameStatus.Finished = true;
		GameStatus.WinningPlayerId = winningPlayerId;
		GameStatus.GameOverStatusRead = true;
		if (winningPlayerId == Player.CurrentPlayer.CurrentPlayer.PlayerId)
		{
			AchievementManagerClient.Instance().WinGame(GameStatus);
		}
		else if (winningPlayerId > 0)
		{
			AchievementManagerClient.Instance().LoseGame(GameStatus);
		}
		else
		{
			AchievementManagerClient.Instance().TieGame(GameStatus);
		}
	}

	/// <summary>
	/// Runs after the success text and decides what comes next. If every jack of the round is
	/// collected, the round is closed and counted, and currentRound moves on. Otherwise the next
	/// throw of the same round is prepared. Example: finishing round 10 makes currentRound 11,
	/// which is above 10, so the game ends. It is a tie if the opponent's progress is also past 10,
	/// a win on the first turn (with no result recorded) if the opponent has no turns yet, and
	/// otherwise a win.
	/// </summary>
	public void TweenScaleSuccessFinished()
	{
		ThrowTransitionTextSuccess.gameObject.SetActive(false);
		if (jacksCollectedThisRound == totalJacksToBeSpawned)
		{
			// The bomb gets its colliders and physics back before the jacks are reset for the next
			// round.
			bomb.GetComponent<MeshCollider>().enabled = true;
			bomb.GetComponent<SphereCollider>().enabled = true;
			bomb.rigidbody.isKinematic = false;
			ResetJacks(levelSpawnPool);
			if (GameType == GameModeType.TUTORIAL)
			{
				ShowAttackDialog();
				return;
			}
			Round.Finished = true;
			Analytics.RoundFinished(UnityEngine.Time.realtimeSinceStartup - RoundStartTime, Round.ModifiersInvolved, Round.JacksCollected, Turn.Rounds.Count, FailReason.NONE, currentRound);
			AchievementManagerClient.Instance().FinishRound(GameStatus, currentRound);
			currentRound++;
			// Updates the local player's progress in the cached game status, so later checks and
			// dialogs see the new round.
			for (int i = 0; i < GameStatus.Players.Count; i++)
			{
				if (GameStatus.Players[i].PlayerId == Player.CurrentPlayer.CurrentPlayer.PlayerId)
				{
					GameStatus.Players[i].PlayerProgress = currentRound;
				}
			}
			string text = null;
			if (currentRound > totalJacksToBeSpawned)
			{
				if (GameType == GameModeType.PRACTICE)
				{
					// Practice has no opponent or server, so winning only restarts the count at
					// round 1.
					currentRound = 1;
					HideContinuousAchievementDialog("You won the game! Let's start over");
					return;
				}
				WebPlayerGameScore opponentScore = GameStatus.GetOpponentScore();
				// The opponent has already gone past the final round, so both players finished it.
				if (opponentScore != null && opponentScore.PlayerProgress > totalJacksToBeSpawned)
				{
					CompleteGame(-1);
					ShowContinousAchievementDialog(ConstantText.GAME_TIE_TEXT, true);
				}
				else if (opponentScore == null || GameStatus.TurnCountForPlayer(opponentScore.PlayerId) == 0)
				{
					ShowContinousAchievementDialog(ConstantText.GAME_WON_ON_FIRST_TURN_TEXT, true);
				}
				else
				{
					AudioUtils.PlaySFXSound(AudioUtils.SoundType.WIN);
					CompleteGame(Player.CurrentPlayer.CurrentPlayer.PlayerId);
					ShowContinousAchievementDialog(ConstantText.GAME_WON_TEXT, true);
				}
			}
			else if (currentRound == totalJacksToBeSpawned)
			{
				AudioUtils.PlaySFXSound(AudioUtils.SoundType.ROUND_COMPLETED);
				text = string.Format(ConstantText.PREPARE_ROUND_TEXT_FINAL, currentRound);
				if (GameType == GameModeType.PRACTICE)
				{
					HideContinuousAchievementDialog(text);
				}
				else
				{
					ShowContinousAchievementDialog(text, false);
				}
			}
			else
			{
				AudioUtils.PlaySFXSound(AudioUtils.SoundType.ROUND_COMPLETED);
				text = string.Format(ConstantText.PREPARE_ROUND_TEXT_NORMAL, currentRound);
				if (GameType == GameModeType.PRACTICE)
				{
					HideContinuousAchievementDialog(text);
				}
				else
				{
					ShowContinousAchievementDialog(text, false);
				}
			}
		}
		else if (GameType == GameModeType.TUTORIAL)
		{
			// In tutorial step A4 a completed throw opens the round dialog instead of going
			// straight to the next throw.
			if (TutorialScript.Instance.CurrentTutorialState == TutorialScript.TutorialState.A4)
			{
				ShowRoundDialog(currentRound);
			}
			else
			{
				PrepareForThrow();
			}
		}
		else
		{
			PrepareForThrow();
		}
	}

	/// <summary>
	/// Waits three end-of-frame points before despawning every pooled object, jacks and bomb alike.
	/// </summary>
	private IEnumerator DisableJacksAfterADelay()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		LevelSpawnPool.DespawnAll();
	}

	/// <summary>
	/// Runs after the fail text. It closes the round for analytics, restores the bomb and jacks,
	/// and then ends the game as a loss if the opponent is already past the final round. Otherwise
	/// it picks the text for GameFailedReason and routes by mode: the tutorial reports the failure
	/// and restarts at round 4, practice clears the table and reopens the round dialog, and a
	/// normal game shows the turn-over dialog.
	/// </summary>
	public void TweenScaleFailFinished()
	{
		BallCatchIndicator.gameObject.SetActive(false);
		BallCatchReticle.gameObject.SetActive(false);
		Analytics.RoundFinished(UnityEngine.Time.realtimeSinceStartup - RoundStartTime, Round.ModifiersInvolved, Round.JacksCollected, Turn.Rounds.Count - 1, GameFailedReason, currentRound);
		bomb.GetComponent<MeshCollider>().enabled = true;
		bomb.GetComponent<SphereCollider>().enabled = true;
		bomb.rigidbody.isKinematic = false;
		ResetJacks(LevelSpawnPool);
		WebPlayerGameScore opponentScore = GameStatus.GetOpponentScore();
		if (opponentScore != null && opponentScore.PlayerProgress > totalJacksToBeSpawned)
		{
			CompleteGame(opponentScore.PlayerId);
			ShowContinousAchievementDialog(ConstantText.GAME_LOST_TEXT, true);
			return;
		}
		// Stays empty if GameFailedReason is NONE, because no switch case matches it.
		string text = string.Empty;
		switch (GameFailedReason)
		{
		case FailReason.BALL_BOUNCED_TWICE:
			text = ConstantText.GAME_FAIL_TEXT_BALL_BOUNCED_TWICE;
			break;
		case FailReason.CATCH_ATTEMPT_MISS:
			text = ConstantText.GAME_FAIL_TEXT_CATCH_ATTEMPT_MISS;
			break;
		case FailReason.NOT_ENOUGH_JACKS_PICKED_UP:
			text = ConstantText.GAME_FAIL_TEXT_NOT_ENOUGH_JACKS;
			break;
		case FailReason.TOO_MANY_JACKS_PICKED_UP:
			text = ConstantText.GAME_FAIL_TEXT_TOO_MANY_JACKS;
			break;
		case FailReason.BOMB_COLLECTED:
			text = "Ouch! You touched the bomb";
			break;
		}
		ThrowTransitionTextFail.gameObject.SetActive(false);
		if (GameType == GameModeType.TUTORIAL)
		{
			NotifyTutorialListener(GameFailedReason, text);
			LevelSpawnPool.DespawnAll();
			StartRound(4);
		}
		else if (GameType == GameModeType.PRACTICE)
		{
			StartCoroutine(DisableJacksAfterADelay());
			HideContinuousAchievementDialog(text);
		}
		else
		{
			ShowContinousAchievementDialog(text, true);
		}
	}

	/// <summary>
	/// For failures that happen while the ball is still in the air. The throw ends at once, but for
	/// a bomb the fail text waits ExplosionTimeInSeconds so it follows the explosion.
	/// </summary>
	private void TurnFailedBeforeCatch(FailReason reason)
	{
		if (GameFailedReason == FailReason.NONE)
		{
			GameFailedReason = reason;
			Round.FailReason = (int)reason;
			currentGameState = GameState.GameEnded;
			ThrowEnded();
			CanPickUpJacks = false;
			if (reason == FailReason.BOMB_COLLECTED)
			{
				StartCoroutine(ShowFailAnimationAfterTime(ExplosionTimeInSeconds));
			}
			else
			{
				StartCoroutine(ShowFailAnimationAfterTime(0f));
			}
		}
	}

	/// <summary>
	/// Used when the ball starts its second fall without enough jacks collected. The game first
	/// slows for the catch and hides the catch markers, and the throw ends only after
	/// NotEnoughJacksFailedDelay in ShowFailAfterDelay. Until then the state stays BallBouncedOnce,
	/// but GameFailedReason is already set, so later bounce or catch calls return early.
	/// </summary>
	private void TurnFailedAtBeginningOfCatch(FailReason reason)
	{
		if (GameFailedReason == FailReason.NONE)
		{
			GameFailedReason = reason;
			Round.FailReason = (int)reason;
			CanPickUpJacks = false;
			SlowForCatch();
			BallCatchIndicator.gameObject.SetActive(false);
			BallCatchReticle.gameObject.SetActive(false);
			StartCoroutine(ShowFailAfterDelay());
		}
	}

	private IEnumerator ShowFailAfterDelay()
	{
		yield return new WaitForSeconds(NotEnoughJacksFailedDelay);
		currentGameState = GameState.GameEnded;
		ThrowEnded();
		StartCoroutine(ShowFailAnimationAfterTime(0f));
		SpeedUpAfterCatch();
	}

	/// <summary>
	/// For failures at the catch itself: normal speed returns at once and the reticle turns red. A
	/// plain miss also plays its sound and shows the text 0.1 seconds later.
	/// </summary>
	private void TurnFailedOnCatch(FailReason reason)
	{
		if (GameFailedReason == FailReason.NONE)
		{
			GameFailedReason = reason;
			Round.FailReason = (int)reason;
			currentGameState = GameState.GameEnded;
			ThrowEnded();
			CanPickUpJacks = false;
			SpeedUpAfterCatch();
			BallCatchReticle.color = Color.red;
			if (reason == FailReason.CATCH_ATTEMPT_MISS)
			{
				AudioUtils.PlaySFXSound(AudioUtils.SoundType.BALL_CATCH_MISS);
				StartCoroutine(ShowFailAnimationAfterTime(0.1f));
			}
			else
			{
				StartCoroutine(ShowFailAnimationAfterTime(0f));
			}
		}
	}

	/// <summary>
	/// The delay is passed in by the caller: 0 for most failures, 0.1 for a missed catch and
	/// ExplosionTimeInSeconds for a bomb.
	/// </summary>
	private IEnumerator ShowFailAnimationAfterTime(float time)
	{
		yield return new WaitForSeconds(time);
		AudioUtils.PlaySFXSound(AudioUtils.SoundType.ROUND_FAILED);
		DimBackground();
		ThrowTransitionTextFail.text = ConstantText.CATCH_FAILURE_MESSAGE;
		ThrowTransitionTextFail.gameObject.SetActive(true);
	}

	/// <summary>
	/// Clears GameFailedReason without checking it first, so a catch counts as a success at this
	/// point. A catch saved by a modifier first plays the free-catch animation, so its text is held
	/// back 1.4 seconds.
	/// </summary>
	private void CatchSucceeded(bool savedByModifier)
	{
		GameFailedReason = FailReason.NONE;
		Round.FailReason = 0;
		currentGameState = GameState.GameEnded;
		CanPickUpJacks = false;
		ThrowEnded();
		SpeedUpAfterCatch();
		if (savedByModifier)
		{
			FreeCatchContainer.GetComponent<TweenPosition>().from = FreeCatchContainer.transform.localPosition;
			FreeCatchContainer.GetComponent<TweenPosition>().PlayForward();
			FreeCatchContainer.GetComponent<TweenWidth>().PlayForward();
			ThrowTransitionTextSuccess.text = ConstantText.FREE_CATCH_SUCCESS_MESSAGE;
			StartCoroutine(ShowSuccessAnimationAfterTime(1.4f));
		}
		else
		{
			ThrowTransitionTextSuccess.text = ConstantText.CATCH_SUCCESS_MESSAGE;
			StartCoroutine(ShowSuccessAnimationAfterTime(0f));
		}
		AudioUtils.PlaySFXSound(AudioUtils.SoundType.BALL_CATCH);
	}

	private IEnumerator ShowSuccessAnimationAfterTime(float time)
	{
		yield return new WaitForSeconds(time);
		DimBackground();
		ThrowTransitionTextSuccess.gameObject.SetActive(true);
	}

	private void DimBackground()
	{
		SpriteDimBackground.SetActive(true);
	}

	/// <summary>
	/// Hides the dim sprite through its AutoTweenScript animation, not by switching it off
	/// directly.
	/// </summary>
	private void UnDimBackground()
	{
		SpriteDimBackground.GetComponent<AutoTweenScript>().DisableObjectWithAnimation();
	}

	/// <summary>
	/// Reads the selected game from MenuGameList.sSelectedGame. A new WebTurn is added to its turn
	/// list, and GetRequestToSend later sends this same turn. With a game status, the round
	/// continues from the player's saved progress. Without one, the tutorial starts at round 4 and
	/// anything else at 1. A sleep timeout of -1 is Unity's SleepTimeout.NeverSleep, which keeps
	/// the screen on.
	/// </summary>
	protected virtual void Start()
	{
		AchievementManagerClient.Instance().ResetRecentlyCompletedRepeatables();
		Screen.sleepTimeout = -1;
		PlayTimeStart = RealTime.time;
		GameStatus = MenuGameList.sSelectedGame;
		if (GameStatus != null && GameStatus.NegativeModifiers > 0)
		{
			AchievementManagerClient.Instance().AttackReceived();
		}
		Turn = new WebTurn();
		if (GameStatus != null)
		{
			GameStatus.Turns.Add(Turn);
		}
		Analytics.RegisterSceneLoad();
		if (GameType == GameModeType.TUTORIAL)
		{
			Tutorial.SetActive(true);
		}
		// The jack's prefab scale is stored so ResetJacks and SpawnObjects can undo size changes
		// made by modifiers.
		levelSpawnPool = PoolManager.Pools["jack"];
		jackScale = levelSpawnPool.prefabs["jack"].localScale;
		if (GameStatus != null)
		{
			currentRound = (short)GameStatus.GetMyScore().PlayerProgress;
		}
		else if (GameType == GameModeType.TUTORIAL)
		{
			currentRound = 4;
		}
		else
		{
			currentRound = 1;
		}
		JacksCollectedTargetLabel.text = "/" + currentRound;
		JacksCollectedActualLabel.text = "0";
		// Start positions stored here are restored by PrepareForThrow before every throw.
		BallCatchStartLocation = BallCatchIndicator.position;
		BallStartPosition = ball.transform.position;
		LoggingUtils.Log("Level on start");
	}

	/// <summary>
	/// Modifiers get the catch event before time slows down, so they act on the catch markers and
	/// ball camera first.
	/// </summary>
	private void SlowForCatch()
	{
		LoggingUtils.Log("SlOWING FOR CATCH !!!");
		foreach (Storm.Jacks.Modifiers.Modifier modifier in roundModifiers)
		{
			modifier.PerformCatchEvent(this, ball, BallCatchIndicator.gameObject, BallCamera);
		}
		TimeUtils.AdjustTimeScale(SlowMotionSpeed, true);
		AudioUtils.PlaySFXSound(AudioUtils.SoundType.SLOW_MOTION);
		VignetteSprite.SetActive(true);
		VignetteSprite.GetComponent<TweenAlpha>().PlayForward();
		VignetteSprite.GetComponent<TweenAlpha>().ResetToBeginning();
	}

	private void SpeedUpAfterCatch()
	{
		TimeUtils.AdjustTimeScale(1f, true);
		VignetteSprite.GetComponent<TweenAlpha>().PlayReverse();
	}

	/// <summary>
	/// Hides the freeze sprite only when its alpha tween ends in reverse, that is after it has
	/// faded out; the end of the forward fade-in leaves it visible.
	/// </summary>
	public void FreezeAnimationDone()
	{
		if (freezeSprite.GetComponent<TweenAlpha>().direction == AnimationOrTween.Direction.Reverse)
		{
			freezeSprite.SetActive(false);
		}
	}

	/// <summary>
	/// Same rule as FreezeAnimationDone, for the slow-motion vignette.
	/// </summary>
	public void VignetteAnimationDone()
	{
		if (VignetteSprite.GetComponent<TweenAlpha>().direction == AnimationOrTween.Direction.Reverse)
		{
			VignetteSprite.SetActive(false);
		}
	}

	/// <summary>
	/// Counts one picked-up jack for the throw, the round and the round record. Going above
	/// currentRound fails the throw at once and turns the counter red. Reaching exactly
	/// jacksTargetThisThrow turns it green. In the tutorial, reaching the target also stops further
	/// pickups and makes the bomb physical again.
	/// </summary>
	public virtual void CollectJack()
	{
		AudioUtils.PlaySFXSound(AudioUtils.SoundType.JACK_COLLECT);
		AchievementManagerClient.Instance().CollectJacks(1);
		Round.JacksCollected++;
		jacksCollectedThisThrow++;
		jacksCollectedThisRound++;
		JacksCollectedActualLabel.text = jacksCollectedThisThrow.ToString();
		if (jacksCollectedThisThrow > currentRound)
		{
			JacksCollectedActualLabel.gradientTop = new Color(1f, 0f, 0f, 1f);
			JacksCollectedActualLabel.gradientBottom = new Color(0.45f, 0f, 0f, 1f);
			JacksCollectedTargetLabel.gradientTop = new Color(1f, 0f, 0f, 1f);
			JacksCollectedTargetLabel.gradientBottom = new Color(0.45f, 0f, 0f, 1f);
			TurnFailedBeforeCatch(FailReason.TOO_MANY_JACKS_PICKED_UP);
		}
		else if (jacksCollectedThisThrow == jacksTargetThisThrow)
		{
			JacksCollectedActualLabel.gradientTop = new Color(0f, 1f, 0f, 1f);
			JacksCollectedActualLabel.gradientBottom = new Color(0f, 0.39f, 0f, 1f);
			JacksCollectedTargetLabel.gradientTop = new Color(0f, 1f, 0f, 1f);
			JacksCollectedTargetLabel.gradientBottom = new Color(0f, 0.39f, 0f, 1f);
		}
		if (GameType == GameModeType.TUTORIAL)
		{
			NotifyTutorialListener(TutorialEventEnum.JACK_COLLECTED);
			if (jacksCollectedThisThrow == jacksTargetThisThrow)
			{
				bomb.GetComponent<MeshCollider>().enabled = true;
				bomb.GetComponent<SphereCollider>().enabled = true;
				bomb.rigidbody.isKinematic = false;
				CanPickUpJacks = false;
			}
		}
	}

	/// <summary>
	/// Pickups stop even if the throw has already failed; after that the method only goes on for a
	/// first failure. The jacks get their physics back and the explosion starts. In tutorial step
	/// B5 the ball is frozen and the method returns without failing, because AnimateBombExplosion
	/// restarts that step. In step C1 the round is set back to 8 collected and the table is cleared
	/// before the usual bomb failure.
	/// </summary>
	public virtual void CollectBomb()
	{
		CanPickUpJacks = false;
		if (GameFailedReason != FailReason.NONE)
		{
			return;
		}
		LoggingUtils.Log("Enabling all jacks with count: " + levelSpawnPool.Count);
		EnableJackColliders(levelSpawnPool);
		AudioUtils.PlaySFXSound(AudioUtils.SoundType.MODIFIER_BOMB);
		StartCoroutine(AnimateBombExplosion());
		if (GameType == GameModeType.TUTORIAL && TutorialScript.Instance.CurrentTutorialState == TutorialScript.TutorialState.B5)
		{
			ball.rigidbody.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;
		}
		SpeedUpAfterCatch();
		if (GameType == GameModeType.TUTORIAL)
		{
			if (TutorialScript.Instance.CurrentTutorialState == TutorialScript.TutorialState.B5)
			{
				return;
			}
			if (TutorialScript.Instance.CurrentTutorialState == TutorialScript.TutorialState.C1)
			{
				jacksCollectedThisRound = 8;
				jacksCollectedThisThrow = 0;
				LevelSpawnPool.DespawnAll();
			}
		}
		TurnFailedBeforeCatch(FailReason.BOMB_COLLECTED);
	}

	/// <summary>
	/// Outside tutorial step B5 it only shows the explosion for ExplosionTimeInSeconds. In B5 it
	/// reports the failure and sets the round back to 4 collected, with a target of 4. It then
	/// clears the table and spawns 6 new jacks, so 4 + 6 make up the round's 10. bomb is set to
	/// null first, so SpawnObjects does not despawn it a second time.
	/// </summary>
	private IEnumerator AnimateBombExplosion()
	{
		LoggingUtils.Log("Animate bomb");
		BombExplosionAnimation.SetActive(true);
		Handheld.Vibrate();
		yield return new WaitForSeconds(ExplosionTimeInSeconds);
		BombExplosionAnimation.SetActive(false);
		if (GameType != GameModeType.TUTORIAL || TutorialScript.Instance.CurrentTutorialState != TutorialScript.TutorialState.B5)
		{
			yield break;
		}
		NotifyTutorialListener(FailReason.BOMB_COLLECTED, "Ouch! You touched the bomb");
		jacksCollectedThisRound = 4;
		jacksCollectedThisThrow = 0;
		JacksCollectedTargetLabel.text = "/4";
		JacksCollectedActualLabel.text = "0";
		yield return new WaitForSeconds(0.5f);
		LevelSpawnPool.DespawnAll();
		bomb = null;
		SpawnObjects(MostRecentSpawnInfo, 6);
	}

	/// <summary>
	/// A bounce counts only while ballIsFalling, which Update_BallPos sets. The first bounce in
	/// Playing moves to BallBouncedOnce and clears the flag, so the second bounce counts only after
	/// the ball has peaked and is falling again. On that second bounce, a modifier may turn the
	/// miss into a saved catch; otherwise the throw fails.
	/// </summary>
	public virtual void BallBounced()
	{
		if (!ballIsFalling)
		{
			return;
		}
		if (currentGameState == GameState.Playing)
		{
			foreach (Storm.Jacks.Modifiers.Modifier modifier in roundModifiers)
			{
				modifier.PerformBallBounceEvent(this, ball);
			}
			AudioUtils.PlaySFXSound(AudioUtils.SoundType.BALL_BOUNCE);
			currentGameState = GameState.BallBouncedOnce;
			ballIsFalling = false;
			return;
		}
		if (currentGameState == GameState.BallBouncedOnce)
		{
			NotifyTutorialListener(TutorialEventEnum.BALL_BELOW_CIRCLE);
			if (GameFailedReason != FailReason.NONE)
			{
				return;
			}
			foreach (Storm.Jacks.Modifiers.Modifier modifier in roundModifiers)
			{
				if (modifier.ShouldSaveMissedCatch(this))
				{
					CollectBall(true);
					return;
				}
			}
			TurnFailedOnCatch(FailReason.BALL_BOUNCED_TWICE);
		}
	}

	/// <summary>
	/// A failed catch attempt: any modifier whose ShouldSaveMissedCatch returns true turns it into
	/// a saved catch, and otherwise the throw fails as a miss.
	/// </summary>
	public void CollectBallFail()
	{
		if (GameFailedReason != FailReason.NONE)
		{
			return;
		}
		foreach (Storm.Jacks.Modifiers.Modifier modifier in roundModifiers)
		{
			if (modifier.ShouldSaveMissedCatch(this))
			{
				CollectBall(true);
				return;
			}
		}
		TurnFailedOnCatch(FailReason.CATCH_ATTEMPT_MISS);
	}

	/// <summary>
	/// Only a real catch counts toward achievements. The catch itself works only in
	/// BallBouncedOnce. Update_BallPos also calls this when the ball drops below y = -10, and in
	/// that state it counts as a catch.
	/// </summary>
	public void CollectBall(bool savedByModifier = false)
	{
		if (!savedByModifier)
		{
			AchievementManagerClient.Instance().BallCaught();
		}
		if (currentGameState == GameState.BallBouncedOnce)
		{
			NotifyTutorialListener(TutorialEventEnum.BALL_CAUGHT);
			SpeedUpAfterCatch();
			BallCatchIndicator.gameObject.SetActive(false);
			BallCatchReticle.gameObject.SetActive(false);
			ball.SetActive(false);
			CatchSucceeded(savedByModifier);
		}
	}

	/// <summary>
	/// Puts the ball, power bar and counters back for the next throw of the current round, and sets
	/// the target. Example: in round 4 with 8 jacks already collected, 2 are left, so the target is
	/// 2. The power tween is turned forward again if it was last played in reverse.
	/// </summary>
	protected virtual void PrepareForThrow()
	{
		TimeUtils.AdjustTimeScale(1f, true);
		GameFailedReason = FailReason.NONE;
		BallCatchIndicator.position = BallCatchStartLocation;
		jacksCollectedThisThrow = 0;
		CanPickUpJacks = false;
		ball.rigidbody.velocity = Vector3.zero;
		ball.rigidbody.angularVelocity = Vector3.zero;
		ball.rigidbody.Sleep();
		ball.transform.position = BallStartPosition;
		currentGameState = GameState.WaitingForFling;
		if (PowerAnimation.direction == AnimationOrTween.Direction.Reverse)
		{
			PowerAnimation.PlayForward();
		}
		PowerAnimation.ResetToBeginning();
		PowerBar.transform.localScale = new Vector3(0f, 0f, 1f);
		PowerBar.SetActive(true);
		ball.SetActive(true);
		JacksCollectedActualLabel.gradientTop = new Color(1f, 1f, 1f, 1f);
		JacksCollectedActualLabel.gradientBottom = new Color(0.69f, 0.69f, 0.69f, 1f);
		JacksCollectedTargetLabel.gradientTop = new Color(1f, 1f, 1f, 1f);
		JacksCollectedTargetLabel.gradientBottom = new Color(0.69f, 0.69f, 0.69f, 1f);
		JacksCollectedActualLabel.text = "0";
		if (JacksLeftToCollect < currentRound)
		{
			jacksTargetThisThrow = JacksLeftToCollect;
		}
		else
		{
			jacksTargetThisThrow = currentRound;
		}
		ThrowTransitionPrepare.text = "Pick up " + jacksTargetThisThrow;
		JacksCollectedTargetLabel.text = "/" + jacksTargetThisThrow;
		ThrowTransitionPrepare.gameObject.SetActive(true);
		if (GameType == GameModeType.TUTORIAL)
		{
			StartCoroutine(TutorialPickUpJacksTextReady(ThrowTransitionPrepare.GetComponent<TweenPosition>().duration));
		}
		UnDimBackground();
		RoundLabel.text = "Round " + currentRound;
		QualityAdjuster.SetQualityToCurrentValue();
	}

	public void ThrowTransiationPrepareFinished()
	{
		ThrowTransitionPrepare.gameObject.SetActive(false);
	}

	/// <summary>
	/// Runs once per round. Makes every spawned "Jacks"-tagged object kinematic and switches off
	/// its mesh collider, and does the same for the bomb if it is spawned. It goes through the
	/// whole pool, which it receives as a list of transforms.
	/// </summary>
	protected virtual void DisableJackColliders(IList<Transform> jacks)
	{
		if (hasDisabledJacksColliders)
		{
			return;
		}
		hasDisabledJacksColliders = true;
		for (int i = 0; i < jacks.Count; i++)
		{
			if (jacks[i].tag == "Jacks" && levelSpawnPool.IsSpawned(jacks[i]))
			{
				jacks[i].rigidbody.isKinematic = true;
				jacks[i].GetComponent<MeshCollider>().enabled = false;
			}
		}
		if (levelSpawnPool.IsSpawned(bomb))
		{
			bomb.rigidbody.isKinematic = true;
			bomb.GetComponent<MeshCollider>().enabled = false;
		}
	}

	/// <summary>
	/// Gives physics and mesh colliders back only to spawned "Jacks"-tagged objects; the bomb is
	/// not touched.
	/// </summary>
	protected virtual void EnableJackColliders(IList<Transform> jacks)
	{
		LoggingUtils.Log("Jack Count: " + levelSpawnPool.Count);
		for (int i = 0; i < jacks.Count; i++)
		{
			if (jacks[i].tag == "Jacks" && levelSpawnPool.IsSpawned(jacks[i]))
			{
				LoggingUtils.Log("Enabling jack: " + jacks[i].gameObject.name);
				jacks[i].GetComponent<MeshCollider>().enabled = true;
				jacks[i].rigidbody.isKinematic = false;
			}
		}
	}

	/// <summary>
	/// Unlike EnableJackColliders, this also touches pooled jacks that are not spawned and restores
	/// their prefab scale. bomb must be set, since its colliders are switched on but it is left
	/// kinematic.
	/// </summary>
	protected virtual void ResetJacks(IList<Transform> jacks)
	{
		for (int i = 0; i < jacks.Count; i++)
		{
			if (jacks[i].tag == "Jacks")
			{
				LoggingUtils.Log("Enabling jack: " + jacks[i].gameObject.name);
				jacks[i].GetComponent<MeshCollider>().enabled = true;
				jacks[i].rigidbody.isKinematic = false;
				jacks[i].localScale = jackScale;
			}
		}
		bomb.rigidbody.isKinematic = true;
		bomb.GetComponent<MeshCollider>().enabled = true;
		bomb.GetComponent<SphereCollider>().enabled = true;
	}

	/// <summary>
	/// Example: a power bar at 0.5 gives 0.5 × (250 − 150) + 150 = 200 with the default forces. The
	/// clamp keeps fractions outside 0 to 1 within 150 to 250.
	/// </summary>
	public virtual void ThrowPowerChosen()
	{
		NotifyTutorialListener(TutorialEventEnum.THROW_POWER_SELECTED);
		ThrowTransitionPrepare.gameObject.SetActive(false);
		float percentOfMax = PowerAnimation.PercentOfMax;
		float throwForce = Mathf.Clamp(percentOfMax * (MaxThrowForce - MinThrowForce) + MinThrowForce, MinThrowForce, MaxThrowForce);
		ball.rigidbody.AddForce(Vector3.up * throwForce);
		PowerBar.SetActive(false);
		ThrowStarted();
		QualityAdjuster.RunStep();
	}

	/// <summary>
	/// Opens the pickup window and resets fall detection for the new throw. The bomb loses its
	/// colliders unless some modifier spawns extra objects, in which case only its sphere collider
	/// is switched on. The per-throw modifier events run last, after the jacks and bomb are set up.
	/// </summary>
	protected virtual void ThrowStarted()
	{
		CanPickUpJacks = true;
		currentGameState = GameState.Playing;
		lastBallY = float.MinValue;
		ballIsFalling = false;
		LoggingUtils.Log("Disabling all jacks with count: " + levelSpawnPool.Count);
		DisableJackColliders(levelSpawnPool);
		bool bombHidden = true;
		foreach (Storm.Jacks.Modifiers.Modifier modifier in roundModifiers)
		{
			LoggingUtils.Log("In start: " + modifier.ModType);
			if (modifier.ShouldSpawnAdditionalObjectsAtStart())
			{
				bombHidden = false;
			}
		}
		if (bombHidden)
		{
			bomb.GetComponent<MeshCollider>().enabled = false;
			bomb.GetComponent<SphereCollider>().enabled = false;
			LoggingUtils.Log("Disabling bomb colliders");
		}
		else
		{
			bomb.GetComponent<SphereCollider>().enabled = true;
		}
		foreach (Storm.Jacks.Modifiers.Modifier modifier in roundModifiers)
		{
			modifier.PerformOneTimePerThrowEvent(this);
		}
	}

	/// <summary>
	/// Empty virtual hook, called every time a throw ends, on success or failure.
	/// </summary>
	protected virtual void ThrowEnded()
	{
	}

	/// <summary>
	/// Waits 0.8 seconds after spawning, then lets every modifier that spawns objects change each
	/// "Jacks"-tagged pool entry.
	/// </summary>
	private IEnumerator AdjustJackSizes()
	{
		yield return new WaitForSeconds(0.8f);
		LoggingUtils.Log("Adjusting size of " + levelSpawnPool.Count + " jacks");
		int i = 0;
		while (i < levelSpawnPool.Count)
		{
			Transform jack = levelSpawnPool[i];
			if (jack.tag == "Jacks")
			{
				foreach (Storm.Jacks.Modifiers.Modifier mod in roundModifiers)
				{
					if (mod.ShouldModifierSpawnObjects())
					{
						LoggingUtils.Log("Modying jack");
						mod.ModifyJack(this, jack);
					}
				}
			}
			i++;
		}
	}

	/// <summary>
	/// Jack i uses spawn slot i while all three lists have an entry for it, and falls back to slot
	/// 0 otherwise, so each list needs at least one entry. The bomb always uses
	/// MostRecentSpawnInfo, not the spawnInfo parameter, and replaces any earlier bomb. It stays
	/// invisible and loses its BombScript unless some modifier spawns extra objects; in that case
	/// it is shown, and the script is added if missing.
	/// </summary>
	private void SpawnObjects(ThrowSpawnInformation spawnInfo, int jackCount)
	{
		List<Vector3> jackSpawnPositions = spawnInfo.JackSpawnPositions;
		List<Quaternion> jackSpawnRotations = spawnInfo.JackSpawnRotations;
		List<Vector3> jackSpawnForces = spawnInfo.JackSpawnForces;
		LoggingUtils.Log("Size of positions: " + jackSpawnPositions.Count);
		for (int i = 0; i < jackCount; i++)
		{
			Vector3 position;
			Quaternion rotation;
			Vector3 force;
			if (i < jackSpawnPositions.Count && i < jackSpawnRotations.Count && i < jackSpawnForces.Count)
			{
				position = jackSpawnPositions[i];
				rotation = jackSpawnRotations[i];
				force = jackSpawnForces[i];
			}
			else
			{
				position = jackSpawnPositions[0];
				rotation = jackSpawnRotations[0];
				force = jackSpawnForces[0];
			}
			Transform jack = LevelSpawnPool.Spawn("jack", position, rotation);
			jack.rigidbody.isKinematic = false;
			jack.GetComponent<MeshCollider>().enabled = true;
			jack.rigidbody.velocity = Vector3.zero;
			jack.rigidbody.AddForce(force);
			jack.localScale = jackScale;
		}
		PathologicalGames.SpawnPool spawnPool = PoolManager.Pools["jack"];
		Vector3 bombSpawnPosition = MostRecentSpawnInfo.BombSpawnPosition;
		Quaternion bombSpawnRotation = MostRecentSpawnInfo.BombSpawnRotation;
		Vector3 bombSpawnForce = MostRecentSpawnInfo.BombSpawnForce;
		LoggingUtils.Log("Spawning bomb");
		if (bomb != null)
		{
			spawnPool.Despawn(bomb);
		}
		bomb = spawnPool.Spawn("bomb", bombSpawnPosition, bombSpawnRotation);
		bomb.GetComponent<MeshCollider>().enabled = true;
		bomb.GetComponent<SphereCollider>().enabled = true;
		bomb.rigidbody.isKinematic = false;
		bomb.rigidbody.AddForce(bombSpawnForce);
		BombScript bombScript = bomb.GetComponent<BombScript>();
		bomb.renderer.enabled = false;
		bool bombShown = false;
		foreach (Storm.Jacks.Modifiers.Modifier modifier in roundModifiers)
		{
			LoggingUtils.Log("In start: " + modifier.ModType);
			if (modifier.ShouldSpawnAdditionalObjectsAtStart())
			{
				if (bombScript == null)
				{
					bomb.gameObject.AddComponent(typeof(BombScript));
				}
				bomb.renderer.enabled = true;
				bombShown = true;
				break;
			}
		}
		if (!bombShown && bombScript != null)
		{
			UnityEngine.Object.Destroy(bombScript);
		}
	}

	/// <summary>
	/// Picks new random spawn points. In the tutorial it sets the jack count and the jacks already
	/// counted for the step: B3 gives 0 and 4, C1 gives 2 and 8, and B5 gives 6 and 4. Outside the
	/// tutorial the round count goes back to 0 after spawning and before PrepareForThrow, which
	/// reads it through JacksLeftToCollect.
	/// </summary>
	protected virtual void StartRound(short roundId)
	{
		LoggingUtils.Log("Starting round with quality: " + QualitySettings.GetQualityLevel());
		RoundStartTime = UnityEngine.Time.realtimeSinceStartup;
		MostRecentSpawnInfo = SpawnOptions.GetRandomSpawnLocation(shouldRandomizeJackSpawnLocations, totalJacksToBeSpawned, jackSpawnLocation.position, 1);
		int jackCount = totalJacksToBeSpawned;
		if (GameType == GameModeType.TUTORIAL)
		{
			LoggingUtils.Log("Starting round: " + roundId + ", in tutState: " + TutorialScript.Instance.CurrentTutorialState);
			if (TutorialScript.Instance.CurrentTutorialState == TutorialScript.TutorialState.B3)
			{
				jackCount = 0;
				jacksCollectedThisRound = 4;
			}
			else if (TutorialScript.Instance.CurrentTutorialState == TutorialScript.TutorialState.C1)
			{
				jackCount = 2;
				jacksCollectedThisRound = 8;
				JacksCollectedActualLabel.text = "0";
				JacksCollectedTargetLabel.text = "/2";
			}
			else if (TutorialScript.Instance.CurrentTutorialState == TutorialScript.TutorialState.B5)
			{
				jackCount = 6;
				jacksCollectedThisRound = 4;
			}
		}
		SpawnObjects(MostRecentSpawnInfo, jackCount);
		// One AdjustJackSizes run is enough, because it checks every modifier itself.
		foreach (Storm.Jacks.Modifiers.Modifier modifier in roundModifiers)
		{
			if (modifier.ShouldModifierSpawnObjects())
			{
				StartCoroutine(AdjustJackSizes());
				break;
			}
		}
		AudioUtils.PlaySFXSound(AudioUtils.SoundType.JACK_THROW);
		hasDisabledJacksColliders = false;
		currentRound = roundId;
		if (GameType != GameModeType.TUTORIAL)
		{
			jacksCollectedThisRound = 0;
		}
		PrepareForThrow();
	}

	public virtual void StartPlay()
	{
		LoggingUtils.Log("start play");
		StartRound(currentRound);
	}

	/// <summary>
	/// The state becomes SendingScore while the request is in flight, and PerformTurnCallback
	/// handles the reply.
	/// </summary>
	private void SendScore()
	{
		currentGameState = GameState.SendingScore;
		StartCoroutine(WebServices.Game.PerformTurn(GetRequestToSend(), PerformTurnCallback));
	}

	/// <summary>
	/// Takes the cached achievement changes and records the newest id in LastAchievementChangeId. A
	/// retry builds the request again from the current cache.
	/// </summary>
	private WebPerformTurnRequest GetRequestToSend()
	{
		List<AchievementProgressChange> achievementUpdatesToSend = CacheManager.GetAchievementUpdatesToSend(out LastAchievementChangeId);
		WebPerformTurnRequest webPerformTurnRequest = new WebPerformTurnRequest();
		webPerformTurnRequest.CurrentRound = currentRound;
		webPerformTurnRequest.GameId = GameStatus.GameId;
		webPerformTurnRequest.AchievementChanges = achievementUpdatesToSend.ToArray();
		webPerformTurnRequest.Turn = Turn;
		return webPerformTurnRequest;
	}

	private void ExitFromNoInternet()
	{
		SceneStack.PopToFirst(true);
	}

	/// <summary>
	/// Stores the request in the cache, and after OK returns to the first scene on the stack.
	/// </summary>
	private void UnableToSendScore()
	{
		CacheManager.SaveTurnRequest(GetRequestToSend());
		DialogError.Instance.ShowMessageWithOK(ConstantText.DIALOG_ERROR_SEND_DATA_LATER, ExitFromNoInternet);
	}

	/// <summary>
	/// On an error, the dialog's retry calls SendScore again and its cancel calls
	/// UnableToSendScore. On success, the sent achievement changes are cleared. PlayTurn gets the
	/// old game status before the server's updated status and player data replace it. The
	/// rate-dialog countdown stops at 0.
	/// </summary>
	private void PerformTurnCallback(WebWrapper<WebPerformTurnResponse> response, object requestObject, Exception ex)
	{
		HideAttackDialog();
		string message;
		if (WebErrorHandler.ResponseHasError(response, ex, out message))
		{
			currentGameState = GameState.GameEnded;
			DialogError.Instance.ShowMessageWithCancelRetry(message ?? ConstantText.DIALOG_ERROR_NETWORK, SendScore, UnableToSendScore);
			return;
		}
		CacheManager.ClearAchievementUpdatesToSend(LastAchievementChangeId);
		LastAchievementChangeId = -1;
		AchievementManagerClient.Instance().PlayTurn(GameStatus);
		GameStatus = response.ResponseObject.UpdatedGameStatus;
		MenuGameList.sSelectedGame = GameStatus;
		Player.CurrentPlayer.CurrentPlayer = response.ResponseObject.UpdatedPlayerInfo;
		if (SettingsHelper.TurnsLeftUntilRateDialog > 0)
		{
			SettingsHelper.TurnsLeftUntilRateDialog--;
		}
		ReturnToPreviousScreen();
	}

	protected virtual void OnGUI()
	{
	}

	/// <summary>
	/// The ball counts as falling once its height drops below the last frame's and its vertical
	/// speed is negative. In Playing that moment is the top of the throw. In BallBouncedOnce it is
	/// the start of the catch: pickups stop, and the catch opens only if the throw collected
	/// currentRound jacks or the round is complete. Example: in round 3, holding 2 jacks fails. In
	/// round 4 with only 2 left, holding 2 brings the round to 10 and opens the catch.
	/// </summary>
	private void Update_BallPos()
	{
		if (currentGameState != GameState.Playing && currentGameState != GameState.BallBouncedOnce)
		{
			return;
		}
		if (!ballIsFalling && ball.transform.position.y < lastBallY && ball.rigidbody.velocity.y < 0f)
		{
			ballIsFalling = true;
			if (currentGameState == GameState.BallBouncedOnce)
			{
				CanPickUpJacks = false;
				if (jacksCollectedThisThrow == currentRound || jacksCollectedThisRound == totalJacksToBeSpawned)
				{
					SlowForCatch();
					BallCatchIndicator.gameObject.SetActive(true);
					BallCatchReticle.gameObject.SetActive(true);
					BallCatchReticle.color = Color.white;
				}
				else
				{
					if (GameFailedReason != FailReason.NONE)
					{
						return;
					}
					TurnFailedAtBeginningOfCatch(FailReason.NOT_ENOUGH_JACKS_PICKED_UP);
				}
			}
			else if (currentGameState == GameState.Playing)
			{
				maxHeight = ball.transform.position.y - BallStartPosition.y;
				AchievementManagerClient.Instance().ThrowComplete(maxHeight);
				LoggingUtils.Log("top of throw");
				NotifyTutorialListener(TutorialEventEnum.BALL_REACHED_TOP);
				foreach (Storm.Jacks.Modifiers.Modifier modifier in roundModifiers)
				{
					LoggingUtils.Log("Top of throw for: " + modifier.ModType);
					modifier.PerformTopOfThrowEvent(this, freezeSprite);
				}
			}
		}
		lastBallY = ball.transform.position.y;
		if (ball.transform.position.y < -10f)
		{
			CollectBall();
		}
	}

	/// <summary>
	/// Tutorial only. In steps B6 and C1 the power bar keeps running; in every other step it stops
	/// at half.
	/// </summary>
	public void PowerBarTweenCompleted()
	{
		if (GameType != GameModeType.TUTORIAL)
		{
			return;
		}
		if (TutorialScript.Instance.CurrentTutorialState == TutorialScript.TutorialState.B6 || TutorialScript.Instance.CurrentTutorialState == TutorialScript.TutorialState.C1)
		{
			PowerAnimation.enabled = true;
		}
		else
		{
			StartCoroutine(SetTutorialThrowFill());
		}
	}

	/// <summary>
	/// Waits until the end of the frame before telling the listeners, so they see the half-filled
	/// bar.
	/// </summary>
	private IEnumerator SetTutorialThrowFill()
	{
		PowerAnimation.GetComponent<UISprite>().fillAmount = 0.5f;
		PowerAnimation.enabled = false;
		LoggingUtils.Log("Set the animation to .5f");
		yield return new WaitForEndOfFrame();
		NotifyTutorialListener(TutorialEventEnum.POWER_BAR_POSITION_REACHED);
		LoggingUtils.Log("Notified event listener");
	}

	/// <summary>
	/// Sends PLAY_STARTED once, on the change from WaitingForFling to Playing. During the catch it
	/// sends BALL_ENTERED_CIRCLE when the ball is in range and its center is below the indicator's
	/// center. After that, it sends BALL_BELOW_CIRCLE once the ball's top, less 10% of its height,
	/// falls below the indicator's bottom. TutorialBallEnteredCircle makes the two events take
	/// turns.
	/// </summary>
	private void Update_Tutorial()
	{
		if (GameType != GameModeType.TUTORIAL)
		{
			return;
		}
		switch (currentGameState)
		{
		case GameState.Playing:
			TutorialBallEnteredCircle = false;
			if (PreviousGameState == GameState.WaitingForFling)
			{
				NotifyTutorialListener(TutorialEventEnum.PLAY_STARTED);
			}
			break;
		case GameState.BallBouncedOnce:
			if (BallCatchColliderNotifications.BallInRange && ball.collider.bounds.center.y < BallCatchIndicator.collider.bounds.center.y && !TutorialBallEnteredCircle)
			{
				TutorialBallEnteredCircle = true;
				NotifyTutorialListener(TutorialEventEnum.BALL_ENTERED_CIRCLE);
			}
			else if (TutorialBallEnteredCircle && ball.collider.bounds.max.y - ball.collider.bounds.size.y * 0.1f < BallCatchIndicator.collider.bounds.min.y)
			{
				BallCatchReticle.color = Color.red;
				NotifyTutorialListener(TutorialEventEnum.BALL_BELOW_CIRCLE);
				TutorialBallEnteredCircle = false;
			}
			break;
		}
		PreviousGameState = currentGameState;
	}

	/// <summary>
	/// Waits for one fixed update before the first dialog. The tutorial starts its round at once
	/// with no modifiers, practice opens the round dialog, and a normal game dims the screen and
	/// opens the achievement dialog without ending the turn. Custom ball and jack textures are then
	/// loaded, for despawned as well as spawned jacks.
	/// </summary>
	private IEnumerator DelayedStart()
	{
		yield return new WaitForFixedUpdate();
		if (GameType == GameModeType.TUTORIAL)
		{
			StartRoundWithModifiers(new Storm.Jacks.Modifiers.RoundModifiers());
		}
		else if (GameType == GameModeType.PRACTICE)
		{
			ContinuousAchievementTurnOver = false;
			HideContinuousAchievementDialog(string.Format(ConstantText.PREPARE_ROUND_TEXT_FIRST, currentRound));
		}
		else
		{
			SpriteDimBackground.SetActive(true);
			ShowContinousAchievementDialog(string.Format(ConstantText.PREPARE_ROUND_TEXT_FIRST, currentRound), false);
		}
		LoggingUtils.Log("delayed start");
		if (Player.CurrentPlayer != null && Player.CurrentPlayer.CustomizationChoices != null)
		{
			LoggingUtils.Log("Has custom data!");
			StartCoroutine(TextureLoader.LoadTextureIntoObject(this, Player.CurrentPlayer.CustomizationChoices.SelectedBall.TextureName, ball, true));
			PrefabPool prefabPool = levelSpawnPool.prefabPools["jack"];
			List<Transform> allObjects = prefabPool.despawned;
			allObjects.AddRange(prefabPool.spawned);
			for (int i = 0; i < allObjects.Count; i++)
			{
				if (allObjects[i].tag == "Jacks")
				{
					StartCoroutine(TextureLoader.LoadTextureIntoObject(this, Player.CurrentPlayer.CustomizationChoices.SelectedJack.TextureName, allObjects[i].gameObject, true));
				}
			}
		}
	}

	/// <summary>
	/// Modifiers get their per-frame update only once StartRoundWithModifiers has set them. The
	/// tutorial check runs before the ball check, so both see the same state in a frame.
	/// </summary>
	protected virtual void Update()
	{
		if (!DelayedStartCodeRan)
		{
			LoggingUtils.Log("Update");
			DelayedStartCodeRan = true;
			StartCoroutine(DelayedStart());
		}
		if (roundModifiers != null)
		{
			foreach (Storm.Jacks.Modifiers.Modifier modifier in roundModifiers)
			{
				modifier.Update();
			}
		}
		Update_Tutorial();
		Update_BallPos();
	}

	/// <summary>
	/// turnOver is stored so that closing the dialog either ends the turn or goes on to the next
	/// round. The free-catch display is reset each time.
	/// </summary>
	private void ShowContinousAchievementDialog(string message, bool turnOver)
	{
		FreeCatchSlash.GetComponent<TweenFill>().ResetToBeginning();
		FreeCatchContainer.SetActive(false);
		ContinuousAchievementTurnOver = turnOver;
		ContinuousAchievementListGameObject.SetActive(true);
		ContinuousAchievementListGameObject.GetComponent<MenuAchievementsRepeatable>().ShowScreen(message);
	}

	/// <summary>
	/// When the turn is over, a finished game ends the turn with no negative modifiers, and any
	/// other game opens the attack dialog. Otherwise the labels are reset for currentRound and the
	/// prepare dialog opens with extraText.
	/// </summary>
	public void HideContinuousAchievementDialog(string extraText = null)
	{
		FreeCatchSlash.GetComponent<TweenFill>().ResetToBeginning();
		FreeCatchContainer.SetActive(false);
		ContinuousAchievementListGameObject.SetActive(false);
		if (ContinuousAchievementTurnOver)
		{
			if (GameStatus != null && GameStatus.Finished)
			{
				EndTurnWithModifiers(0);
			}
			else
			{
				ShowAttackDialog();
			}
		}
		else
		{
			RoundLabel.text = "Round " + currentRound;
			JacksCollectedActualLabel.text = "0";
			JacksCollectedTargetLabel.text = "/" + currentRound;
			ShowRoundDialog(currentRound, extraText);
		}
	}

	/// <summary>
	/// Only the game status and extra text reach the dialog.
	/// </summary>
	private void ShowRoundDialog(short roundId, string extraText = null)
	{
		PrepareDialog.gameObject.SetActive(true);
		PrepareDialog.StartRound(GameStatus, extraText);
		currentGameState = GameState.WaitingForRoundStart;
	}

	private void HideRoundDialog()
	{
		PrepareDialog.gameObject.SetActive(false);
		currentGameState = GameState.WaitingForFling;
	}

	private void ShowAttackDialog()
	{
		AttackDialog.gameObject.SetActive(true);
		AttackDialog.EndRound(GameStatus);
		currentGameState = GameState.GameEnded;
	}

	private void HideAttackDialog()
	{
		AttackDialog.gameObject.SetActive(false);
	}

	/// <summary>
	/// Only a normal game asks the summary screen to show an ad.
	/// </summary>
	protected void ReturnToPreviousScreen()
	{
		if (GameType == GameModeType.NORMAL)
		{
			MenuGameSummary.ShouldShowAd = true;
		}
		Analytics.RegisterSceneUnload();
		SceneStack.PopScene(true);
	}

	/// <summary>
	/// Records a new WebRound in the turn, together with the modifiers involved. Any exception in
	/// that bookkeeping is logged, and the round still starts. The modifiers must be stored before
	/// StartRound, because spawning and the throw read them. Example: a combined value of 13
	/// (binary 1101) gives 13 &amp; 7 = 5.
	/// </summary>
	public void StartRoundWithModifiers(Storm.Jacks.Modifiers.RoundModifiers modifiers)
	{
		try
		{
			Round = new WebRound();
			Round.RoundNumber = currentRound;
			Round.ModifiersInvolved = new List<int>();
			if (Turn.Rounds == null)
			{
				Turn.Rounds = new List<WebRound>();
			}
			Turn.Rounds.Add(Round);
			int negativeModifiers = modifiers.GetCombinedEnum() & 7;
			AchievementManagerClient.Instance().ModifiersPlayed(GameStatus, negativeModifiers);
			foreach (Storm.Jacks.Modifiers.Modifier modifier in modifiers)
			{
				LoggingUtils.Log("In start with mods: " + modifier.ModType);
				Round.ModifiersInvolved.Add((int)modifier.ModType);
			}
		}
		catch (Exception error)
		{
			LoggingUtils.LogException(error);
		}
		roundModifiers = modifiers;
		HideRoundDialog();
		StartRound(currentRound);
		NotifyTutorialListener(TutorialEventEnum.THROW_ABOUT_TO_BEGIN);
	}

	/// <summary>
	/// The tutorial just leaves the scene. A game with a status reports play time in hours, for
	/// example 1800 seconds as 0.5, and sends the turn. Without a status, the scene is left without
	/// sending.
	/// </summary>
	public void EndTurnWithModifiers(int negativeModifiers)
	{
		if (GameType == GameModeType.TUTORIAL)
		{
			ReturnToPreviousScreen();
			return;
		}
		AchievementManagerClient.Instance().ModifiersPlayed(GameStatus, negativeModifiers);
		LoggingUtils.Log("Ending turn with mods: " + negativeModifiers);
		if (GameStatus != null)
		{
			Turn.NegativeModsPlayed = negativeModifiers;
			float playTimeSeconds = RealTime.time - PlayTimeStart;
			AchievementManagerClient.Instance().AddPlayTime(playTimeSeconds / 3600f);
			SendScore();
		}
		else
		{
			ReturnToPreviousScreen();
		}
	}

	public void NotifyTutorialListener(TutorialEventEnum tutEvent)
	{
		if (GameType == GameModeType.TUTORIAL)
		{
			for (int i = 0; i < TutorialListeners.Count; i++)
			{
				TutorialListeners[i].EventTriggered(tutEvent);
			}
		}
	}

	public void NotifyTutorialListener(FailReason failReason, string failDescription)
	{
		if (GameType == GameModeType.TUTORIAL)
		{
			for (int i = 0; i < TutorialListeners.Count; i++)
			{
				TutorialListeners[i].ThrowFailed(failReason, failDescription);
			}
		}
	}

	public void AddTutorialListener(ITutorialState listener)
	{
		TutorialListeners.Add(listener);
	}

	public void RemoveTutorialListener(ITutorialState listener)
	{
		TutorialListeners.Remove(listener);
	}

	/// <summary>
	/// Example: a 2-second prepare tween sends PICK_UP_ANIMATION_BOTTOM after 0.5 seconds.
	/// </summary>
	private IEnumerator TutorialPickUpJacksTextReady(float animationDuration)
	{
		yield return new WaitForSeconds(animationDuration / 4f);
		NotifyTutorialListener(TutorialEventEnum.PICK_UP_ANIMATION_BOTTOM);
	}

	protected virtual void Awake()
	{
		sInstance = this;
		LoggingUtils.Log("Awake");
	}

	/// <summary>
	/// Stops pending coroutines and invokes so no delayed step runs after the scene is gone. It
	/// also sets the static mode back to NORMAL.
	/// </summary>
	protected virtual void OnDestroy()
	{
		StopAllCoroutines();
		CancelInvoke();
		TextureLoader.Cleanup();
		GameType = GameModeType.NORMAL;
		sInstance = null;
	}

	/// <summary>
	/// Returns null before any Level has run Awake and after OnDestroy.
	/// </summary>
	public static Level getInstance()
	{
		return sInstance;
	}
}

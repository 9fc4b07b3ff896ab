using UnityEngine;
using System.Collections.Generic;
using Storm.Jacks.Achievement;
using Storm.Jacks.Common;
using Storm.Jacks.Common.Achievement;
using Storm.Jacks.Common.Entities.Webservice.Game;
using Storm.Jacks.Common.Entities.Webservices;
using Storm.Jacks.Common.Entities.Webservices.Game;
using Storm.Jacks.Common.Utilities;
using Storm.Jacks.Logging;

/// <summary>
/// Handles the showing of achievements
/// </summary>
/// <remarks>
/// This handles the multistep unlocking process of achievements.
/// It also handles calculating achievements when they can be seen.
/// </remarks>
public class MenuAchievementsRepeatable : MonoBehaviour {

	[SerializeField]
	private CellAchievementRepeatable Achievement1;

	[SerializeField]
	private CellAchievementRepeatable Achievement2;

	[SerializeField]
	private CellAchievementRepeatable Achievement3;

	[SerializeField]
	private UILabel FameLabel;

	[SerializeField]
	private TweenFill FameFiller;

	[SerializeField]
	private UILabel RoundLabel;
	
	/// <summary>
	/// Animations that are pending
	/// </summary>
	/// <remarks>
	/// The item 1 is the position of the achievement to animation, and the item 2 is a holder of the two achievements.
	/// </remarks>
	private List<	Tuple<int,		AchievementSwitch>> EarnedAchievements = new List<Tuple<int, AchievementSwitch>>();

	private bool AnimatingFame = false;

	/// <summary>
	/// Shows the screen and sets up the achievements.
	/// </summary>
	/// <param name="Message">The message to show at the top of the achievements list.</param>
	/// <remarks>
	/// This calculates the achievements, and starts the animations. Additionally if the fame has not been set this will check the score and animate the fame.
	/// </remarks>
	public void ShowScreen(string Message) {
		// Runs only when some cell is still empty, so showing the screen again keeps the cells and
		// does not replay the fame fill.
		if(Achievement1.Achievement == null || Achievement2.Achievement == null || Achievement3.Achievement == null){
			ReloadContinousAchievements();
			
			// animate Fame
			if(Player.CurrentPlayer.CurrentPlayer.FamePercentile == 0){
				// With zero fame, 'to' equals 'from', so the fill does not move and the label
				// stays at 0.
				FameFiller.to = FameFiller.from;
				FameLabel.text = "0";
				AnimatingFame = false;
			} else {
				FameLabel.text = Player.CurrentPlayer.CurrentPlayer.FamePercentile.ToString();
				// Fame is scaled by 1000 into the fill range; for example, 250 fills to 0.25.
				FameFiller.to = Player.CurrentPlayer.CurrentPlayer.FamePercentile / Constants.MAX_FAME_PERCENTILE;
				FameFiller.enabled = true;
				AnimatingFame = true;
			}
			AudioUtils.PlaySFXSound(AudioUtils.SoundType.FAME_FILL);
		}

		RoundLabel.text = Message;
	}

	/// <summary>
	/// Finishes the animation, adding it to the queue
	/// </summary>
	/// <param name="oldAchievement">The first achievement to be switched out</param>
	/// <param name="newAchievement">The achievement coming.</param>
	/// <param name="position">The position of the animation.</param>
	/// <remarks>
	/// This will add it to the queue.
	/// </remarks>
	private void FinishAchievement(Storm.Jacks.Common.Achievement.WebAchievement oldAchievement, Storm.Jacks.Common.Achievement.WebAchievement newAchievement, int position) {
		LoggingUtils.Log("Finished achievement");

		EarnedAchievements.Add(new Tuple<int, AchievementSwitch>( position, new AchievementSwitch{ first = oldAchievement, second = newAchievement } )) ;
	}

	public void GrowAnimationComplete() {
		LoggingUtils.Log("Grow completed");
		
		ReloadContinousAchievements();
		StartAchievementAnimation();
	}

	private void ReloadContinousAchievements() {

		// Recently completed repeatables come first, then the active ones that will replace them.
		List<WebAchievement> newRepeatables = AchievementManagerClient.Instance().GetRecentlyCompletedRepeatables();

		// At most three recent completions are kept; for example, five become the first three, and
		// none leaves an empty list.
		newRepeatables = newRepeatables.GetRange(0, System.Math.Min(newRepeatables.Count, 3));
		newRepeatables.AddRange(Player.CurrentPlayer.PlayerActiveRepeatables);

		// Sorting by id sets which achievement lands in which of the three cells.
		newRepeatables.Sort(new PlayerAchievementIdSorter());
		
		for(int x = 0; x < newRepeatables.Count; x++){
			WebAchievement achievement = newRepeatables[x];
			
			// Only indexes 0 to 2 have a cell; later entries are only used as replacements below.
			switch(x){
				case 0:
					Achievement1.SetAchievement(achievement);
					break;
				case 1:
					Achievement2.SetAchievement(achievement);
					break;
				case 2:
					Achievement3.SetAchievement(achievement);
					break;
			}
		}


		// Replacements are taken in order starting after the three displayed entries, one for each
		// completed cell; once they run out, the cell is left empty.
		int pos = 3;

		for(int x = 0; x  < newRepeatables.Count; x++){
			if(newRepeatables[x].Completed){
				FinishAchievement(newRepeatables[x], pos < newRepeatables.Count ? newRepeatables[pos++] : null, x); // make sure this is in pairs of 2
			}
		}

		// Clearing the recent completions stops the same ones being queued again on the next
		// reload.
		AchievementManagerClient.Instance().ResetRecentlyCompletedRepeatables();
		
	}

	/// <summary>
	/// Switches play one at a time; the head stays in the list until AnimationFinished removes it.
	/// </summary>
	private void StartAchievementAnimation(){
		if(EarnedAchievements.Count <= 0)
			return;

		LoggingUtils.Log("start achievement");

		Tuple<int, AchievementSwitch> achievementSwitch = EarnedAchievements[0];

		// Any position of 2 or more goes to the third cell.
		switch(achievementSwitch.First){
			case 0:
				Achievement1.CompleteAchievement(achievementSwitch.Second, AnimationFinished);
				break;
			case 1:
				Achievement2.CompleteAchievement(achievementSwitch.Second, AnimationFinished);
				break;
			default:
				Achievement3.CompleteAchievement(achievementSwitch.Second, AnimationFinished);
				break;
		}
	}

	private void AnimationFinished(){
		// The finished head is removed before the next one starts, so every switch plays exactly
		// once.
		EarnedAchievements.RemoveAt(0);
		
		if(EarnedAchievements.Count >= 1)
			StartAchievementAnimation();
	}

	protected void Update() {

		if(AnimatingFame){
			// linear interplate
			float totalAmount = (FameFiller.value - FameFiller.from) / (FameFiller.to - FameFiller.from);
			
			FameLabel.text = ((int)(totalAmount * Player.CurrentPlayer.CurrentPlayer.FamePercentile)).ToString();
			// turn off sound
			if(FameFiller.value >= FameFiller.to){
				SoundManager.StopSFX();
				AnimatingFame = false;
			}
		}
	}

	/// <summary>
	/// The continue pressed.
	/// </summary>
	/// <remarks>
	/// Continues the game.
	/// </remarks>
	public void ContinuePressed() {

		// The player goes on into the game only when it is their turn and the game is unfinished;
		// otherwise the scene is popped.
		if (MenuGameList.sSelectedGame.PlayerTurn == Player.CurrentPlayer.CurrentPlayer.PlayerId && !MenuGameList.sSelectedGame.Finished) {

			// With no scene id, a level is picked first through CreateGameHelper.
			if ( MenuGameList.sSelectedGame.SceneId != null) {
				SceneStack.PushScene((int)MenuGameList.sSelectedGame.SceneId, true);
			}
			else {
				CreateGameHelper.SelectLevel(new WebUpdateLevelForGameRequest {GameId = MenuGameList.sSelectedGame.GameId});
			}
		}
		else {

			SceneStack.PopScene(true);
		}
	}
}

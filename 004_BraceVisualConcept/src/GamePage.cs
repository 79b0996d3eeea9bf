/*
 * Runs a live match screen with a field view, a header with timer and scores, a formation filter
 * and several choice popups, and keeps all match state on AppInstance.Instance (GameOngoing, plus
 * OnFieldPlayerPicked and OnBenchPlayerPicked as pending picks). A first tap on a field player
 * stores the pick, disables the bottom button and formation filter, and opens an event popup whose
 * int code OnGameEventSelected dispatches. A second tap swaps players, or names the assist man
 * while AssistmanMissing is set. Each finished action clears the pick and selections and
 * re-enables the buttons. Substitutions go through the bench page and are applied in RefetchData
 * on return.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BraceServerInterface;
using BraceUtils;
namespace BraceVisualConcept
{
	public class GamePage : BasePage
	{
		private IGamePageHeader header;
		private IToolbarFilter<string> formationFilter;
		private IFieldView field;
		/// <summary>
		/// Items are int event codes 1 to 10; OnPlayerSelected replaces the list before every show,
		/// so the offered codes depend on the tapped player.
		/// </summary>
		private IListPopup<int> gameEventPopup;
		private IListPopup<GoalOn> goalOnPopup;
		/// <summary>
		/// Option codes 1 to 7 are handled by OnOtherOptionSelection; code 7 is only offered for
		/// restored games.
		/// </summary>
		private IListPopup<int> otherOptionPopup;
		private IListPopup<bool> assistmanPopup;
		private IListPopup<bool> exitPopup;
		protected override string BottomButtonTitle => "GamePage.other_options";
        
        public GamePage(ViewElementCreator creator, INavigator navigator, Platforms platform) : base(creator, navigator, platform)
        {
            
        }

		public override void OnDeviceBackButtonClick()
		{
			// The device back button asks for confirmation through the same popup as the header's
			// back icon instead of leaving directly.
			exitPopup?.Show();
		}

		protected override void DefinePage()
		{
			base.DefinePage();

			// Confirming clears the game history and marks the game as not ongoing before going
			// back one page; the false item does nothing.
			exitPopup = this.AddPopup<IListPopup<bool>>().SetList(new List<bool>{true, false}, new List<string>{Localization.GetText("GamePage.exit_popup"), Localization.GetText("Common.cancel")}).OnItemSelected(item => {
				if(item)
				{
					if(AppInstance.Instance.GameOngoing != null)
					{
						AppInstance.Instance.GameOngoing.ClearGameHistory();
						AppInstance.Instance.GameOngoing.Ongoing = false;
					}
					Navigator?.GoBack(1);
				}
			});
			gameEventPopup = this.AddPopup<IListPopup<int>>().OnItemSelected(OnGameEventSelected);
			// Dismissing the event popup without a choice drops the pending pick and re-enables
			// the buttons.
			gameEventPopup.OnClosed(() => {
				field?.RemoveSelections();
				AppInstance.Instance.OnFieldPlayerPicked = null;
				EnableButtons();
			});

			// No selection handler is bound here; OnGameEventSelected binds the scored or conceded
			// handler just before each show, so one list serves both goal flows.
			goalOnPopup = this.AddPopup<IListPopup<GoalOn>>().SetList(new List<GoalOn>{GoalOn.Action, GoalOn.Corner, GoalOn.Penalty, GoalOn.FreeKick}, new List<string>{Localization.GetEnumeratorValue(GoalOn.Action), Localization.GetEnumeratorValue(GoalOn.Corner), Localization.GetEnumeratorValue(GoalOn.Penalty), Localization.GetEnumeratorValue(GoalOn.FreeKick)});

			assistmanPopup = this.AddPopup<IListPopup<bool>>().SetList(new List<bool>{true, false}, new List<string>{Localization.GetText("GamePage.select_assistman"), Localization.GetText("GamePage.no_assistman")}).OnItemSelected(OnAssistmanChoice);

			// Restored games get a seventh option; its code 7 reaches the final else branch of
			// OnOtherOptionSelection.
			if(AppInstance.Instance.GameOngoing?.GameRestored ?? false)
			{
				otherOptionPopup = this.AddPopup<IListPopup<int>>().SetList(new List<int>{1,2,3,4,5,6,7}, new List<string>{Localization.GetText("GamePage.opposing_team_autogoal"), Localization.GetText("GamePage.bench"),Localization.GetText("GameHistoryPage.title"), Localization.GetText("GamePage.see_notes"), Localization.GetText("GamePage.save_momentanly"), Localization.GetText("GamePage.save"), Localization.GetText("GamePage.delete")}).OnItemSelected(x => OnOtherOptionSelection(x));
			}
			else
			{
				otherOptionPopup = this.AddPopup<IListPopup<int>>().SetList(new List<int>{1,2,3,4,5,6}, new List<string>{Localization.GetText("GamePage.opposing_team_autogoal"), Localization.GetText("GamePage.bench"), Localization.GetText("GameHistoryPage.title"), Localization.GetText("GamePage.see_notes"), Localization.GetText("GamePage.save_momentanly"), Localization.GetText("GamePage.save")}).OnItemSelected(x => OnOtherOptionSelection(x));
			}

			
			header = this.AddViewElement<IGamePageHeader>();
			field = this.AddViewElement<IFieldView>().SetClickIcon(BraceIcons.fa_circle_dot).OnPlayerSelected(OnPlayerSelected);

			header.AddTopLeftIcon(BraceIcons.fa_angle_left, () => {
				exitPopup.Show();
			}).AddTimer().OnDoubleBackClick(BraceIcons.fa_angles_left, () => {
				// Comparing the nullable result with false shows the toast only when a game exists
				// and the step back failed; with no game nothing happens. The forward steps ignore
				// the result.
				if(AppInstance.Instance.GameOngoing?.AddMinutes(-5) == false)
				{
					Toast?.SetText("GamePage.timer_error").Show();
				}
				// Refreshes minute, time and scores in the header after the timer moves.
				UpdateScore();
			}).OnBackClick(BraceIcons.fa_angle_left, () => {
				if(AppInstance.Instance.GameOngoing?.AddMinutes(-1) == false)
				{
					Toast?.SetText("GamePage.timer_error").Show();
				}
				UpdateScore();
			}).OnForwardClick(BraceIcons.fa_angle_right, () => {
				AppInstance.Instance.GameOngoing?.AddMinutes(1);
				UpdateScore();
			}).OnDoubleForwardClick(BraceIcons.fa_angles_right, () => {
				AppInstance.Instance.GameOngoing?.AddMinutes(5);
				UpdateScore();
			}).OnStepBack(BraceIcons.fa_caret_left, () => {
				if(AppInstance.Instance.GameOngoing?.PreviuosTime() == false)
				{
					Toast?.SetText("GamePage.timer_error").Show();
				}
				UpdateScore();
			}).OnStepForward(BraceIcons.fa_caret_right, () => {
				AppInstance.Instance.GameOngoing?.NextTime();
				UpdateScore();
			});
			formationFilter = this.AddViewElement<IToolbarFilter<string>>().AddTitle("FormationPage.formation");
			header.AddFilter(formationFilter);
			formationFilter.OnItemSelected(pattern => {
				// The change is applied only with no assist man pending, no player picked and a
				// formation present; a null GameOngoing makes the first test fail, so GameOngoing
				// is never dereferenced while null.
				if(AppInstance.Instance.GameOngoing?.AssistmanMissing == false && AppInstance.Instance.OnFieldPlayerPicked == null && AppInstance.Instance.GameOngoing.ActualFormation != null)
				{
					AppInstance.Instance.GameOngoing.ChangeFormation(pattern);
					field.SetFormation(AppInstance.Instance.GameOngoing.ActualFormation);
					formationFilter.SetValue(pattern);
				}
			});
		}

		/// <summary>
		/// Copies minute, time and both scores from GameOngoing into the header; with no game the
		/// header is left as it is.
		/// </summary>
		private void UpdateScore()
		{
			if(AppInstance.Instance.GameOngoing != null)
			{
				header?.SetMinute(AppInstance.Instance.GameOngoing.GetMinute());
				header?.SetTime(AppInstance.Instance.GameOngoing.GetTime());
				header?.SetHomeScore(AppInstance.Instance.GameOngoing.HomeTeamScore);
				header?.SetAwayScore(AppInstance.Instance.GameOngoing.AwayTeamScore);
			}
		}

		/// <summary>
		/// Only the handlers of the bottom button and the formation filter are toggled, which
		/// blocks other options and formation changes while a pick is pending.
		/// </summary>
		private void EnableButtons()
		{
			BottomButton?.EnableHandlers();
			formationFilter?.EnableHandlers();
		}

		private void DisableButtons()
		{
			BottomButton?.DisableHandlers();
			formationFilter?.DisableHandlers();
		}

		private void OnPlayerSelected(FormationPlayerItem fp)
		{
			// Assist man mode comes first: a tap names the assist man of the last scored goal. On
			// failure the toast shows and the state is kept, so another player can be tapped.
			if(AppInstance.Instance.GameOngoing?.AssistmanMissing ?? false)
			{
				if(AppInstance.Instance.GameOngoing.AddAssistman(fp.Id) && AppInstance.Instance.GameOngoing.ActualFormation != null)
				{
					AppInstance.Instance.OnFieldPlayerPicked = null;
					field?.RemoveSelections();
					field?.SetFormation(AppInstance.Instance.GameOngoing.ActualFormation);
					UpdateScore();
					Toast?.SetText("GamePage.score_updated").Show();
					EnableButtons();
				}
				else
				{
					Toast?.SetText("GamePage.assistman_selection_error").Show();
				}
				return;
			}
			// Second tap with a pick pending: whatever happens, the pending state ends and the
			// buttons come back.
			if(AppInstance.Instance.OnFieldPlayerPicked != null && AppInstance.Instance.GameOngoing != null && AppInstance.Instance.GameOngoing.ActualFormation != null)
			{
				if(AppInstance.Instance.OnFieldPlayerPicked.Id != fp.Id)
				{
					// Swaps between two outfield players happen regardless of bookings. A swap
					// involving the goalkeeper is refused when the other player is red-booked; for
					// example, picking red-booked player 12 and then tapping goalkeeper 1 shows
					// switch_error and drops the pick.
					int goalkeeper = AppInstance.Instance.GameOngoing.ActualFormation.Goalkeeper.Id;
					if(AppInstance.Instance.OnFieldPlayerPicked.Id != goalkeeper && fp.Id != goalkeeper)
					{
						AppInstance.Instance.GameOngoing.SwitchPlayers(AppInstance.Instance.OnFieldPlayerPicked.Id, fp.Id);
						AppInstance.Instance.OnFieldPlayerPicked = null;
						field?.SetFormation(AppInstance.Instance.GameOngoing.ActualFormation);
						field?.RemoveSelections();
					}
					else if(fp.Id == goalkeeper && AppInstance.Instance.OnFieldPlayerPicked.IsRedBooked)
					{
						AppInstance.Instance.OnFieldPlayerPicked = null;
						field?.RemoveSelections();
						Toast?.SetText("GamePage.switch_error").Show();
					}
					else if(AppInstance.Instance.OnFieldPlayerPicked.Id == goalkeeper && fp.IsRedBooked)
					{
						AppInstance.Instance.OnFieldPlayerPicked = null;
						field?.RemoveSelections();
						Toast?.SetText("GamePage.switch_error").Show();
					}
					else
					{
						AppInstance.Instance.GameOngoing.SwitchPlayers(AppInstance.Instance.OnFieldPlayerPicked.Id, fp.Id);
						AppInstance.Instance.OnFieldPlayerPicked = null;
						field?.SetFormation(AppInstance.Instance.GameOngoing.ActualFormation);
						field?.RemoveSelections();
					}
				}
				else
				{
					// Tapping the picked player again cancels the pick.
					AppInstance.Instance.OnFieldPlayerPicked = null;
					field?.RemoveSelections();
				}
				EnableButtons();
				return;
			}
			// First tap: the pick is stored and the buttons stay disabled until the popup's action
			// ends.
			AppInstance.Instance.OnFieldPlayerPicked = fp;
			DisableButtons();
			if(fp.IsRedBooked)
			{
				// Red-booked players are offered only switch (8) and cancel (10).
				gameEventPopup?.SetList(new List<int>{8, 10}, new List<string>{Localization.GetText("GamePage.switch"), Localization.GetText("GamePage.cancel")}).Show();
			}
			else if(AppInstance.Instance.GameOngoing?.ActualFormation?.Goalkeeper.Id == fp.Id)
			{
				// The goalkeeper gets all ten codes, including goal conceded (2) and penalty
				// killed (6).
				gameEventPopup?.SetList(new List<int>{1, 2, 3, 4, 5, 6, 7, 8, 9, 10}, new List<string>{Localization.GetText("GamePage.goal_scored"), Localization.GetText("GamePage.goal_conceded"), Localization.GetText("GamePage.autogol_scored"), Localization.GetText("GamePage.yellow_card"), Localization.GetText("GamePage.red_card"), Localization.GetText("GamePage.penalty_killed"), Localization.GetText("GamePage.penalty_missed"), Localization.GetText("GamePage.switch"), Localization.GetText("GamePage.substitute"), Localization.GetText("GamePage.cancel")}).Show();
			}
			else
			{
				// Other players lack codes 2 and 6.
				gameEventPopup?.SetList(new List<int>{1, 3, 4, 5, 7, 8, 9, 10}, new List<string>{Localization.GetText("GamePage.goal_scored"), Localization.GetText("GamePage.autogol_scored"), Localization.GetText("GamePage.yellow_card"), Localization.GetText("GamePage.red_card"), Localization.GetText("GamePage.penalty_missed"), Localization.GetText("GamePage.switch"), Localization.GetText("GamePage.substitute"), Localization.GetText("GamePage.cancel")}).Show();
			}
		}

		/// <summary>
		/// Codes match the label lists set in OnPlayerSelected; any code outside 1 to 9 is treated
		/// as cancel by the final branch.
		/// </summary>
		private async void OnGameEventSelected(int index)
		{
			if(index == 1)
			{
				// For goals the pick and the disabled buttons stay in place until the goal-type
				// and assist man steps finish.
				goalOnPopup?.OnItemSelected(this.OnGoalScoredSelected).Show();
			}
			else if(index == 2)
			{
				goalOnPopup?.OnItemSelected(this.OnGoalConcededSelected).Show();
			}
			else if(index == 3)
			{
				if(AppInstance.Instance.OnFieldPlayerPicked != null)
				{
					// Records an own goal by the picked player, not counted as scored (second
					// argument false).
					AppInstance.Instance.GameOngoing?.CreateGoal(GoalOn.Autogoal, false, AppInstance.Instance.OnFieldPlayerPicked.Id);
					AppInstance.Instance.OnFieldPlayerPicked = null;
					field?.RemoveSelections();
					UpdateScore();
					Toast?.SetText("GamePage.score_updated").Show();
					EnableButtons();
				}
			}
			else if(index == 4)
			{
				if(AppInstance.Instance.OnFieldPlayerPicked != null)
				{
					if(AppInstance.Instance.GameOngoing?.ActualFormation != null)
					{
						// The second argument of BookPlayer is false for code 4 (yellow card) and
						// true for code 5 (red card); the field is redrawn so the booking shows.
						AppInstance.Instance.GameOngoing.BookPlayer(AppInstance.Instance.OnFieldPlayerPicked.Id, false);
						AppInstance.Instance.OnFieldPlayerPicked = null;
						field?.RemoveSelections();
						field?.SetFormation(AppInstance.Instance.GameOngoing.ActualFormation);
						EnableButtons();
					}
				}
			}
			else if(index == 5)
			{
				if(AppInstance.Instance.OnFieldPlayerPicked != null)
				{
					if(AppInstance.Instance.GameOngoing?.ActualFormation != null)
					{
						AppInstance.Instance.GameOngoing.BookPlayer(AppInstance.Instance.OnFieldPlayerPicked.Id, true);
						AppInstance.Instance.OnFieldPlayerPicked = null;
						field?.RemoveSelections();
						field?.SetFormation(AppInstance.Instance.GameOngoing.ActualFormation);
						EnableButtons();
					}
				}
			}
			else if(index == 6)
			{
				// A penalty saved by the goalkeeper is recorded without a player id.
				AppInstance.Instance.GameOngoing?.AddPenatyKilled();
				field?.RemoveSelections();
				AppInstance.Instance.OnFieldPlayerPicked = null;
				Toast?.SetText("GamePage.action_saved").Show();
				EnableButtons();
			}
			else if(index == 7)
			{
				if(AppInstance.Instance.OnFieldPlayerPicked != null)
				{
					AppInstance.Instance.GameOngoing?.AddPenaltyMissed(AppInstance.Instance.OnFieldPlayerPicked.Id);
					field?.RemoveSelections();
					AppInstance.Instance.OnFieldPlayerPicked = null;
					Toast?.SetText("GamePage.action_saved").Show();
					EnableButtons();
				}
			}
			else if(index == 8)
			{
			}
			else if(index == 9)
			{
				// Any stale bench pick is cleared so that only a choice made on the bench page is
				// applied; the field pick stays set, and RefetchData performs the substitution on
				// return.
				AppInstance.Instance.OnBenchPlayerPicked = null;
				EnterOnPending(2);
				await Navigator.GoToPage(typeof(GameBenchPage));
				ExitFromPending();
			}
			else
			{
				field?.RemoveSelections();
				AppInstance.Instance.OnFieldPlayerPicked = null;
				EnableButtons();
			}
		}

		/// <summary>
		/// A scored goal is recorded at once with the picked player as scorer, then the assist man
		/// question follows; the pick stays set until OnAssistmanChoice or the assist man tap ends
		/// it.
		/// </summary>
		private void OnGoalScoredSelected(GoalOn g)
		{
			if(AppInstance.Instance.OnFieldPlayerPicked != null)
			{
				AppInstance.Instance.GameOngoing?.CreateGoal(g, true, AppInstance.Instance.OnFieldPlayerPicked.Id);
				assistmanPopup?.Show();
			}
		}

		private void OnGoalConcededSelected(GoalOn g)
		{
			// A conceded goal has no scorer on this side, so 0 is passed as the player id.
			AppInstance.Instance.GameOngoing?.CreateGoal(g, false, 0);
			field?.RemoveSelections();
			AppInstance.Instance.OnFieldPlayerPicked = null;
			UpdateScore();
			Toast?.SetText("GamePage.score_updated").Show();
			EnableButtons();
		}

		private void OnAssistmanChoice(bool withAssistman)
		{
			// Choosing an assist man only prompts; the next field tap goes to the assist man
			// branch of OnPlayerSelected as long as AssistmanMissing is set.
			if(withAssistman)
			{
				Toast?.SetText("GamePage.select_assistman").Show();
				return;
			}
			AppInstance.Instance.OnFieldPlayerPicked = null;
			if(AppInstance.Instance.GameOngoing != null)
			{
				// Clearing the flag here keeps later taps from being treated as assist man picks.
				AppInstance.Instance.GameOngoing.AssistmanMissing = false;
			}
			field?.RemoveSelections();
			UpdateScore();
			Toast?.SetText("GamePage.score_updated").Show();
			EnableButtons();
		}

		protected override void OnBottomButtonClick()
		{
			base.OnBottomButtonClick();
			otherOptionPopup?.Show();
		}

		private async void OnOtherOptionSelection(int index)
		{
			if(index == 1)
			{
				// An opposing own goal is recorded as scored for this side with no player id.
				AppInstance.Instance.GameOngoing?.CreateGoal(GoalOn.Autogoal, true, 0);
				UpdateScore();
				Toast?.SetText("GamePage.score_updated").Show();
			}
			else if(index == 2)
			{
				// Unlike the event popup's substitute path, only the field pick is cleared here;
				// the bench page works with no field player chosen.
				AppInstance.Instance.OnFieldPlayerPicked = null;
				EnterOnPending(2);
				await Navigator.GoToPage(typeof(GameBenchPage));
				ExitFromPending();
			}
			else if(index == 3)
			{
				EnterOnPending(2);
				await Navigator.GoToPage(typeof(GameHistoryPage));
				ExitFromPending();
			}
			else if(index == 4)
			{
				AppInstance.Instance.ReferenceItem = AppInstance.Instance.GameOngoing?.Game;
				EnterOnPending(2);
				await Navigator.GoToPage(typeof(NoteListPage));
				ExitFromPending();
			}
			else if(index == 5)
			{
				// Saving for later leaves the game in AppInstance and goes back one page for
				// restored games, three otherwise.
				EnterOnPending(2);
				if(AppInstance.Instance.GameOngoing?.GameRestored ?? false)
				{
					Navigator?.GoBack(1);
				}
				else
				{
					Navigator?.GoBack(3);
				}
				ExitFromPending();
			}
			else if(index == 6)
			{
				if(AppInstance.Instance.GameOngoing?.Game != null)
				{
					GameRequestor req = new GameRequestor();
					if(AppInstance.Instance.GameOngoing.Game.IsFriendly)
					{
						// Friendly games send no player summons (null); other games send
						// GetPlayerSummons().
						req.SendGameEventsAndSummons(AppInstance.Instance.GameOngoing.Game, AppInstance.Instance.GameOngoing.OwnTeamScore, AppInstance.Instance.GameOngoing.OpposingTeamScore, AppInstance.Instance.GameOngoing.GameEvents, null);
					}
					else
					{
						req.SendGameEventsAndSummons(AppInstance.Instance.GameOngoing.Game, AppInstance.Instance.GameOngoing.OwnTeamScore, AppInstance.Instance.GameOngoing.OpposingTeamScore, AppInstance.Instance.GameOngoing.GameEvents, AppInstance.Instance.GameOngoing.GetPlayerSummons());
					}
					EnterOnPending(2);
					// The request queued on req is only sent by FetchResponse; on a server error
					// the message is shown and the page stays, otherwise the game is removed and
					// navigation goes back as in option 5.
					await PostRequestor.Instance.FetchResponse(true);
					if(req.ServerError != null)
					{
						Toast?.SetText(req.ServerError).Show();
						ExitFromPending();
						ExitFromPending();
					}
					else
					{
						if(AppInstance.Instance.GameOngoing.GameRestored)
						{
							AppInstance.Instance.RemoveOnGoingGame();
							Navigator?.GoBack(1);
						}
						else
						{
							AppInstance.Instance.RemoveOnGoingGame();
							Navigator?.GoBack(3);
						}
						ExitFromPending();
					}
				}
			}
			else
			{
				EnterOnPending(2);
				// Deleting removes the ongoing game and returns one page.
				AppInstance.Instance.RemoveOnGoingGame();
				await Navigator.GoBack(1);
				ExitFromPending();
			}
		}

		protected override async Task FetchData()
		{
			await base.FetchData();
			// Marks the game as ongoing and fills the header, formation filter and field; the
			// filter's patterns are chosen by the number of on-field players.
			if(AppInstance.Instance.GameOngoing?.ActualFormation != null)
			{
				AppInstance.Instance.GameOngoing.Ongoing = true;
				UpdateScore();
				formationFilter?.SetList(GetFormationList(AppInstance.Instance.GameOngoing.ActualFormation.OnFieldPlayers.Count)).SetValue(AppInstance.Instance.GameOngoing.ActualFormation.Pattern);
				field?.SetFormation(AppInstance.Instance.GameOngoing.ActualFormation);
				header?.SetHomeTeamName(AppInstance.Instance.GameOngoing.HomeTeamName);
				header?.SetAwayTeamName(AppInstance.Instance.GameOngoing.AwayTeamName);
				if(AppInstance.Instance.GameOngoing.Competition != null)
				{
					header?.SetTournament(AppInstance.Instance.GameOngoing.Competition.Name);
				}
				header?.SetDate(AppInstance.Instance.GameOngoing.DateTime);
			}
			// Both picks are cleared and the buttons enabled on every load, so the page never
			// starts with a pending selection.
			AppInstance.Instance.OnFieldPlayerPicked = null;
			AppInstance.Instance.OnBenchPlayerPicked = null;
			EnableButtons();
		}

		/// <summary>
		/// Player counts 5, 7, 8 and 9 map to their own pattern lists; any other count, for example
		/// 6 or 10, falls back to the 11-player list. A new copy is returned each time.
		/// </summary>
		protected List<string> GetFormationList(int playerNumber)
		{
			if(playerNumber == 5)
			{
				return new List<string>(AppConfig.FRC.FORMATIONS_5);
			}
			else if(playerNumber == 7)
			{
				return new List<string>(AppConfig.FRC.FORMATIONS_7);
			}
			else if(playerNumber == 8)
			{
				return new List<string>(AppConfig.FRC.FORMATIONS_8);
			}
			else if(playerNumber == 9)
			{
				return new List<string>(AppConfig.FRC.FORMATIONS_9);
			}
			return new List<string>(AppConfig.FRC.FORMATIONS_11);
		}

		protected override async Task RefetchData()
		{
			await base.RefetchData();
			UpdateScore();
			// Both picks set means a substitution chosen on the bench page; if SubstitutePlayer
			// fails, both picks stay set and the buttons stay disabled.
			if(AppInstance.Instance.OnBenchPlayerPicked != null && AppInstance.Instance.OnFieldPlayerPicked != null)
			{
				if(AppInstance.Instance.GameOngoing?.ActualFormation != null)
				{
					if(AppInstance.Instance.GameOngoing.SubstitutePlayer(AppInstance.Instance.OnBenchPlayerPicked.Id, AppInstance.Instance.OnFieldPlayerPicked.Id))
					{
						AppInstance.Instance.OnBenchPlayerPicked = null;
						AppInstance.Instance.OnFieldPlayerPicked = null;
						field?.RemoveSelections();
						field?.SetFormation(AppInstance.Instance.GameOngoing.ActualFormation);
						EnableButtons();
					}
				}
			}
			else if(AppInstance.Instance.OnFieldPlayerPicked == null)
			{
				// With no pick pending the formation is redrawn, since pages such as the history
				// page can change it.
				if(AppInstance.Instance.GameOngoing?.ActualFormation != null)
				{
					field?.SetFormation(AppInstance.Instance.GameOngoing.ActualFormation);
					// An undone pattern change in the history brings the old pattern back.
					formationFilter?.SetValue(AppInstance.Instance.GameOngoing.ActualFormation.Pattern);
				}
			}
		}

		public override void Destroy()
		{
			base.Destroy();
		}
	}
}

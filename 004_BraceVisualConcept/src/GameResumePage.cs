/*
 * Shows a summary of the selected event as a game: a header with date, tournament, teams and
 * score, and a list that a toolbar filter switches between history (1), grades (2), man of the
 * match (3) and notes (4). FetchData downloads the game's review data, then RefreshData fills the
 * list from AppInstance according to the filter value. Only a played, non-friendly game offers
 * grades and MVP and gets a bottom button, which sends the grades and the chosen man of the match
 * to the server. Tapping a grade row calls IncreaseGrade on it; tapping the MVP row opens
 * MomPageSelection.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BraceUtils;
using BraceServerInterface;

namespace BraceVisualConcept;

public class GameResumePage : ListPage<Item>
{
	private IGamePageHeader header;
	/// <summary>
	/// Returns an empty title unless the game exists, was played and is not friendly, the same
	/// condition OnBottomButtonClick checks before saving.
	/// </summary>
	protected override string BottomButtonTitle
	{
		get
		{
			if (Game == null || Game.IsFriendly || !Game.WasPlayed)
				return string.Empty;
			return $"{nameof(GameResumePage)}.bottom_button";
		}
	}
	private IToolbarFilter<int> filter;
	
	/// <summary>
	/// The list is added by hand in DefinePage, after the header and its filter.
	/// </summary>
	protected override bool AddListAutomatically => false;

	/// <summary>
	/// Evaluated on every access, so it follows the current SelectedEvent; null when that event is
	/// not a GameItem.
	/// </summary>
	private GameItem? Game => AppInstance.Instance.SelectedEvent as GameItem;

	public GameResumePage(ViewElementCreator creator, INavigator navigator, Platforms platform)
		: base(creator, navigator, platform)
	{ }

	protected override void DefinePage()
	{
		base.DefinePage();

		header = AddViewElement<IGamePageHeader>().AddTopLeftIcon(BraceIcons.fa_angle_left, async () =>
		{
			EnterOnPending(2);
			await Navigator.GoBack();
			ExitFromPending();
		});
		filter = AddViewElement<IToolbarFilter<int>>().AddTitle($"{nameof(GameResumePage)}.options").OnItemSelected(async (item) =>
		{
			filter?.SetValue(item);
			// Notes open on their own page. Afterwards the filter of a played game returns to
			// history (1); an unplayed game lists only notes, so 4 stays.
			if (item == 4)
			{
				AppInstance.Instance.ReferenceItem = Game;
				EnterOnPending(2);
				await Navigator.GoToPage(typeof(NoteListPage));
				ExitFromPending();
				if (Game?.WasPlayed ?? false)
					filter?.SetValue(1);
			}
			else
			{
				// Values 1 to 3 only refill the list from data already held in AppInstance;
				// nothing is downloaded.
				EnterOnPending(1);
				await RefreshData();
				ExitFromPending();
			}
		});
		header.AddFilter(filter);
		AddList();

		// Played competitive game: all four views. Played friendly: history and notes. Unplayed or
		// missing game: notes only.
		if (Game != null && !Game.IsFriendly && Game.WasPlayed)
		{
			filter.SetList(
				new List<int>()
				{
					1, 2, 3, 4
				},
				new List<string>()
				{
					Localization.GetText($"{nameof(GameResumePage)}.history"),
					Localization.GetText($"{nameof(GameResumePage)}.grades"),
					Localization.GetText($"{nameof(GameResumePage)}.mvp"),
					Localization.GetText($"{nameof(GameResumePage)}.note")
				}
			);
		}
		else if (Game?.WasPlayed ?? false)
		{
			filter.SetList(
				new List<int>()
				{
					1, 4
				},
				new List<string>()
				{
					Localization.GetText($"{nameof(GameResumePage)}.history"),
					Localization.GetText($"{nameof(GameResumePage)}.note")
				}
			);
		}
		else
		{
			filter.SetList(
				new List<int>()
				{
					4
				},
				new List<string>()
				{
					Localization.GetText($"{nameof(GameResumePage)}.note")
				}
			);
		}
	}

	protected override ItemLayout<Item> DefineLayout(Item item)
	{
		var layout = base.DefineLayout(item);
		// Event rows replace the base layout with a wrapped GameEventLayout.
		if (item is GameEventItem gItem)
			return new GameEventLayout(gItem).Wrap();
		if (item is PlayerGradeItem gradeItem)
        {
            layout.Title = gradeItem.NameSurname;
            layout.IconVisible = true;
            layout.Icon = BraceIcons.fa_user;
            layout.Banners = [gradeItem.Grade.ToString()];
            layout.BannerColors = [];
            // Grade 0 means no grade and shows text instead of a number; otherwise the colour
            // steps up: under 6 red, exactly 6 amber, above 6 and under 9 green, 9 and over bright
            // green. For example 7 fails the first two tests and passes the under-9 one, giving
            // #61b861.
            if (gradeItem.Grade == 0)
            {
                layout.Banners[0] = Localization.GetText($"{nameof(GameResumePage)}.no_grade");
				layout.BannerColors.Add("#FFFFFF");
            }
            else if (gradeItem.Grade < 6)
                layout.BannerColors.Add("#ba4040");
            else if (gradeItem.Grade == 6)
                layout.BannerColors.Add("#b79640");
            else if (gradeItem.Grade < 9)
                layout.BannerColors.Add("#61b861");
            else
                layout.BannerColors.Add("#00e600");
			return layout;
        }
		// The MVP view fills the list with one PlayerItem, either the chosen man of the match or a
		// placeholder, and such rows get the gold MVP banner.
		if (item is PlayerItem pItem)
		{
			if (pItem != null)
			{
				layout = new PlayerLayout(pItem).Wrap();
				layout.Banners = [Localization.GetText($"{nameof(GameResumePage)}.mvp")];
				layout.BannerColors = ["#D4AF37"];
                layout.Icon = BraceIcons.fa_user;
            }
		}
        return layout;
	}

	protected override async void OnItemSelected(Item item)
	{
		base.OnItemSelected(item);
        if (item is PlayerGradeItem itemPlayer)
        {
            // SelectedPlayer is set from the row's PlayerId before the grade changes; List.Update
            // then redraws the row with its new banner.
            AppInstance.Instance.SelectedPlayer = AppInstance.Instance.GetPlayerById(itemPlayer.PlayerId);
			itemPlayer.IncreaseGrade();
			List?.Update();
        }
		else if (item is PlayerItem)
		{
			// Any PlayerItem row, the placeholder included, opens MomPageSelection, which writes
			// the choice into AppInstance.ManOfTheMatch.
			EnterOnPending(2);
			await Navigator.GoToPage(typeof(MomPageSelection));
			ExitFromPending();
		}
	}

	protected override async void OnBottomButtonClick()
	{
		base.OnBottomButtonClick();
		// The requestor's calls are sent when PostRequestor.Instance.FetchResponse runs, and the
		// outcome is read from req.ServerError afterwards.
		if (Game != null &&  !Game.IsFriendly && Game.WasPlayed)
		{
            GameReviewRequestor req = new();
            req.SetGame(Game);
            req.SendGrades(AppInstance.Instance.Grades);
            if (AppInstance.Instance.ManOfTheMatch != null)
            {
                req.SaveManOfTheMatch(AppInstance.Instance.ManOfTheMatch);
            }
			EnterOnPending(1);
            await PostRequestor.Instance.FetchResponse();
			ExitFromPending();
			if (req.ServerError != null)
			{
				Toast?.SetText(req.ServerError.ToString()).Show();
			}
			else
			{
				Toast?.SetText($"{nameof(GameResumePage)}.save_toast").Show();
			}
        }
	}

	protected override async Task FetchData()
	{
		await base.FetchData();
		if (Game != null)
		{
            GameReviewRequestor req = new();
            req.SetGame(Game);
            req.DownloadData();
            await PostRequestor.Instance.FetchResponse();
			// A download error is only toasted: the list and header are still filled from whatever
			// AppInstance holds.
			if (req.ServerError != null)
			{
				Toast?.SetText(req.ServerError.ToString()).Show();
			}
			await RefreshData();

			header?.SetDate(Game.DateTime);
			TournamentItem? tournament = AppInstance.Instance.GetTournamentById(Game.TournamentID);
			header?.SetTournament(tournament == null ? string.Empty : tournament.Name);
			header?.SetHomeTeamName(Game.HomeTeamName);
			header?.SetAwayTeamName(Game.AwayTeamName);
			if (Game.WasPlayed)
			{
				header?.SetHomeScore(Game.HomeTeamScore.ToString());
				header?.SetAwayScore(Game.AwayTeamScore.ToString());
			}
			else
			{
				header?.SetHomeScore("?");
				header?.SetAwayScore("?");
			}
		}
	}

	protected override async Task RefetchData()
	{
		// Rebuilds the list from AppInstance without downloading again.
		await base.RefetchData();
		await RefreshData();
	}

	/// <summary>
	/// Filter value 4, or no value, matches no branch and leaves the list unchanged; the work is
	/// synchronous, so a completed task is returned.
	/// </summary>
	private Task RefreshData()
	{
		if (filter?.GetValue() == 1)
		{
			// Events and grades are copied into new List<Item> instances so they fit the list's
			// element type.
			List?.SetList(new List<Item>(AppInstance.Instance.GameEvents));
		}
		else if (filter?.GetValue() == 2)
        {
			List?.SetList(new List<Item>(AppInstance.Instance.Grades));
        }
		else if (filter?.GetValue() == 3)
		{
			if (AppInstance.Instance.ManOfTheMatch == null)
			{
				// With no man of the match, a placeholder whose surname is the selection page
				// title is shown; tapping it opens that page.
				List?.SetList([new PlayerItem() { Surname = Localization.GetText($"{nameof(MomPageSelection)}.title"), Name = "" }]);
			}
			else
			{
				List?.SetList([AppInstance.Instance.ManOfTheMatch]);
			}
		}
		return Task.CompletedTask;
	}
}

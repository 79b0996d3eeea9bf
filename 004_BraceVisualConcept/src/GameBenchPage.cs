/*
 * Shows the bench players of the ongoing game's current formation, sorted, and lets the user
 * either pick one for a substitution or give one a card. When an on-field player has already been
 * picked (OnFieldPlayerPicked is set), tapping a bench player stores it in OnBenchPlayerPicked and
 * navigates back; red-booked players are refused with a toast. Otherwise tapping stores the player
 * and opens the card popup, whose choice books that player and then clears OnBenchPlayerPicked.
 * FetchData and the popup both rebuild the list from ActualFormation.OnBenchPlayers, so the card
 * icons always reflect the game's bookings.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BraceUtils;

namespace BraceVisualConcept;

public class GameBenchPage : BasePlayerListPage
{
	protected override string PageName => "BenchPage.title";
	private IListPopup<int> cardPopup;

	public GameBenchPage(ViewElementCreator creator, INavigator navigator, Platforms platform)
		: base(creator, navigator, platform)
	{ }

	protected override void DefinePage()
	{
		base.DefinePage();
		// Values 1, 2 and 3 pair by position with the yellow, red and cancel labels, and the
		// handler below tests those numbers, so both lists must keep the same order.
		cardPopup = AddPopup<IListPopup<int>>().
			SetList(new List<int>() {1, 2, 3}, new List<string>()
			{
				Localization.GetText("BenchPage.add_yellow_card"),
				Localization.GetText("BenchPage.add_red_card"),
				Localization.GetText("Common.cancel"),
			}).
			OnItemSelected((int item) =>
			{
				// Item 1 books a yellow card (second argument false) and item 2 a red one (true);
				// either needs the bench player that OnItemSelected stored before opening the
				// popup.
				if (item == 1 && AppInstance.Instance.OnBenchPlayerPicked != null)
				{
					if (AppInstance.Instance.GameOngoing?.ActualFormation != null)
					{
						AppInstance.Instance.GameOngoing.BookPlayer(AppInstance.Instance.OnBenchPlayerPicked.Id, false);
						AppInstance.Instance.OnBenchPlayerPicked = null;
						// The list is rebuilt after booking so the new card icon appears; copying
						// into a PlayerItem list lets it be sorted and passed to SetList as the
						// base type.
						List<PlayerItem> onBenchPlayers = [];
						foreach (FormationPlayerItem p in AppInstance.Instance.GameOngoing.ActualFormation.OnBenchPlayers)
							onBenchPlayers.Add(p);
						onBenchPlayers.Sort();
						List?.SetList(onBenchPlayers);
						return;
					}
				}
				else if (item == 2 && AppInstance.Instance.OnBenchPlayerPicked != null)
				{
					if (AppInstance.Instance.GameOngoing?.ActualFormation != null)
					{
						AppInstance.Instance.GameOngoing.BookPlayer(AppInstance.Instance.OnBenchPlayerPicked.Id, true);
						AppInstance.Instance.OnBenchPlayerPicked = null;
						List<PlayerItem> onBenchPlayers = [];
						foreach (FormationPlayerItem p in AppInstance.Instance.GameOngoing.ActualFormation.OnBenchPlayers)
							onBenchPlayers.Add(p);
						onBenchPlayers.Sort();
						List?.SetList(onBenchPlayers);
						return;
					}
				}
				// Cancel, or no ongoing game or formation, books nobody but still clears the
				// stored player so no stale pick is left in AppInstance.
				AppInstance.Instance.OnBenchPlayerPicked = null;
				return;
			});
	}

	protected override ItemLayout<PlayerItem> DefineLayout(PlayerItem item)
	{
		ItemLayout<PlayerItem> layout = base.DefineLayout(item);
		// Red is applied after yellow, so a player with both flags shows the red colour and also
		// loses the left swipe.
		if (item is FormationPlayerItem fItem)
		{
			if (fItem.IsYellowBooked)
			{
				layout.ImageVisible = false;
				layout.IconVisible = true;
				layout.Icon = BraceIcons.fa_square_o;
				layout.IconColor = "#cccc00";
			}
			if (fItem.IsRedBooked)
			{
				layout.ImageVisible = false;
				layout.IconVisible = true;
				layout.Icon = BraceIcons.fa_square_o;
				layout.IconColor = "#e63900";
				layout.WithLeftSwipe = false;
			}
		}
		return layout;
	}

	
	protected override void OnItemSelected(PlayerItem item)
	{
		base.OnItemSelected(item);
        if (AppInstance.Instance.OnFieldPlayerPicked != null)
        {
            // In substitution mode a non-formation item or a red-booked player cannot come on, so
            // only a toast is shown and nothing is stored.
            if (item is not FormationPlayerItem pickedItem || pickedItem.IsRedBooked)
            {
                Toast?.SetText("BenchPage.error_toast").Show();
                return;
            }
			// The pick stays in AppInstance after GoBack; this page does not clear it.
			AppInstance.Instance.OnBenchPlayerPicked = pickedItem;
            Navigator?.GoBack();
        }
        else
        {
			// Red-booked players open no card popup, so they cannot be booked again.
			if (item is FormationPlayerItem fItem && !fItem.IsRedBooked && AppInstance.Instance.OnFieldPlayerPicked == null)
			{
				AppInstance.Instance.OnBenchPlayerPicked = fItem;
				cardPopup?.Show();
			}
		}
	}

	protected override async Task FetchData()
	{
		await base.FetchData();
		// With no ongoing game or formation the list keeps whatever base.FetchData left.
		if (AppInstance.Instance.GameOngoing?.ActualFormation != null)
		{
			List<PlayerItem> onBenchPlayers = [];
			foreach (FormationPlayerItem p in AppInstance.Instance.GameOngoing.ActualFormation.OnBenchPlayers)
				onBenchPlayers.Add(p);
			onBenchPlayers.Sort();
			List?.SetList(onBenchPlayers);
		}
	}
}

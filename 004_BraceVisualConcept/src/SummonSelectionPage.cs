/*
 * Lets the user mark bench players as summoned by toggling a green check circle on each row, then
 * passes every selectable item, marked or not, to GameOngoing.SetSummons and opens GamePage. The
 * list is loaded from GetSummonsOnBench on both first load and return.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BraceServerInterface;
using BraceUtils;

namespace BraceVisualConcept
{
	public class SummonSelectionPage : BasePlayerListPage
	{
		protected override string PageName => "SummonSelectionPage.title";

		protected override string BottomButtonTitle => "SummonSelectionPage.bottom_button";

		protected override string InfoMessage => "SummonSelectionPage.info_dialog";

		public SummonSelectionPage(ViewElementCreator creator, INavigator navigator, Platforms platform): base(creator, navigator, platform)
        {
            
        }

		protected override void DefinePage()
		{
			base.DefinePage();
		}

		protected override ItemLayout<PlayerItem> DefineLayout(PlayerItem item)
		{
			ItemLayout<PlayerItem> layout = base.DefineLayout(item);
			layout.CircleColor = "#00ff00";
			layout.CircleText = "✓";
			// The check circle is shown only for selectable items whose Selected flag is set.
			if(item is PlayerSelectableItem selectable && selectable.Selected)
			{
				layout.CircleVisible = true;
			}
			else
			{
				layout.CircleVisible = false;
			}

			if(item is PlayerSelectableItem bookable)
			{
				// A yellow booking takes precedence over a red one when both are set; in either
				// case the player's image is replaced by a coloured square icon.
				if(bookable.IsYellowBooked)
				{
					layout.ImageVisible = false;
					layout.IconVisible = true;
					layout.Icon = BraceIcons.fa_square_o;
					layout.IconColor = "#cccc00";
				}
				else if(bookable.IsRedBooked)
				{
					layout.ImageVisible = false;
					layout.IconVisible = true;
					layout.Icon = BraceIcons.fa_square_o;
					layout.IconColor = "#e63900";
				}
			}
			return layout;
		}

		protected override void OnItemSelected(PlayerItem item)
		{
			base.OnItemSelected(item);
			if(item is PlayerSelectableItem selectable)
			{
				// Each tap flips the flag and redraws the list so the circle follows it.
				selectable.Selected = ! selectable.Selected;
				List?.Update();
			}
		}

		protected override async void OnBottomButtonClick()
		{
			base.OnBottomButtonClick();
			List<PlayerSelectableItem> summons = new List<PlayerSelectableItem>();
			if(List != null)
			{
				// Items of other types are skipped; selected and unselected items are both passed,
				// each carrying its own Selected flag.
				foreach(PlayerItem item in List.GetList())
				{
					if(item is PlayerSelectableItem selectable)
					{
						summons.Add(selectable);
					}
				}
			}
			AppInstance.Instance.GameOngoing?.SetSummons(summons);
			EnterOnPending(2);
			await Navigator.GoToPage(typeof(GamePage));
			ExitFromPending();
		}

		protected override async Task FetchData()
		{
			await base.FetchData();
			if(AppInstance.Instance.GameOngoing != null)
			{
				List?.SetList(AppInstance.Instance.GameOngoing.GetSummonsOnBench());
			}
		}

		protected override async Task RefetchData()
		{
			await base.RefetchData();
			if(AppInstance.Instance.GameOngoing != null)
			{
				List?.SetList(AppInstance.Instance.GameOngoing.GetSummonsOnBench());
			}
		}
	}
}

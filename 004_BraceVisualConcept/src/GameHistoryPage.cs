/*
 * Lists the ongoing game's events, drawing each with GameEventLayout, and uses the bottom button
 * to remove the most recent one. After a deletion or fetch the list is reset straight from
 * GameOngoing.GameEvents.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BraceUtils;

namespace BraceVisualConcept;

public class GameHistoryPage : ListPage<GameEventItem>
{
	protected override string PageName { get => $"{nameof(GameHistoryPage)}.title";  }
	protected override string BottomButtonTitle { get => $"{nameof(GameHistoryPage)}.bottom_button";  }

	public GameHistoryPage(ViewElementCreator creator, INavigator navigator, Platforms platform)
		: base(creator, navigator, platform)
	{ }

	protected override void DefinePage()
	{
		base.DefinePage();
	}

	protected override ItemLayout<GameEventItem> DefineLayout(GameEventItem item)
	{
		return new GameEventLayout(item);
	}

	protected override void OnBottomButtonClick()
	{
		base.OnBottomButtonClick();
		if (AppInstance.Instance.GameOngoing != null)
		{
			// Deleting first means the reset list already lacks the removed event; with no ongoing
			// game the button does nothing beyond the base call.
			AppInstance.Instance.GameOngoing.DeleteLastEvent();
			List?.SetList(AppInstance.Instance.GameOngoing.GameEvents);
		}
	}

	protected override async Task FetchData()
	{
		await base.FetchData();
		if (AppInstance.Instance.GameOngoing != null)
			List?.SetList(AppInstance.Instance.GameOngoing.GameEvents);
	}
}

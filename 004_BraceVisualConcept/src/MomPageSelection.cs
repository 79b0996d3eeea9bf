/*
 * Lets the user choose the man of the match from squad players who have a grade entry, sorted.
 * Choosing stores the player in AppInstance.ManOfTheMatch and goes back.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BraceUtils;

namespace BraceVisualConcept;

public class MomPageSelection : BasePlayerListPage
{
	protected override string PageName => $"{nameof(MomPageSelection)}.title";
    public MomPageSelection(ViewElementCreator creator, INavigator navigator, Platforms platform) 
		: base(creator, navigator, platform)
    { }

    protected override void OnItemSelected(PlayerItem item)
    {
        base.OnItemSelected(item);
		AppInstance.Instance.ManOfTheMatch = item;
		Navigator?.GoBack();
    }

    protected override async Task FetchData()
    {
        await base.FetchData();
		List<PlayerItem> mom = [];
		foreach (PlayerGradeItem g in AppInstance.Instance.Grades)
		{
			// Grade entries whose PlayerId is not in the squad are skipped.
			PlayerItem? p = AppInstance.Instance.GetPlayerInSquadById(g.PlayerId);
			if (p != null)
				mom.Add(p);
		}
		mom.Sort();
		List?.SetList(mom);
    }
}

/*
 * Lists the notes attached to AppInstance.ReferenceItem and opens NoteCreationPage for editing
 * (tap) or creating (bottom button), using SelectedNote to tell that page which mode to use. A
 * left swipe stores the note and opens a confirmation popup whose OK deletes it on the server. The
 * list always shows AppInstance.Notes and is sorted on fetch and refetch.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BraceUtils;
using BraceServerInterface;

namespace BraceVisualConcept;

public class NoteListPage : ListPage<NoteItem>
{
	private IBinaryPopup deletePopup;
	protected override string PageName => $"{nameof(NoteListPage)}.title";
	protected override string BottomButtonTitle => $"{nameof(NoteListPage)}.bottom_button";

	public NoteListPage(ViewElementCreator creator, INavigator navigator, Platforms platform)
		: base(creator, navigator, platform)
	{ }

	protected override void DefinePage()
	{
		deletePopup = AddPopup<IBinaryPopup>().
			SetOkMessage($"{nameof(NoteListPage)}.delete_ok").
			SetCancelMessage("Common.cancel").
			OnOkClicked(async () =>
			{
				// The note comes from OnItemLeftSwiped; without one OK does nothing.
				if (AppInstance.Instance.SelectedNote == null)
					return;
				NotesRequestor req = new();
				req.DeleteNote(AppInstance.Instance.SelectedNote);
				EnterOnPending(1);
				await PostRequestor.Instance.FetchResponse();
				if (req.ServerError != null)
				{
					Toast?.SetText(req.ServerError.ToString()).Show();
				}
				else
				{
					// After a successful delete the list is reset from AppInstance.Notes without
					// sorting again.
					List?.SetList(AppInstance.Instance.Notes);
				}
				ExitFromPending();
			});
		
		base.DefinePage();
	}

	protected override ItemLayout<NoteItem> DefineLayout(NoteItem item)
	{
		return new NoteLayout(item);
	}

	protected override async void OnItemSelected(NoteItem item)
	{
		base.OnItemSelected(item);
		AppInstance.Instance.SelectedNote = item;
		EnterOnPending(2);
		await Navigator.GoToPage(typeof(NoteCreationPage));
		ExitFromPending();
	}

	protected override void OnItemLeftSwiped(NoteItem item)
	{
		base.OnItemLeftSwiped(item);
		AppInstance.Instance.SelectedNote = item;
		deletePopup?.Show();
	}

	protected override async void OnBottomButtonClick()
	{
		base.OnBottomButtonClick();
		// A null SelectedNote makes NoteCreationPage create a new note instead of editing one.
		AppInstance.Instance.SelectedNote = null;
		EnterOnPending(2);
		await Navigator.GoToPage(typeof(NoteCreationPage));
		ExitFromPending();
	}

	protected override async Task FetchData()
	{
		await base.FetchData();
		// Without a ReferenceItem nothing is downloaded and the list keeps its previous contents.
		if (AppInstance.Instance.ReferenceItem == null)
			return;
		NotesRequestor req = new();
		req.DownloadNotes(AppInstance.Instance.ReferenceItem);
		await PostRequestor.Instance.FetchResponse();
		if (req.ServerError != null)
		{
			// A download error is only toasted; AppInstance.Notes is still sorted and shown.
			Toast?.SetText(req.ServerError.ToString()).Show();
		}
		AppInstance.Instance.Notes.Sort();
		List?.SetList(AppInstance.Instance.Notes);
	}

	protected override async Task RefetchData()
	{
		await base.RefetchData();
		// Sorts and shows the local notes without downloading again.
		AppInstance.Instance.Notes.Sort();
		List?.SetList(AppInstance.Instance.Notes);
	}
}

/*
 * Form for creating a note or editing AppInstance.SelectedNote, with title, content and image
 * fields, each tagged with a PostKey for the form data. When SelectedNote is set, FetchData
 * downloads its content and fills the fields, going back on a server error; otherwise the empty
 * form creates a note attached to ReferenceItem. Saving reports form errors found while building
 * the request before anything is sent.
 */
using System;
using System.Threading.Tasks;
using BraceUtils;
using BraceServerInterface;

namespace BraceVisualConcept;

public class NoteCreationPage : FormPage
{
	protected override string PageName => $"{nameof(NoteCreationPage)}.title";
	protected override string BottomButtonTitle => $"{nameof(NoteCreationPage)}.button";
	private ITextInput iTitle;
	private ITextEditor iContent;
	private IImagePicker iImage;

	public NoteCreationPage(ViewElementCreator creator, INavigator navigator, Platforms platform)
		: base(creator, navigator, platform)
	{ }

	protected override void DefinePage()
	{
		base.DefinePage();
		StartSection($"{nameof(NoteCreationPage)}.note_details", BraceIcons.fa_file_text_o);
		iTitle = AddViewElement<ITextInput>().
			SetTitle($"{nameof(NoteCreationPage)}.note_title").
			SetPlaceholder($"{nameof(NoteCreationPage)}.note_title_hint").
			SetLimit(AppConfig.NCR.NOTE_TITLE_MAX_LENGTH);
		iTitle.PostKey = "TITLE";

		iContent = AddViewElement<ITextEditor>().
			SetTitle($"{nameof(NoteCreationPage)}.note_content").
			SetPlaceholder($"{nameof(NoteCreationPage)}.note_content_hint").
			SetLimit(AppConfig.NCR.NOTE_CONTENT_MAX_LENGTH);
		iContent.PostKey = "CON";
		iImage = AddViewElement<IImagePicker>().
			SetTitle($"{nameof(NoteCreationPage)}.note_image");
		iImage.PostKey = "IMAGE";
	}

	protected override async Task FetchData()
	{
		await base.FetchData();
		// A null SelectedNote means creation mode, so nothing is loaded.
		if (AppInstance.Instance.SelectedNote != null)
		{
			NotesRequestor req = new();
			req.GetContent(AppInstance.Instance.SelectedNote);
			await PostRequestor.Instance.FetchResponse();
			if (req.ServerError != null)
			{
				Toast?.SetText(req.ServerError.ToString()).Show();
				EnterOnPending(2);
				await Navigator.GoBack();
				ExitFromPending();
			}
			else
			{
				iTitle?.SetText(AppInstance.Instance.SelectedNote.Title);
				iContent?.SetText(AppInstance.Instance.SelectedNote.Content);
				iImage?.SetImage(AppInstance.Instance.SelectedNote.Image);
			}
		}
	}

    protected override async void OnBottomButtonClick()
    {
        base.OnBottomButtonClick();
		ClearErrors();
		NotesRequestor req = new();
        if (AppInstance.Instance.SelectedNote == null)
		{
			// Creating needs a ReferenceItem to attach the note to; without one the click only
			// clears the errors.
			if (AppInstance.Instance.ReferenceItem == null)
				return;
			req.CreateNote(GetFormDictionary(), AppInstance.Instance.ReferenceItem);
		}
		else
			req.EditNote(GetFormDictionary(), AppInstance.Instance.SelectedNote);
		// FormErrors are filled while the request is built, so they are shown without contacting
		// the server.
		if (req.FormErrors.Count > 0)
		{
			ShowErrors(req.FormErrors);
		}
		else
		{
			EnterOnPending(2);
			await PostRequestor.Instance.FetchResponse();
			if (req.ServerError != null)
			{
				Toast?.SetText(req.ServerError.ToString()).Show();
				ExitFromPending();
				ExitFromPending();
			}
			else
			{
                // SelectedNote is cleared before going back, so the page opens in creation mode
                // next time unless the list sets it again.
                AppInstance.Instance.SelectedNote = null;
				await Navigator.GoBack();
				ExitFromPending();
			}
		}
    }
}

/*
 * Form for adding a player to AppInstance.SelectedTeam, with image, name, surname, birthday, sex
 * and position fields, each tagged with a PostKey. On submit the form data goes into a
 * PlayersRequestor; form errors, or a server error already set while building, are shown without
 * sending. Otherwise the request is sent and, on success, a toast matching the chosen sex appears
 * and every form element is cleared, ready for another player.
 */
using System;
using System.Collections.Generic;
using BraceUtils;
using BraceServerInterface;

namespace BraceVisualConcept;

public class PlayerCreationPage : FormPage
{
	/// <summary>
	/// Kept as a field because its value picks the success toast.
	/// </summary>
	private ISelector<Sex> sexSelector;
	protected override string PageName => "PlayerCreation.title";
	protected override string BottomButtonTitle => "PlayerCreation.button_text1";
	protected override string InfoMessage => "PlayerCreation.info_dialog";

	public PlayerCreationPage(ViewElementCreator creator, INavigator navigator, Platforms platform)
		: base(creator, navigator, platform)
	{ }

	protected override void DefinePage()
	{
		base.DefinePage();
		StartSection($"{nameof(PlayerCreationPage)}.section", BraceIcons.fa_user);
		AddViewElement<IImagePicker>().
			SetTitle("PlayerCreation.image_title").
			PostKey = "IMAGE";
		AddViewElement<ITextInput>().
			SetTitle($"{nameof(PlayerCreationPage)}.name").
			SetPlaceholder($"{nameof(PlayerCreationPage)}.name_hint").
			SetLimit(AppConfig.PRC.PLAYER_NAME_MAX_LENGTH).
			PostKey = "NAME";
		AddViewElement<ITextInput>().
			SetTitle($"{nameof(PlayerCreationPage)}.surname").
			SetPlaceholder($"{nameof(PlayerCreationPage)}.surname_hint").
			SetLimit(AppConfig.PRC.PLAYER_SURNAME_MAX_LENGTH).
			PostKey = "SUR";
		AddViewElement<IDateTimePicker>().
			SetTitle($"{nameof(PlayerCreationPage)}.birthday").
			SetDatePickering().
			PostKey = "BIR";
		sexSelector = AddViewElement<ISelector<Sex>>().
			SetTitle($"{nameof(PlayerCreationPage)}.sex_hint").
			SetPlaceholder($"Common.select").
			SetList(new List<Sex>(Enum.GetValues<Sex>()), Localization.GetEnumerator<Sex>());
		sexSelector.PostKey = "SEX";
		AddViewElement<ISelector<Positions>>().
			SetTitle($"{nameof(PlayerCreationPage)}.position").
			SetPlaceholder($"Common.select").
			SetList(new List<Positions>(Enum.GetValues<Positions>()), Localization.GetEnumerator<Positions>()).
			PostKey = "POS";
		EndSection();
	}

    protected override async void OnBottomButtonClick()
    {
        base.OnBottomButtonClick();
		ClearErrors();
		// With no selected team nothing is submitted.
		if (AppInstance.Instance.SelectedTeam == null)
			return;
		PlayersRequestor req = new PlayersRequestor().CreatePlayer(GetFormDictionary(), true, AppInstance.Instance.SelectedTeam.Id);
		// Errors found while building the request are checked before FetchResponse, so invalid
		// input never reaches the server.
		if (req.FormErrors.Count > 0)
		{
			ShowErrors(req.FormErrors);
		}
		else if (!String.IsNullOrEmpty(req.ServerError))
		{
			Toast?.SetText(req.ServerError.ToString()).Show();
		}
		else
		{
			EnterOnPending(1);
			await PostRequestor.Instance.FetchResponse();
			ExitFromPending();
			if (req.ServerError != null)
			{
				Toast?.SetText(req.ServerError.ToString()).Show();
			}
			else
			{
				if (sexSelector != null)
				{
					// Any value other than Male gets the _f toast.
					if ((Sex)sexSelector.GetData() == Sex.Male)
					{
						Toast?.SetText("PlayerCreation.toast_m").Show();
					}
					else
					{
						Toast?.SetText("PlayerCreation.toast_f").Show();
					}
					// Fields are cleared only after a successful save, and only when sexSelector
					// exists.
					foreach (IViewElement element in ViewElements)
					{
						if (element is IFormElement fElement)
							fElement.ClearData();
					}
				}
			}
		}
    }
}

/*
 * Lets the user edit the player held in AppInstance.Instance.SelectedPlayer through a form
 * prefilled with that player's data. DefinePage builds one section of inputs, each tagged with a
 * PostKey. The bottom button turns the form into an edit request through GetFormDictionary.
 * Validation errors found while the request is built are shown on the form before anything is
 * sent. Only a request without errors goes through the shared PostRequestor, and the page is held
 * pending while it waits.
 */
using BraceUtils;
using BraceServerInterface;


namespace BraceVisualConcept
{
    public class PlayerEditPage : FormPage
    {
        #region DEFINITION
        protected override string PageName => "PlayerCreation.title";
        protected override string BottomButtonTitle => "PlayerCreation.button_text2";
        protected override string InfoMessage => "PlayerCreation.info_dialog";

        public PlayerEditPage(ViewElementCreator creator, INavigator navigator, Platforms platform) : base(creator, navigator, platform) { }

        protected override void DefinePage()
        {
            base.DefinePage();
            // With no selected player the base page is still defined but no inputs are added, so
            // the form stays empty.
            if (AppInstance.Instance.SelectedPlayer == null) return;

            this.StartSection("PlayerCreation.section", BraceIcons.fa_info_circle);

            // Each input is prefilled from the selected player and carries a short PostKey that
            // tags its value for GetFormDictionary.
            this.AddViewElement<ITextInput>().SetTitle("PlayerCreation.name").SetPlaceholder("PlayerCreation.name_hint")
                .SetLimit(AppConfig.PRC.PLAYER_NAME_MAX_LENGTH).SetText(AppInstance.Instance.SelectedPlayer.Name).PostKey = "NAME";
            this.AddViewElement<ITextInput>().SetTitle("PlayerCreation.surname").SetPlaceholder("PlayerCreation.surname_hint")
                .SetLimit(AppConfig.PRC.PLAYER_SURNAME_MAX_LENGTH).SetText(AppInstance.Instance.SelectedPlayer.Surname).PostKey = "SUR";
            this.AddViewElement<IDateTimePicker>().SetTitle("PlayerCreation.birthday").SetDatePickering()
                .SetDateTime(AppInstance.Instance.SelectedPlayer.Birthday).PostKey = "BIR";
            // The selector lists every Sex value with its localized name and starts on the
            // player's current value.
            this.AddViewElement<ISelector<Sex>>().SetTitle("PlayerCreation.sex_hint").SetPlaceholder("Common.select")
                .SetList(new List<Sex>(Enum.GetValues<Sex>()), Localization.GetEnumerator<Sex>()).SetValue(AppInstance.Instance.SelectedPlayer.Sex).PostKey = "SEX";

            this.AddViewElement<ISelector<Positions>>().SetTitle("PlayerCreation.position").SetPlaceholder("Common.select")
                .SetList(new List<Positions>(Enum.GetValues<Positions>()), Localization.GetEnumerator<Positions>()).SetValue(AppInstance.Instance.SelectedPlayer.Position).PostKey = "POS";
            // Height and weight go into number-typing text inputs as text made with the default
            // ToString, so they are edited as strings.
            this.AddViewElement<ITextInput>().SetTitle("PlayerCreation.height").SetPlaceholder("PlayerCreation.height_hint")
                .SetNumberTyping().SetText(AppInstance.Instance.SelectedPlayer.Height.ToString()).PostKey = "H";
            this.AddViewElement<ITextInput>().SetTitle("PlayerCreation.weight").SetPlaceholder("PlayerCreation.weight_hint")
                .SetNumberTyping().SetText(AppInstance.Instance.SelectedPlayer.Weight.ToString()).PostKey = "W";

            this.EndSection();
        }

        protected override async void OnBottomButtonClick()
        {
            base.OnBottomButtonClick();
            // Errors from an earlier attempt are cleared before the new request is checked.
            this.ClearErrors();
            // EditPlayer runs as the requestor is created, so FormErrors and ServerError can
            // already be filled here, before any response is fetched.
            PlayersRequestor req = new PlayersRequestor().EditPlayer(this.GetFormDictionary());
            // Form errors take priority: they are shown on the inputs and nothing is sent.
            if (req.FormErrors.Count > 0)
            {
                this.ShowErrors(req.FormErrors);
            }
            else if (!string.IsNullOrEmpty(req.ServerError))
            {
                this.Toast?.SetText(req.ServerError.ToString()).Show();
            }
            else
            {
                // Only now is the request sent. ServerError is checked again after the await
                // because the response may set it.
                this.EnterOnPending(1);
                await PostRequestor.Instance.FetchResponse();
                this.ExitFromPending();

                if (req.ServerError != null)
                {
                    this.Toast?.SetText(req.ServerError.ToString()).Show();
                }
                else
                {
                    this.Toast?.SetText("PlayerCreation.toast_save").Show();
                }
            }
        }
        #endregion
    }
}

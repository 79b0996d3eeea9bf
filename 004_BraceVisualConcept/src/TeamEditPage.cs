/*
 * Shows the selected team's logo and name in an editable form and sends the changes through
 * TeamRequestor. With no selected team, the picker gets an empty byte array and the name an empty
 * string. Unlike team creation, a successful save stays on the page and shows a success toast.
 */
using BraceUtils;
using BraceServerInterface;

namespace BraceVisualConcept
{
    public class TeamEditPage : FormPage
    {
        protected override string PageName { get { return "TeamEditPage.title"; } }
        protected override string BottomButtonTitle { get { return "TeamEditPage.button_text"; } }

        public TeamEditPage(ViewElementCreator creator, INavigator navigator, Platforms platform)
            : base(creator, navigator, platform) { }

        protected override void DefinePage()
        {
            base.DefinePage();
            sectionInUse = AddViewElement<ISectionBlock>();

            var team = AppInstance.Instance.SelectedTeam;
            byte[] logo = new byte[0];
            string name = string.Empty;
            if (team != null)
            {
                logo = team.Logo;
                name = team.Name;
            }

            AddViewElement<IImagePicker>()
                .SetTitle("TeamEditPage.logo_title")
                .SetImage(logo)
                .PostKey = "LOGO";
            AddViewElement<ITextInput>()
                .SetTitle("TeamEditPage.name")
                .SetPlaceholder("TeamEditPage.name_hint")
                .SetText(name)
                .SetLimit(AppConfig.TRC.TEAM_NAME_MAX_LENGTH)
                .PostKey = "NAME";
        }

        protected override async void OnBottomButtonClick()
        {
            base.OnBottomButtonClick();
            ClearErrors();

            // Field errors are shown per element and stop the save. A ServerError already set on
            // the request is toasted and nothing is sent.
            var req = new TeamRequestor().EditTeam(GetFormDictionary());
            if (req.FormErrors.Count > 0)
            {
                ShowErrors(req.FormErrors);
                return;
            }
            if (!string.IsNullOrEmpty(req.ServerError))
            {
                Toast?.SetText(req.ServerError.ToString()).Show();
                return;
            }

            EnterOnPending(1);
            await PostRequestor.Instance.FetchResponse(true);
            // The pending state is left whether or not the save failed. After the fetch, any
            // non-null ServerError counts as failure, even an empty one; otherwise the success
            // toast is shown.
            ExitFromPending();
            if (req.ServerError != null)
            {
                Toast?.SetText(req.ServerError.ToString()).Show();
            }
            else
            {
                Toast?.SetText("TeamEditPage.success_toast").Show();
            }
        }
    }
}

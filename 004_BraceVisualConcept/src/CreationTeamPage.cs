/*
 * Collects a logo, a name and a start date in one form section and asks TeamRequestor to create a
 * team from the values under each element's PostKey. The request is checked locally first. Only
 * when it has neither form errors nor a server error is it sent through PostRequestor, and on
 * success the page goes back one step.
 */
using BraceUtils;
using BraceServerInterface;

namespace BraceVisualConcept
{
    public class CreationTeamPage : FormPage
    {
        protected override string PageName { get { return "TeamCreationPage.title"; } }
        protected override string BottomButtonTitle { get { return "TeamCreationPage.button_text"; } }
        protected override string InfoMessage { get { return "TeamCreationPage.creation_team_info_dialog"; } }

        public CreationTeamPage(ViewElementCreator creator, INavigator navigator, Platforms platform)
            : base(creator, navigator, platform) { }

        protected override void DefinePage()
        {
            base.DefinePage();

            StartSection("TeamCreationPage.basic_info_title", BraceIcons.fa_book);
            AddViewElement<IImagePicker>()
                .SetTitle("TeamCreationPage.logo_title")
                .PostKey = "LOGO";
            AddViewElement<ITextInput>()
                .SetTitle("TeamCreationPage.name")
                .SetPlaceholder("TeamCreationPage.name_hint")
                .SetLimit(AppConfig.TRC.TEAM_NAME_MAX_LENGTH)
                .PostKey = "NAME";
            AddViewElement<IDateTimePicker>()
                .SetDatePickering()
                .SetTitle("TeamCreationPage.start_date")
                .PostKey = "DATE";
            EndSection();
        }

        protected override async void OnBottomButtonClick()
        {
            base.OnBottomButtonClick();
            ClearErrors();

            // The form values reach CreateTeam before anything is sent. Field errors found at this
            // stage are shown per field, and no server call follows.
            var req = new TeamRequestor().CreateTeam(GetFormDictionary());
            if (req.FormErrors.Count != 0)
            {
                ShowErrors(req.FormErrors);
                return;
            }
            if (!string.IsNullOrEmpty(req.ServerError))
            {
                Toast?.SetText(req.ServerError.ToString()).Show();
                return;
            }

            EnterOnPending(2);
            await PostRequestor.Instance.FetchResponse(true);
            // After the fetch, any non-null ServerError counts as failure, even an empty one. This
            // path calls ExitFromPending twice before returning, while the success path exits once
            // after going back.
            if (req.ServerError != null)
            {
                Toast?.SetText(req.ServerError.ToString()).Show();
                ExitFromPending();
                ExitFromPending();
                return;
            }
            await Navigator.GoBack(1);
            ExitFromPending();
        }
    }
}

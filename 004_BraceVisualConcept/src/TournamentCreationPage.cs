/*
 * Builds a two-section form for a new tournament. The first section holds a name and a yellow-card
 * disqualification choice; the second holds the number of periods, minutes per period and whether
 * extra time is played. Each selector pairs a list of values with a list of display strings taken
 * from AppConfig or Localization. CreateTournament reads every element under its PostKey. On
 * success the page goes back one step; validation or server errors keep it open.
 */
using System.Collections.Generic;
using BraceUtils;
using BraceServerInterface;

namespace BraceVisualConcept
{
    public class TournamentCreationPage : FormPage
    {
        protected override string PageName { get { return "TournamentCreationPage.title"; } }
        protected override string BottomButtonTitle { get { return "TournamentCreationPage.button_text"; } }
        protected override string InfoMessage { get { return "TournamentCreationPage.info_dialog"; } }

        public TournamentCreationPage(ViewElementCreator creator, INavigator navigator, Platforms platform)
            : base(creator, navigator, platform) { }

        protected override void DefinePage()
        {
            base.DefinePage();

            StartSection("TournamentCreationPage.section1", BraceIcons.fa_book);
            AddViewElement<ITextInput>()
                .SetTitle("TournamentCreationPage.name")
                .SetPlaceholder("TournamentCreationPage.name_hint")
                .PostKey = "NAME";
            // Each value from AppConfig.TOURC.YELLOW_CARDS is offered with the label at the same
            // position in Localization.GetDisqSelectionList. The chosen value is posted under YC.
            AddViewElement<ISelector<int>>()
                .SetTitle("TournamentCreationPage.disqu")
                .SetPlaceholder("Common.click")
                .SetList(new List<int>(AppConfig.TOURC.YELLOW_CARDS),
                    Localization.GetDisqSelectionList())
                .PostKey = "YC";
            EndSection();

            StartSection("TournamentCreationPage.section2", BraceIcons.fa_hourglass);
            // The periods and minutes selectors take values and labels from matching
            // AppConfig.GameEnv arrays, copied into new lists, in the same way CalendarPage builds
            // its paired value and text lists.
            AddViewElement<ISelector<int>>()
                .SetTitle("TournamentCreationPage.times")
                .SetPlaceholder("Common.click")
                .SetList(new List<int>(AppConfig.GameEnv.TIMES),
                    new List<string>(AppConfig.GameEnv.TIMES_STRING))
                .PostKey = "TIMES";
            AddViewElement<ISelector<int>>()
                .SetTitle("TournamentCreationPage.minutes")
                .SetPlaceholder("Common.click")
                .SetList(new List<int>(AppConfig.GameEnv.MINUTES_PER_TIME),
                    new List<string>(AppConfig.GameEnv.MINUTES_PER_TIME_STRING))
                .PostKey = "MIN";
            // The yes/no labels are listed in the same order as true, false, so choosing the first
            // entry posts true under ET.
            AddViewElement<ISelector<bool>>()
                .SetTitle("TournamentCreationPage.extra_time")
                .SetPlaceholder("Common.click")
                .SetList(new List<bool>() { true, false },
                    new List<string>()
                    {
                        Localization.GetText("Common.yes", true, false),
                        Localization.GetText("Common.no", true, false),
                    })
                .PostKey = "ET";
            EndSection();
        }

        protected override async void OnBottomButtonClick()
        {
            base.OnBottomButtonClick();
            ClearErrors();

            var req = new TournamentRequestor().CreateTournament(GetFormDictionary());
            if (req.FormErrors.Count > 0)
            {
                ShowErrors(req.FormErrors);
                return;
            }
            // A ServerError already set before sending is toasted and nothing is sent. After the
            // fetch, any non-null value counts as failure.
            if (!string.IsNullOrEmpty(req.ServerError))
            {
                Toast.SetText(req.ServerError.ToString()).Show();
                return;
            }

            // On failure the pending state is exited twice before returning. On success the page
            // navigates back first and then exits once.
            EnterOnPending(2);
            await PostRequestor.Instance.FetchResponse(true);
            if (req.ServerError != null)
            {
                Toast.SetText(req.ServerError.ToString()).Show();
                ExitFromPending();
                ExitFromPending();
                return;
            }
            await Navigator.GoBack(1);
            ExitFromPending();
        }
    }
}

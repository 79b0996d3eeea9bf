/*
 * Variant of the formation editor that picks the starting formation of the ongoing game. Its load
 * first tries to download disqualifications for the game's tournament and passes them into
 * formation generation. Instead of saving, its bottom button either opens the bench during a
 * player change or stores the selected formation on the ongoing game and moves on to
 * SummonSelectionPage.
 */
using System;
using System.Threading.Tasks;
using BraceServerInterface;
using BraceUtils;

namespace BraceVisualConcept
{
    public class FormationSelectionPage : FormationEditorPage
    {
        protected override string PageName { get { return "FormationPage.title"; } }
        protected override string BottomButtonTitle { get { return "FormationPage.select"; } }
        protected override string InfoMessage { get { return "FormationPage.info2"; } }

        public FormationSelectionPage(ViewElementCreator creator, INavigator navigator, Platforms platform) : base(creator, navigator, platform)
        {
        }

        /// <summary>
        /// Does not call the editor's FetchData, so formations are generated only once, here, using
        /// the disqualification data.
        /// </summary>
        protected override async Task FetchData()
        {
            if (AppInstance.Instance.GameOngoing?.Game != null)
            {
                FormationRequestor req = new FormationRequestor();
                TournamentItem? tournament = AppInstance.Instance.GetTournamentById(AppInstance.Instance.GameOngoing.Game.TournamentID);

                // When the tournament cannot be found, the download is skipped and no toast is
                // shown.
                if (tournament != null)
                {
                    req.DownloadDisqualifications(tournament);
                    await PostRequestor.Instance!.FetchResponse(true);

                    if (req.ServerError != null)
                    {
                        Toast?.SetText("FormationPage.disq_error").Show();
                    }
                    else
                    {
                        Toast?.SetText("FormationPage.disq_downloaded").Show();
                    }
                }
            }

            // Runs whether or not the download happened or succeeded; AppInstance.Diqualifications
            // is passed as it stands.
            AppInstance.Instance.GenerateConcreteFormations(AppInstance.Instance.Diqualifications);

            AppInstance.Instance.OnFieldPlayerPicked = null;
            AppInstance.Instance.OnBenchPlayerPicked = null;

            optionFilter?.SetValue(1);
            numberFilter?.SetValue(SelectedFormation.OnFieldPlayers.Count);
            formationFilter?.SetList(GetFormationList(SelectedFormation.OnFieldPlayers.Count)).SetValue(SelectedFormation.Pattern);
            field?.SetFormation(SelectedFormation);

            EnableOnlyFormationChangeAnSave();
        }

        /// <summary>
        /// Replaces the editor's save entirely, since base is not called. With no pick and no
        /// ongoing game, the click does nothing.
        /// </summary>
        protected override async void OnBottomButtonClick()
        {
            if (AppInstance.Instance.OnFieldPlayerPicked != null)
            {
                AppInstance.Instance.Bench = SelectedFormation.OnBenchPlayers;
                EnterOnPending();
                await Navigator!.GoToPage(typeof(BenchPage));
                ExitFromPending();
            }
            else if (AppInstance.Instance.GameOngoing != null)
            {
                AppInstance.Instance.GameOngoing.SetInitialFormation(SelectedFormation);
                EnterOnPending();
                await Navigator!.GoToPage(typeof(SummonSelectionPage));
                ExitFromPending();
            }
        }

        protected override void EnableOnlyFormationChangeAnSave()
        {
            base.EnableOnlyFormationChangeAnSave();
            // The base method sets the save title, so the select title is restored after it.
            BottomButton?.SetTitle("FormationPage.select");
        }
    }
}

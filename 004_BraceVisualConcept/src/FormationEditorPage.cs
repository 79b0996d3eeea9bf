/*
 * Formation editor built on three toolbar filters (option slot, player count and pattern) and a
 * field view. All of them are tied to one ConcreteFormation in AppInstance, chosen by the option
 * filter. The page switches between a formation-editing mode with save and a player-change mode
 * entered after a field player is tapped, in which the bottom button opens BenchPage. Picks are
 * shared through AppInstance: a second field tap swaps two players, and a bench pick made on
 * BenchPage is applied as a substitution in RefetchData. Saving posts all concrete formations and
 * reports the server result in a toast.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BraceServerInterface;
using BraceUtils;

namespace BraceVisualConcept
{
    public class FormationEditorPage : BasePage
    {
        protected override string PageName {  get { return "FormationPage.title"; } }
        protected override string BottomButtonTitle { get { return "FormationPage.save"; } }
        protected override string InfoMessage { get { return "FormationPage.info1"; } }

        protected IToolbarFilter<int>? optionFilter;
        protected IToolbarFilter<int>? numberFilter;
        protected IToolbarFilter<string>? formationFilter;
        protected IFieldView? field;

        public FormationEditorPage(ViewElementCreator creator, INavigator navigator, Platforms platform) : base(creator, navigator, platform)
        {
        }

        protected override void DefinePage()
        {
            base.DefinePage();

            optionFilter = AddViewElement<IToolbarFilter<int>>().AddTitle("FormationPage.option").SetList(new List<int> { 1, 2, 3 }, new List<string> { "1", "2", "3" });
            numberFilter = AddViewElement<IToolbarFilter<int>>().AddTitle("FormationPage.player_number").SetList(new List<int>(AppConfig.FRC.NUMBERS_INT), new List<string>(AppConfig.FRC.NUMBERS));
            formationFilter = AddViewElement<IToolbarFilter<string>>().AddTitle("FormationPage.formation");

            toolbar?.AddFilter(optionFilter);
            toolbar?.AddFilter(numberFilter);
            toolbar?.AddFilter(formationFilter);

            // field is assigned before the handlers below are registered, so the field! inside
            // them refers to this instance.
            field = AddViewElement<IFieldView>().SetClickIcon(BraceIcons.fa_refresh);

            optionFilter.OnItemSelected(option =>
            {
                optionFilter.SetValue(option);
                // Switching the option slot changes SelectedFormation, so the number, pattern list
                // and field are resynced from the newly selected formation.
                numberFilter.SetValue(SelectedFormation.OnFieldPlayers.Count);
                formationFilter.SetList(GetFormationList(SelectedFormation.OnFieldPlayers.Count)).SetValue(SelectedFormation.Pattern);
                field!.SetFormation(SelectedFormation);
            });

            numberFilter.OnItemSelected(number =>
            {
                numberFilter.SetValue(number);
                // A null result leaves the stored formation untouched, so the pattern list and
                // field keep showing the previous formation.
                var updatedFormation = FormationBuilder.UpdateFormationFromNumber(number, SelectedFormation);
                if (updatedFormation != null)
                {
                    SelectedFormation = updatedFormation;
                    formationFilter.SetList(GetFormationList(SelectedFormation.OnFieldPlayers.Count)).SetValue(SelectedFormation.Pattern);
                    field!.SetFormation(SelectedFormation);
                    EnableOnlyFormationChangeAnSave();
                }
            });

            formationFilter.OnItemSelected(pattern =>
            {
                formationFilter.SetValue(pattern);
                // Changes the pattern on the stored formation object in place rather than
                // replacing it.
                SelectedFormation.Pattern = pattern;
                field!.SetFormation(SelectedFormation);
                EnableOnlyFormationChangeAnSave();
            });

            field.OnPlayerSelected(fp =>
            {
                // Two-tap swap: the first tap stores the player and switches to player-change
                // mode. The next tap swaps the stored player with the tapped one and returns to
                // formation mode.
                if (AppInstance.Instance.OnFieldPlayerPicked != null)
                {
                    SelectedFormation.SwitchPlayers(AppInstance.Instance.OnFieldPlayerPicked.Id, fp.Id);
                    AppInstance.Instance.OnFieldPlayerPicked = null;
                    field!.SetFormation(SelectedFormation);
                    EnableOnlyFormationChangeAnSave();
                }
                else
                {
                    AppInstance.Instance.OnFieldPlayerPicked = fp;
                    EnableOnlyPlayerChange();
                }
            });
        }

        protected override async Task FetchData()
        {
            await base.FetchData();

            // Regenerates the formations on every load, then clears picks left over from a
            // previous visit before option 1 (index 0) is selected and the filters are synced.
            AppInstance.Instance.GenerateConcreteFormations();

            AppInstance.Instance.OnFieldPlayerPicked = null;
            AppInstance.Instance.OnBenchPlayerPicked = null;

            optionFilter?.SetValue(1);
            numberFilter?.SetValue(SelectedFormation.OnFieldPlayers.Count);
            formationFilter?.SetList(GetFormationList(SelectedFormation.OnFieldPlayers.Count)).SetValue(SelectedFormation.Pattern);
            field?.SetFormation(SelectedFormation);

            EnableOnlyFormationChangeAnSave();
        }

        protected override Task RefetchData()
        {
            if (AppInstance.Instance.OnBenchPlayerPicked != null && AppInstance.Instance.OnFieldPlayerPicked != null)
            {
                // Runs only when both picks are set, for example after a player was chosen on
                // BenchPage. If DoSubstitution reports failure, both picks stay set, so
                // PageReloaded keeps the page in player-change mode.
                var substituted = SelectedFormation.DoSubstitution(AppInstance.Instance.OnBenchPlayerPicked.Id, AppInstance.Instance.OnFieldPlayerPicked!.Id);

                if (substituted)
                {
                    AppInstance.Instance.OnBenchPlayerPicked = null;
                    AppInstance.Instance.OnFieldPlayerPicked = null;
                    field?.SetFormation(SelectedFormation);
                }
            }

            return base.RefetchData();
        }

        /// <summary>
        /// The reload loop in BasePage re-enables and shows every element, filters included, so the
        /// current mode is reapplied here afterwards.
        /// </summary>
        public override void PageReloaded()
        {
            base.PageReloaded();

            if (AppInstance.Instance.OnFieldPlayerPicked != null)
            {
                EnableOnlyPlayerChange();
            }
            else
            {
                EnableOnlyFormationChangeAnSave();
            }
        }

        protected override async void OnBottomButtonClick()
        {
            base.OnBottomButtonClick();

            if (AppInstance.Instance.OnFieldPlayerPicked != null)
            {
                AppInstance.Instance.Bench = SelectedFormation.OnBenchPlayers;
                // With the default count of 2, this method's exit is one of the two, and a second
                // ExitFromPending from any page, such as a PageLoaded call, is needed before the
                // loading popup hides.
                EnterOnPending();
                await Navigator!.GoToPage(typeof(BenchPage));
                ExitFromPending();
            }
            else
            {
                // Only this method's own exit follows, so the count is 1 and the popup hides once
                // the response has been handled.
                EnterOnPending(1);

                FormationRequestor req = new FormationRequestor();
                req.SendFormations(AppInstance.Instance.ConcreteFormations);
                await PostRequestor.Instance!.FetchResponse(true);

                if (req.ServerError != null)
                {
                    Toast?.SetText(req.ServerError.ToString()).Show();
                }
                else
                {
                    Toast?.SetText("FormationPage.toast").Show();
                }

                ExitFromPending();
            }
        }

        /// <summary>
        /// Counts other than 5, 7, 8 and 9 fall through to the 11-player list; for example, 6 or 10
        /// yields FORMATIONS_11.
        /// </summary>
        protected List<string> GetFormationList(int playerNumber)
        {
            if (playerNumber == 5) { return new List<string>(AppConfig.FRC.FORMATIONS_5); }
            else if (playerNumber == 7) { return new List<string>(AppConfig.FRC.FORMATIONS_7); }
            else if (playerNumber == 8) { return new List<string>(AppConfig.FRC.FORMATIONS_8); }
            else if (playerNumber == 9) { return new List<string>(AppConfig.FRC.FORMATIONS_9); }
            else { return new List<string>(AppConfig.FRC.FORMATIONS_11); }
        }

        /// <summary>
        /// Player-change mode: the filters are hidden and unresponsive so the formation cannot
        /// change while a player is picked, and the bottom button leads to the bench.
        /// </summary>
        protected virtual void EnableOnlyPlayerChange()
        {
            BottomButton?.SetTitle("FormationPage.see_bench");

            optionFilter?.HideContent();
            optionFilter?.DisableHandlers();

            numberFilter?.HideContent();
            numberFilter?.DisableHandlers();

            formationFilter?.HideContent();
            formationFilter?.DisableHandlers();
        }

        protected virtual void EnableOnlyFormationChangeAnSave()
        {
            BottomButton?.SetTitle("FormationPage.save");

            // Asks the field to drop its selections when returning to formation mode.
            field?.RemoveSelections();

            optionFilter?.ShowContent();
            optionFilter?.EnableHandlers();

            numberFilter?.ShowContent();
            numberFilter?.EnableHandlers();

            formationFilter?.ShowContent();
            formationFilter?.EnableHandlers();
        }

        protected ConcreteFormation SelectedFormation 
        {
            get 
            {
                if (optionFilter != null)
                {
                    // The option filter holds 1 to 3, which maps to indexes 0 to 2; for example,
                    // option 2 reads ConcreteFormations[1]. Without the filter, the getter falls
                    // back to index 0 and the setter does nothing.
                    return AppInstance.Instance.ConcreteFormations[optionFilter.GetValue() - 1];
                }

                return AppInstance.Instance.ConcreteFormations[0];
            }
            set
            {
                if (optionFilter != null)
                {
                    AppInstance.Instance.ConcreteFormations[optionFilter.GetValue() - 1] = value;
                }
            }
        }

        /// <summary>
        /// Clears the shared AppInstance picks, bench and disqualifications so the next page that
        /// reads them starts empty.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            AppInstance.Instance.OnBenchPlayerPicked = null;
            AppInstance.Instance.OnFieldPlayerPicked = null;
            AppInstance.Instance.Bench = new List<FormationPlayerItem>();
            AppInstance.Instance.Diqualifications = null;
        }
    }
}

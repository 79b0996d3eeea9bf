/*
 * Shows a dashboard for the player in AppInstance.Instance.SelectedPlayer: a header with name,
 * surname and a position icon, a tournament filter, and sections of value blocks. DefinePage only
 * lays out empty blocks under string keys; WriteBasic, WriteStats and WriteTrainings later look
 * the blocks up by those keys with Get and fill them. FetchData downloads statistics for all
 * competitions. Choosing a tournament in the filter rewrites only the match statistics.
 * RefetchData redraws only the player's own data and the header. FetchData and RefetchData set the
 * goalkeeper section's visibility from the player's position.
 */
using BraceUtils;
using BraceServerInterface;
using System.Globalization;

namespace BraceVisualConcept
{
    public class PlayerPage : DataPage
    {
        #region FIELDS

        /// <summary>
        /// Kept so RefetchData can change the title, subtitle and round icon without rebuilding the
        /// page.
        /// </summary>
        private IHeader? header;
        /// <summary>
        /// Kept so the selection handler can set the chosen tournament back on the filter once its
        /// data has been written.
        /// </summary>
        private IToolbarFilter<TournamentItem>? filter;
        /// <summary>
        /// Kept so the fetch methods can show this section only for goalkeepers.
        /// </summary>
        private IDataSection? goalkeeperSection;
        #endregion

        #region VIEW DEFINITION
        protected override string BottomButtonTitle => "PlayerPage.bottom_button";

        public PlayerPage(ViewElementCreator creator, INavigator navigator, Platforms platform) : base(creator, navigator, platform) { }

        protected override void DefinePage()
        {
            base.DefinePage();
            // Both header icons hold the page pending while navigation runs; the edit icon opens
            // PlayerEditPage, which works on the same selected player.
            this.header = this.AddViewElement<IHeader>()
                .AddTopLeftIcon(BraceIcons.fa_angle_left, async () =>
                {
                    this.EnterOnPending(2);
                    await this.Navigator.GoBack();
                    this.ExitFromPending();
                })
                .AddTopRightIcon(BraceIcons.fa_edit, async () =>
                {
                    this.EnterOnPending(2);
                    await this.Navigator.GoToPage(typeof(PlayerEditPage));
                    this.ExitFromPending();
                });

            // Header text comes straight from the player and is prefixed with '#'; the subtitle is
            // the name and the title is the surname.
            if (AppInstance.Instance.SelectedPlayer != null)
            {
                this.header.AddSubtitle("#" + AppInstance.Instance.SelectedPlayer.Name)
                    .AddTitle("#" + AppInstance.Instance.SelectedPlayer.Surname);
            }
                
            // The round image uses the player's Image with an icon chosen by position. A position
            // outside the four listed gets fa_user, and with no player no image is added at all.
            if (AppInstance.Instance.SelectedPlayer?.Position == Positions.Goalkeeper)
            {
                this.header.AddRoundImage(AppInstance.Instance.SelectedPlayer.Image, BraceIcons.fa_spider);
            }
            else if (AppInstance.Instance.SelectedPlayer?.Position == Positions.Defender)
            {
                this.header.AddRoundImage(AppInstance.Instance.SelectedPlayer.Image, BraceIcons.fa_bus);
            }
            else if (AppInstance.Instance.SelectedPlayer?.Position == Positions.Midfielder)
            {
                this.header.AddRoundImage(AppInstance.Instance.SelectedPlayer.Image, BraceIcons.fa_brain);
            }
            else if (AppInstance.Instance.SelectedPlayer?.Position == Positions.Forward)
            {
                this.header.AddRoundImage(AppInstance.Instance.SelectedPlayer.Image, BraceIcons.fa_crosshairs);
            }
            else if (AppInstance.Instance.SelectedPlayer != null)
            {
                this.header.AddRoundImage(AppInstance.Instance.SelectedPlayer.Image, BraceIcons.fa_user);
            }

            // The filter offers the tournaments from GetTournaments(true, false) with their
            // matching names. Selecting one downloads that tournament's statistics and only then
            // sets it as the filter's value.
            this.filter = this.AddViewElement<IToolbarFilter<TournamentItem>>().AddTitle("PlayerPage.tournament_filter")
                .SetList(AppInstance.Instance.GetTournaments(true, false), AppInstance.Instance.GetTournamentNames(true, false))
                .OnItemSelected(async (TournamentItem t) =>
                {
                    this.EnterOnPending(1);
                    await this.DownloadTournamentData(t);
                    this.filter?.SetValue(t);
                    this.ExitFromPending();
                });
            this.header.AddFilter(this.filter);

            // The keys given to AddBlock are the keys the Write methods pass to Get, so renaming a
            // key on only one side leaves that block unfilled.
            this.StartSection("PlayerPage.personal_info", BraceIcons.fa_user);
            this.AddBlock("position").SetTitle("PlayerPage.position");
            this.AddBlock("age").SetTitle("PlayerPage.age").SetIcon(BraceIcons.fa_person_cane);
            this.AddBlock("sex").SetTitle("PlayerPage.sex");
            // '#cm' and '#kg' are fixed unit subtitles; the numbers themselves come from
            // WriteBasic.
            this.AddBlock("height").SetTitle("PlayerPage.height").SetIcon(BraceIcons.fa_ruler_vertical).SetSubtitle("#cm");
            this.AddBlock("weight").SetTitle("PlayerPage.weight").SetIcon(BraceIcons.fa_scale_balanced).SetSubtitle("#kg");
            this.AddBlock("BMI").SetTitle("PlayerPage.BMI").SetIcon(BraceIcons.fa_clipboard_user);
            this.EndSection();

            this.StartSection("PlayerPage.basic_stats", BraceIcons.fa_soccer_ball_o);
            this.AddBlock("goals_scored").SetTitle("PlayerPage.goals_scored").SetIcon(BraceIcons.fa_soccer_ball_o);
            this.AddBlock("assists").SetTitle("PlayerPage.assists").SetIcon(BraceIcons.fa_handshake);
            this.AddBlock("autogols").SetTitle("PlayerPage.autogols").SetIcon(BraceIcons.fa_face_meh);
            this.EndSection();

            this.StartSection("PlayerPage.cards", BraceIcons.fa_square);
            this.AddBlock("yellow_cards").SetTitle("PlayerPage.yellow_cards").SetIcon(BraceIcons.fa_square_o).SetIconColor("#cccc00");
            this.AddBlock("red_cards").SetTitle("PlayerPage.red_cards").SetIcon(BraceIcons.fa_square_o).SetIconColor("#e63900");
            this.EndSection();

            this.StartSection("PlayerPage.presences", BraceIcons.fa_check_square);
            this.AddBlock("total").SetTitle("PlayerPage.total").SetIcon(BraceIcons.fa_calculator);
            this.AddBlock("from_start").SetTitle("PlayerPage.from_start").SetIcon(BraceIcons.fa_users_line);
            this.AddBlock("summons").SetTitle("PlayerPage.summons").SetIcon(BraceIcons.fa_user_check);
            this.EndSection();

            this.StartSection("PlayerPage.minutes", BraceIcons.fa_hourglass);
            this.AddBlock("minutes_total").SetTitle("PlayerPage.total").SetIcon(BraceIcons.fa_calculator);
            // These two blocks show percentages: WriteStats multiplies the stored fractions by
            // 100, and the '#%' subtitle adds the sign.
            this.AddBlock("on_summons").SetTitle("PlayerPage.on_summons").SetIcon(BraceIcons.fa_user_check).SetSubtitle("#%");
            this.AddBlock("on_potential_summons").SetTitle("PlayerPage.on_potential_summons").SetIcon(BraceIcons.fa_user_clock).SetSubtitle("#%");
            this.EndSection();

            // StartSection returns the section, which is kept so its visibility can follow the
            // player's position.
            this.goalkeeperSection = this.StartSection("PlayerPage.goalkeeper_stats", BraceIcons.fa_hand_paper_o);
            this.AddBlock("clen_sheets").SetTitle("PlayerPage.clen_sheets").SetIcon(BraceIcons.fa_thumbs_o_up);
            this.AddBlock("goals_conceded").SetTitle("PlayerPage.goals_conceded").SetIcon(BraceIcons.fa_road);
            this.AddBlock("penalties_killed").SetTitle("PlayerPage.penalties_killed").SetIcon(BraceIcons.fa_ban);
            this.EndSection();

            this.StartSection("PlayerPage.judgement", BraceIcons.fa_gavel);
            this.AddBlock("average_grade").SetTitle("PlayerPage.average_grade").SetIcon(BraceIcons.fa_graduation_cap);
            this.AddBlock("mom_elections").SetTitle("PlayerPage.mom_elections").SetIcon(BraceIcons.fa_award);
            this.EndSection();

            this.StartSection("PlayerPage.training_presences", BraceIcons.fa_dumbbell);
            this.AddBlock("train_total").SetTitle("PlayerPage.total").SetIcon(BraceIcons.fa_calculator);
            this.AddBlock("late").SetTitle("PlayerPage.late").SetIcon(BraceIcons.fa_hourglass_3);
            this.AddBlock("absences").SetTitle("PlayerPage.absences").SetIcon(BraceIcons.fa_user_xmark);
            this.EndSection();
        }
        #endregion


        #region DATA
        /// <summary>
        /// Runs the base fetch, then requests the player's statistics over all competitions and
        /// waits on the shared PostRequestor before writing every section.
        /// </summary>
        protected override async Task FetchData()
        {
            await base.FetchData();
            PlayerStatsRequestor psr = new PlayerStatsRequestor();
            psr.DownloadPlayerStatistics(TournamentItem.GetAllCompetitions());
            await PostRequestor.Instance.FetchResponse();
            // A server error only raises a toast; the blocks are still written from whatever
            // PlayerStatistics holds.
            if (psr.ServerError != null)
            {
                this.Toast?.SetText(psr.ServerError).Show();
            }
            this.WriteBasic();
            this.WriteStats(psr.PlayerStatistics);
            this.WriteTrainings(psr.PlayerStatistics);

            // Visibility is decided after writing, so goalkeeper values are filled even when the
            // section ends up hidden.
            if (AppInstance.Instance.SelectedPlayer?.Position == Positions.Goalkeeper)
            {
                this.goalkeeperSection?.Show();
            }
            else
            {
                this.goalkeeperSection?.Hide();
            }
        }

        /// <summary>
        /// Redraws the player's own data and the header without a new statistics download, so the
        /// statistic blocks keep their last values.
        /// </summary>
        protected override async Task RefetchData()
        {
            await base.RefetchData();
            // With no selected player nothing is redrawn, and the goalkeeper section keeps its
            // current visibility.
            if (AppInstance.Instance.SelectedPlayer == null) return;
            this.WriteBasic();
            // Title and subtitle follow the same order as DefinePage: surname as the title, name
            // as the subtitle.
            this.header?.SetTitle("#" + AppInstance.Instance.SelectedPlayer.Surname);
            this.header?.SetSubtitle("#" + AppInstance.Instance.SelectedPlayer.Name);
            // Only the icon changes here; the round image given in DefinePage is not set again.
            if (AppInstance.Instance.SelectedPlayer.Position == Positions.Goalkeeper)
            {
                this.header?.SetRoundIcon(BraceIcons.fa_spider);
            }
            else if (AppInstance.Instance.SelectedPlayer.Position == Positions.Defender)
            {
                this.header?.SetRoundIcon(BraceIcons.fa_bus);
            }
            else if (AppInstance.Instance.SelectedPlayer.Position == Positions.Midfielder)
            {
                this.header?.SetRoundIcon(BraceIcons.fa_brain);
            }
            else if (AppInstance.Instance.SelectedPlayer.Position == Positions.Forward)
            {
                this.header?.SetRoundIcon(BraceIcons.fa_crosshairs);
            }
            else
            {
                this.header?.SetRoundIcon(BraceIcons.fa_user);
            }

            if (AppInstance.Instance.SelectedPlayer?.Position == Positions.Goalkeeper)
            {
                this.goalkeeperSection?.Show();
            }
            else
            {
                this.goalkeeperSection?.Hide();
            }
        }

        /// <summary>
        /// Called from the filter's selection handler. It runs base.FetchData rather than this
        /// page's FetchData, which skips the all-competition download. It then enters pending again
        /// while the handler's own pending state is still open.
        /// </summary>
        protected async Task DownloadTournamentData(TournamentItem ti)
        {
            await base.FetchData();
            this.EnterOnPending(1);
            PlayerStatsRequestor psr = new PlayerStatsRequestor();
            psr.DownloadPlayerStatistics(ti);
            // On a server error the toast is shown, and whatever PlayerStatistics holds is written.
            await PostRequestor.Instance.FetchResponse();
            if (psr.ServerError != null)
            {
                this.Toast?.SetText(psr.ServerError).Show();
            }
            // Only match statistics are rewritten; the training and personal blocks keep their
            // values from the last FetchData or RefetchData.
            this.WriteStats(psr.PlayerStatistics);
            this.ExitFromPending();
        }

        private void WriteBasic()
        {
            // Without a selected player every block in the personal section keeps its current
            // content.
            if (AppInstance.Instance.SelectedPlayer == null) return;
            
            this.Get("position")?.SetValueTiny(Localization.GetEnumeratorValue<Positions>(AppInstance.Instance.SelectedPlayer.Position));
            // The else branch gives the crosshairs icon to Forward and to any other position,
            // whereas the header falls back to fa_user for an unlisted position.
            if (AppInstance.Instance.SelectedPlayer.Position == Positions.Goalkeeper)
            {
                this.Get("position")?.SetIcon(BraceIcons.fa_spider).SetIconColor("#3377ff");
            }
            else if (AppInstance.Instance.SelectedPlayer.Position == Positions.Defender)
            {
                this.Get("position")?.SetIcon(BraceIcons.fa_bus).SetIconColor("#cccc00");
            }
            else if (AppInstance.Instance.SelectedPlayer.Position == Positions.Midfielder)
            {
                this.Get("position")?.SetIcon(BraceIcons.fa_brain).SetIconColor("#99cc00");
            }
            else
            {
                this.Get("position")?.SetIcon(BraceIcons.fa_crosshairs).SetIconColor("#a82424");
            }
            // Age is computed against today's date. The birthday appears below it as a short date
            // in the UI culture, for example 3/14/2001 under en-US.
            this.Get("age")?.SetValue(AppInstance.Instance.SelectedPlayer.GetAge(DateTime.Today).ToString())
                .SetSubtitle("#" + AppInstance.Instance.SelectedPlayer.Birthday.ToString("d", CultureInfo.CurrentUICulture));
            this.Get("sex")?.SetValueTiny(Localization.GetEnumeratorValue<Sex>(AppInstance.Instance.SelectedPlayer.Sex));
            // Male shows the mars icon; every other Sex value shows venus.
            if (AppInstance.Instance.SelectedPlayer.Sex == Sex.Male)
            {
                this.Get("sex")?.SetIcon(BraceIcons.fa_mars);
            }
            else
            {
                this.Get("sex")?.SetIcon(BraceIcons.fa_venus);
            }
            // Height, weight and BMI are shown with one decimal in the UI culture, so a height of
            // 182 becomes "182.0" under en-US and "182,0" under de-DE.
            this.Get("height")?.SetValue(AppInstance.Instance.SelectedPlayer.Height.ToString("0.0", CultureInfo.CurrentUICulture));
            this.Get("weight")?.SetValue(AppInstance.Instance.SelectedPlayer.Weight.ToString("0.0", CultureInfo.CurrentUICulture));
            this.Get("BMI")?.SetValue(AppInstance.Instance.SelectedPlayer.GetBMI().ToString("0.0", CultureInfo.CurrentUICulture))
                .SetSubtitle("#" + AppInstance.Instance.SelectedPlayer.GetBMIcomment());
        }

        /// <summary>
        /// Each count block shows the raw total as its value and, as its subtitle, GetPerGame of
        /// that total followed by the localized per-match text.
        /// </summary>
        private void WriteStats(PlayerStatsItem stats)
        {
            this.Get("goals_scored")?.SetValue(stats.GoalsScored.ToString()).SetSubtitle("#" 
                + stats.GetPerGame(stats.GoalsScored) + Localization.GetText("PlayerPage.per_match"));
            this.Get("assists")?.SetValue(stats.Assists.ToString()).SetSubtitle("#" 
                + stats.GetPerGame(stats.Assists) + Localization.GetText("PlayerPage.per_match"));
            this.Get("autogols")?.SetValue(stats.Autogoals.ToString()).SetSubtitle("#" 
                + stats.GetPerGame(stats.Autogoals) + Localization.GetText("PlayerPage.per_match"));
            this.Get("yellow_cards")?.SetValue(stats.YellowCards.ToString()).SetSubtitle("#" 
                + stats.GetPerGame(stats.YellowCards) + Localization.GetText("PlayerPage.per_match"));
            this.Get("red_cards")?.SetValue(stats.RedCards.ToString()).SetSubtitle("#" 
                + stats.GetPerGame(stats.RedCards) + Localization.GetText("PlayerPage.per_match"));

            // Presence counts are shown without a per-game subtitle.
            this.Get("total")?.SetValue(stats.Presences.ToString());
            this.Get("from_start")?.SetValue(stats.FromStartPresences.ToString());
            this.Get("summons")?.SetValue(stats.Summons.ToString());

            this.Get("minutes_total")?.SetValue(stats.MinutesPlayed.ToString());
            // The two minute shares are stored as fractions, so 0.75 becomes 75 and is shown as
            // "75.0" next to the '#%' subtitle.
            this.Get("on_summons")?.SetValue((stats.MinutesOnSummonsPerc * 100).ToString("0.0", CultureInfo.CurrentUICulture));
            this.Get("on_potential_summons")?.SetValue((stats.MinutesOnPotentialSummonsPerc * 100).ToString("0.0", CultureInfo.CurrentUICulture));

            this.Get("clen_sheets")?.SetValue(stats.CleanSheets.ToString()).SetSubtitle("#" 
                + stats.GetPerGame(stats.CleanSheets) + Localization.GetText("PlayerPage.per_match"));
            this.Get("goals_conceded")?.SetValue(stats.GoalsConceded.ToString()).SetSubtitle("#" 
                + stats.GetPerGame(stats.GoalsConceded) + Localization.GetText("PlayerPage.per_match"));
            this.Get("penalties_killed")?.SetValue(stats.PenaltiesKilled.ToString()).SetSubtitle("#" 
                + stats.GetPerGame(stats.PenaltiesKilled) + Localization.GetText("PlayerPage.per_match"));

            // Unlike the percentage values, the average grade is written with the default ToString
            // and no format string.
            this.Get("average_grade")?.SetValue(stats.AverageGrade.ToString());
            this.Get("mom_elections")?.SetValue(stats.MOMelections.ToString());
        }
        private void WriteTrainings(PlayerStatsItem stats)
        {
            // The total adds TrainingPresences and TrainingLatePresences, so 20 plus 3 shows 23,
            // and the 3 also appears in its own block. Absences are not counted in the total.
            this.Get("train_total")?.SetValue((stats.TrainingPresences + stats.TrainingLatePresences).ToString());
            this.Get("late")?.SetValue(stats.TrainingLatePresences.ToString());
            this.Get("absences")?.SetValue(stats.TrainingAbsences.ToString());
        }

        /// <summary>
        /// The selected player is passed on through AppInstance.Instance.ReferenceItem, which is
        /// set before navigating so it is already in place when NoteListPage opens.
        /// </summary>
        protected override async void OnBottomButtonClick()
        {
            base.OnBottomButtonClick();
            AppInstance.Instance.ReferenceItem = AppInstance.Instance.SelectedPlayer;
            this.EnterOnPending(2);
            await Navigator.GoToPage(typeof(NoteListPage));
            this.ExitFromPending();
            return;
        }
        #endregion
    }
}

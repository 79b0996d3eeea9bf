/*
 * Shows the team's season statistics as titled blocks grouped into sections, with toolbar filters
 * for location and tournament. DefinePage creates every block under a fixed string id. After
 * downloading stats for one tournament and location through a TeamStatsRequestor, SetBlocks finds
 * the blocks again by those ids with Get. FetchData loads all competitions at location Na, and
 * each filter change reloads with the new value plus the other filter's current value. The
 * per-slot blocks are hidden for all competitions, and two flags record this so PageLoaded and
 * PageReloaded can hide them again. The bottom button hands the chosen filters to PlayedGamesPage
 * through AppInstance.
 */
using BraceServerInterface;
using BraceUtils;

namespace BraceVisualConcept
{
    public class SeasonStatsPage : DataPage
    {
        protected override string PageName { get { return "SeasonStats.title"; } }
        protected override string BottomButtonTitle { get { return "SeasonStats.bottom_button"; } }

        /// <summary>
        /// Holds the selected location; SetBlocks calls from the tournament filter and
        /// OnBottomButtonClick read it back with GetValue.
        /// </summary>
        IToolbarFilter<Locations>? locationFilter;
        /// <summary>
        /// Holds the selected tournament; the location filter's handler and OnBottomButtonClick
        /// read it back with GetValue.
        /// </summary>
        IToolbarFilter<TournamentItem>? tournamentFilter;
        /// <summary>
        /// SetBlocks sets this to true when it loaded the all-competitions tournament. While it is
        /// true, PageLoaded and PageReloaded hide all fourteen per-slot blocks, for both goals
        /// scored and goals conceded.
        /// </summary>
        bool keepSlotsHidden;
        /// <summary>
        /// SetBlocks sets this for a specific tournament: true when the tournament has no extra
        /// time, so the two ET slot blocks are hidden again on load and reload. The
        /// all-competitions branch leaves it unchanged, because keepSlotsHidden already covers
        /// those blocks.
        /// </summary>
        bool keepETSlotHidden;

        public SeasonStatsPage(ViewElementCreator creator, INavigator navigator, Platforms platform) : base(creator, navigator, platform)
        {

        }
        protected override void DefinePage()
        {
            base.DefinePage();
            // Na is offered next to Home and Away, and it is the location that FetchData loads
            // with.
            locationFilter = AddViewElement<IToolbarFilter<Locations>>().AddTitle("SeasonStats.location_filter").SetList(new() { Locations.Na, Locations.Home, Locations.Away }, Localization.GetEnumerator<Locations>());
            // The items and their display names come from two separate AppInstance calls, and
            // SetList pairs them.
            tournamentFilter = AddViewElement<IToolbarFilter<TournamentItem>>().AddTitle("SeasonStats.tournament_filter").SetList(AppInstance.Instance.GetTournaments(true), AppInstance.Instance.GetTournamentNames());


            // The handlers and toolbar entries are added only when both filters exist, because
            // each handler reads the other filter's value.
            if (locationFilter != null && tournamentFilter != null)
            {
                locationFilter.OnItemSelected(async (loc) =>
                {
                    // The new value is stored on the filter before the reload, so the tournament
                    // handler and OnBottomButtonClick see it.
                    locationFilter.SetValue(loc);
                    EnterOnPending(1);
                    await SetBlocks(tournamentFilter.GetValue(), loc);
                    ExitFromPending();
                });
                tournamentFilter.OnItemSelected(async (tour) =>
                {
                    // The tournament is stored first as well, so later location changes and the
                    // bottom button use it.
                    tournamentFilter.SetValue(tour);
                    EnterOnPending(1);
                    await SetBlocks(tour,locationFilter.GetValue());
                    ExitFromPending();
                });

                toolbar?.AddFilter(locationFilter);
                toolbar?.AddFilter(tournamentFilter);
            }
            
            // The ids passed to AddBlock are the keys that SetBlocks, PageLoaded and PageReloaded
            // use with Get. Renaming one means making the same change at every Get call for it.
            StartSection("SeasonStats.games_summary",BraceIcons.fa_line_chart);
            AddBlock("W").SetTitle("SeasonStats.wins").SetIcon(BraceIcons.fa_hand_peace).SetIconColor("#61b861");
            AddBlock("D").SetTitle("SeasonStats.draws").SetIcon(BraceIcons.fa_scale_balanced).SetIconColor("#b79640");
            AddBlock("L").SetTitle("SeasonStats.defeats").SetIcon(BraceIcons.fa_thumbs_down).SetIconColor("#ba4040");
            EndSection();

            StartSection("SeasonStats.records",BraceIcons.fa_award);
            AddBlock("BW").SetTitle("SeasonStats.best_win").SetIcon(BraceIcons.fa_champagne_glasses).SetIconColor("#61b861");
            AddBlock("WD").SetTitle("SeasonStats.worst_defeat").SetIcon(BraceIcons.fa_triangle_exclamation).SetIconColor("#ba4040");
            AddBlock("BWS").SetTitle("SeasonStats.best_win_serie").SetIcon(BraceIcons.fa_shuttle_space).SetIconColor("#61b861");
            AddBlock("WDS").SetTitle("SeasonStats.worst_defeat_serie").SetIcon(BraceIcons.fa_meteor).SetIconColor("#ba4040");
            EndSection();

            StartSection("SeasonStats.goals_scored",BraceIcons.fa_heart);
            AddBlock("GS_total").SetTitle("SeasonStats.total").SetIcon(BraceIcons.fa_arrow_trend_up).SetIconColor("#61b861");
            AddBlock("GS_action").SetTitle("SeasonStats.on_action").SetIcon(BraceIcons.fa_route).SetIconColor("#61b861");
            AddBlock("GS_penalty").SetTitle("SeasonStats.on_penalty").SetIcon(BraceIcons.fa_dice).SetIconColor("#61b861");
            AddBlock("GS_freekick").SetTitle("SeasonStats.on_freekick").SetIcon(BraceIcons.fa_bullseye).SetIconColor("#61b861");
            AddBlock("GS_corner").SetTitle("SeasonStats.on_corner").SetIcon(BraceIcons.fa_ruler_combined).SetIconColor("#61b861");
            AddBlock("GS_autogol").SetTitle("SeasonStats.on_autogoal").SetIcon(BraceIcons.fa_clover).SetIconColor("#61b861");
            EndSection();

            StartSection("SeasonStats.goals_scored_per_slot", BraceIcons.fa_heart);
            // Slot blocks start with a placeholder title and hidden content, and SetBlocks shows
            // them only for a specific tournament. Blocks 1 to 6 use slot indexes 1 to 6 of the
            // stats, and the ET block uses index 7.
            AddBlock("GS_slot_1").SetTitle("SeasonStats.na").SetIcon(BraceIcons.fa_arrow_right_from_bracket).SetIconColor("#61b861").HideContent();
            AddBlock("GS_slot_2").SetTitle("SeasonStats.na").SetIcon(BraceIcons.fa_arrows_left_right_to_line).SetIconColor("#61b861").HideContent();
            AddBlock("GS_slot_3").SetTitle("SeasonStats.na").SetIcon(BraceIcons.fa_arrow_right_to_bracket).SetIconColor("#61b861").HideContent();
            AddBlock("GS_slot_4").SetTitle("SeasonStats.na").SetIcon(BraceIcons.fa_arrow_right_from_bracket).SetIconColor("#61b861").HideContent();
            AddBlock("GS_slot_5").SetTitle("SeasonStats.na").SetIcon(BraceIcons.fa_arrows_left_right_to_line).SetIconColor("#61b861").HideContent();
            AddBlock("GS_slot_6").SetTitle("SeasonStats.na").SetIcon(BraceIcons.fa_arrow_right_to_bracket).SetIconColor("#61b861").HideContent();
            AddBlock("GS_slot_ET").SetTitle("SeasonStats.na").SetIcon(BraceIcons.fa_e).SetIconColor("#61b861").HideContent();
            EndSection();

            StartSection("SeasonStats.goals_conceded",BraceIcons.fa_cloud_bolt);
            AddBlock("GC_total").SetTitle("SeasonStats.total").SetIcon(BraceIcons.fa_arrow_trend_down).SetIconColor("#ba4040");
            AddBlock("GC_action").SetTitle("SeasonStats.on_action").SetIcon(BraceIcons.fa_house_tsunami).SetIconColor("#ba4040");
            AddBlock("GC_penalty").SetTitle("SeasonStats.on_penalty").SetIcon(BraceIcons.fa_face_sad_cry).SetIconColor("#ba4040");
            AddBlock("GC_freekick").SetTitle("SeasonStats.on_freekick").SetIcon(BraceIcons.fa_gun).SetIconColor("#ba4040");
            AddBlock("GC_corner").SetTitle("SeasonStats.on_corner").SetIcon(BraceIcons.fa_ruler_combined).SetIconColor("#ba4040");
            AddBlock("GC_autogol").SetTitle("SeasonStats.on_autogoal").SetIcon(BraceIcons.fa_person_circle_xmark).SetIconColor("#ba4040");
            EndSection();

            StartSection("SeasonStats.goals_conceded_per_slot", BraceIcons.fa_cloud_bolt);
            // The conceded slot blocks mirror the scored ones above, id for id, and are shown or
            // hidden by the same rule.
            AddBlock("GC_slot_1").SetTitle("SeasonStats.na").SetIcon(BraceIcons.fa_arrow_right_from_bracket).SetIconColor("#ba4040").HideContent();
            AddBlock("GC_slot_2").SetTitle("SeasonStats.na").SetIcon(BraceIcons.fa_arrows_left_right_to_line).SetIconColor("#ba4040").HideContent();
            AddBlock("GC_slot_3").SetTitle("SeasonStats.na").SetIcon(BraceIcons.fa_arrow_right_to_bracket).SetIconColor("#ba4040").HideContent();
            AddBlock("GC_slot_4").SetTitle("SeasonStats.na").SetIcon(BraceIcons.fa_arrow_right_from_bracket).SetIconColor("#ba4040").HideContent();
            AddBlock("GC_slot_5").SetTitle("SeasonStats.na").SetIcon(BraceIcons.fa_arrows_left_right_to_line).SetIconColor("#ba4040").HideContent();
            AddBlock("GC_slot_6").SetTitle("SeasonStats.na").SetIcon(BraceIcons.fa_arrow_right_to_bracket).SetIconColor("#ba4040").HideContent();
            AddBlock("GC_slot_ET").SetTitle("SeasonStats.na").SetIcon(BraceIcons.fa_e).SetIconColor("#ba4040").HideContent();
            EndSection();

            StartSection("SeasonStats.cards_summary", BraceIcons.fa_square);
            // These card blocks show totals plus a per-match average, which SetBlocks fills.
            AddBlock("yellow").SetTitle("SeasonStats.yellow").SetIcon(BraceIcons.fa_square_o).SetIconColor("#cccc00");
            AddBlock("red").SetTitle("SeasonStats.red").SetIcon(BraceIcons.fa_square_o).SetIconColor("#e63900");
            EndSection();

        }
        protected override async Task FetchData()
        {
            await base.FetchData();

            // The first load is all competitions at location Na, so both slot sections start
            // hidden.
            await SetBlocks(TournamentItem.GetAllCompetitions(), Locations.Na);
        }
        /// <summary>
        /// Fills every block from one download: it requests stats for ti and loc, awaits the shared
        /// PostRequestor, then writes each value and subtitle. The filter handlers wrap this call
        /// in EnterOnPending/ExitFromPending; FetchData calls it without a pending state.
        /// </summary>
        private async Task SetBlocks(TournamentItem ti, Locations loc)
        {
            TeamStatsRequestor req = new TeamStatsRequestor();
            req.DownloadStats(ti, loc);
            await PostRequestor.Instance.FetchResponse();
            // A server error only raises a toast. The method carries on and writes the blocks from
            // whatever req holds.
            if(req.ServerError != null) Toast.SetText(req.ServerError.ToString()).Show();

            // GetTotal*(false) gives a count and GetTotal*(true) a percentage shown with one
            // decimal, so 58.333 becomes "58.3%". Values and subtitles built here start with "#",
            // while titles such as "SeasonStats.wins" are passed as keys.
            Get("W")?.SetValue(req.GetTotalWins(false).ToString()).SetSubtitle("#" + req.GetTotalWins(true).ToString("0.0")+"%");
            Get("D")?.SetValue(req.GetTotalDraws(false).ToString()).SetSubtitle("#" + req.GetTotalDraws(true).ToString("0.0") + "%");
            Get("L")?.SetValue(req.GetTotalDefeats(false).ToString()).SetSubtitle("#" + req.GetTotalDefeats(true).ToString("0.0") + "%");

            GameItem? bestWin = req.GetBestWin();
            GameItem? worstDefeat = req.GetWorstDefeat();
            // With no best win or worst defeat, the block shows the SeasonStats.na text and an
            // empty subtitle; otherwise it shows the score and the game's title.
            if(bestWin == null) Get("BW")?.SetValue(Localization.GetText("SeasonStats.na")).SetSubtitle("");
            else Get("BW")?.SetValue(bestWin.OwnTeamScore.ToString() + " - " + bestWin.OpposingTeamScore.ToString()).SetSubtitle("#" + bestWin.Title);
            if (worstDefeat == null) Get("WD")?.SetValue(Localization.GetText("SeasonStats.na")).SetSubtitle("");
            else Get("WD")?.SetValue(worstDefeat.OwnTeamScore.ToString() + " - " + worstDefeat.OpposingTeamScore.ToString()).SetSubtitle("#" + worstDefeat.Title);
            // The longest winning and losing runs are shown as plain counts, with no subtitle.
            Get("BWS")?.SetValue(req.GetMaxWinSerie().ToString());
            Get("WDS")?.SetValue(req.GetMaxLostSerie().ToString());

            TeamStatsItem stats = req.TeamStats;
            // Averages stay 0 when no games came back, which avoids dividing by zero; 17 goals
            // over 10 games gives "1.7" followed by the per-match text.
            double avgGs = 0;
            if (req.Games.Count != 0) avgGs = stats.TotalGoalsScored / Convert.ToDouble(req.Games.Count);
            Get("GS_total")?.SetValue(stats.TotalGoalsScored.ToString()).SetSubtitle("#" + avgGs.ToString("0.0") + Localization.GetText("SeasonStats.per_match"));
            // Each goal type is shown as a count plus its share of total goals scored, taken from
            // GetScoredPercentage.
            Get("GS_action")?.SetValue(stats.OnActionGoalsScored.ToString()).SetSubtitle("#" + stats.GetScoredPercentage(stats.OnActionGoalsScored).ToString("0.0") + "%");
            Get("GS_penalty")?.SetValue(stats.OnPenaltyGoalsScored.ToString()).SetSubtitle("#" + stats.GetScoredPercentage(stats.OnPenaltyGoalsScored).ToString("0.0") + "%");
            Get("GS_freekick")?.SetValue(stats.OnFreeKickGoalsScored.ToString()).SetSubtitle("#" + stats.GetScoredPercentage(stats.OnFreeKickGoalsScored).ToString("0.0") + "%");
            Get("GS_corner")?.SetValue(stats.OnCornerGoalsScored.ToString()).SetSubtitle("#" + stats.GetScoredPercentage(stats.OnCornerGoalsScored).ToString("0.0") + "%");
            Get("GS_autogol")?.SetValue(stats.OnAutoGoalsScored.ToString()).SetSubtitle("#" + stats.GetScoredPercentage(stats.OnAutoGoalsScored).ToString("0.0") + "%");

            // Per-slot numbers are not shown for the all-competitions selection: the blocks get
            // the placeholder title and value, are hidden, and keepSlotsHidden is set.
            if(ti.Id == AppConfig.TOURC.ALL_COMPETITIONS_ID)
            {
                Get("GS_slot_1")?.SetTitle("SeasonStats.na").SetValue(Localization.GetText("SeasonStats.na")).HideContent();
                Get("GS_slot_2")?.SetTitle("SeasonStats.na").SetValue(Localization.GetText("SeasonStats.na")).HideContent();
                Get("GS_slot_3")?.SetTitle("SeasonStats.na").SetValue(Localization.GetText("SeasonStats.na")).HideContent();
                Get("GS_slot_4")?.SetTitle("SeasonStats.na").SetValue(Localization.GetText("SeasonStats.na")).HideContent();
                Get("GS_slot_5")?.SetTitle("SeasonStats.na").SetValue(Localization.GetText("SeasonStats.na")).HideContent();
                Get("GS_slot_6")?.SetTitle("SeasonStats.na").SetValue(Localization.GetText("SeasonStats.na")).HideContent();
                Get("GS_slot_ET")?.SetTitle("SeasonStats.na").SetValue(Localization.GetText("SeasonStats.na")).HideContent();
                keepSlotsHidden = true;
            }
            else
            {
                // For a specific tournament, each block's title is the slot label from
                // GetGoalScoredTimeSlot and its value is that slot's goal count.
                Get("GS_slot_1")?.SetTitle("#" + stats.GetGoalScoredTimeSlot(1)).SetValue(stats.GetGoalsScoredInSlot(1).ToString()).ShowContent();
                Get("GS_slot_2")?.SetTitle("#" + stats.GetGoalScoredTimeSlot(2)).SetValue(stats.GetGoalsScoredInSlot(2).ToString()).ShowContent();
                Get("GS_slot_3")?.SetTitle("#" + stats.GetGoalScoredTimeSlot(3)).SetValue(stats.GetGoalsScoredInSlot(3).ToString()).ShowContent();
                Get("GS_slot_4")?.SetTitle("#" + stats.GetGoalScoredTimeSlot(4)).SetValue(stats.GetGoalsScoredInSlot(4).ToString()).ShowContent();
                Get("GS_slot_5")?.SetTitle("#" + stats.GetGoalScoredTimeSlot(5)).SetValue(stats.GetGoalsScoredInSlot(5).ToString()).ShowContent();
                Get("GS_slot_6")?.SetTitle("#" + stats.GetGoalScoredTimeSlot(6)).SetValue(stats.GetGoalsScoredInSlot(6).ToString()).ShowContent();
                // The ET block is shown only when the tournament plays extra time, using slot
                // index 7.
                if (ti.WithET)
                {
                    Get("GS_slot_ET")?.SetTitle("#" + stats.GetGoalScoredTimeSlot(7)).SetValue(stats.GetGoalsScoredInSlot(7).ToString()).ShowContent();
                    keepETSlotHidden = false;
                }
                else
                {
                    Get("GS_slot_ET")?.SetTitle("SeasonStats.na").SetValue(Localization.GetText("SeasonStats.na")).HideContent();
                    keepETSlotHidden = true;
                }
                // This branch clears keepSlotsHidden, yet the flag covers the conceded slots as
                // well, because the conceded branch below makes the same ti check.
                keepSlotsHidden = false;
            }
            
            double avgGc = 0;
            // Goals conceded use the same zero-games guard and per-match format as goals scored.
            if (req.Games.Count != 0) avgGc = stats.TotalGoalsConceded / Convert.ToDouble(req.Games.Count);
            Get("GC_total")?.SetValue(stats.TotalGoalsConceded.ToString()).SetSubtitle("#" + avgGc.ToString("0.0") + Localization.GetText("SeasonStats.per_match"));
            // Shares here come from GetConcededPercentage, so they are relative to total goals
            // conceded.
            Get("GC_action")?.SetValue(stats.OnActionGoalsConceded.ToString()).SetSubtitle("#" + stats.GetConcededPercentage(stats.OnActionGoalsConceded).ToString("0.0") + "%");
            Get("GC_penalty")?.SetValue(stats.OnPenaltyGoalsConceded.ToString()).SetSubtitle("#" + stats.GetConcededPercentage(stats.OnPenaltyGoalsConceded).ToString("0.0") + "%");
            Get("GC_freekick")?.SetValue(stats.OnFreeKickGoalsConceded.ToString()).SetSubtitle("#" + stats.GetConcededPercentage(stats.OnFreeKickGoalsConceded).ToString("0.0") + "%");
            Get("GC_corner")?.SetValue(stats.OnCornerGoalsConceded.ToString()).SetSubtitle("#" + stats.GetConcededPercentage(stats.OnCornerGoalsConceded).ToString("0.0") + "%");
            Get("GC_autogol")?.SetValue(stats.OnAutoGoalsConceded.ToString()).SetSubtitle("#" + stats.GetConcededPercentage(stats.OnAutoGoalsConceded).ToString("0.0") + "%");

            // This is the same all-competitions test as for goals scored, so both slot sections
            // are hidden or shown together. The flags are not written again here.
            if (ti.Id == AppConfig.TOURC.ALL_COMPETITIONS_ID)
            {
                Get("GC_slot_1")?.SetTitle("SeasonStats.na").SetValue(Localization.GetText("SeasonStats.na")).HideContent();
                Get("GC_slot_2")?.SetTitle("SeasonStats.na").SetValue(Localization.GetText("SeasonStats.na")).HideContent();
                Get("GC_slot_3")?.SetTitle("SeasonStats.na").SetValue(Localization.GetText("SeasonStats.na")).HideContent();
                Get("GC_slot_4")?.SetTitle("SeasonStats.na").SetValue(Localization.GetText("SeasonStats.na")).HideContent();
                Get("GC_slot_5")?.SetTitle("SeasonStats.na").SetValue(Localization.GetText("SeasonStats.na")).HideContent();
                Get("GC_slot_6")?.SetTitle("SeasonStats.na").SetValue(Localization.GetText("SeasonStats.na")).HideContent();
                Get("GC_slot_ET")?.SetTitle("SeasonStats.na").SetValue(Localization.GetText("SeasonStats.na")).HideContent();
            }
            else
            {
                Get("GC_slot_1")?.SetTitle("#" + stats.GetGoalConcededTimeSlot(1)).SetValue(stats.GetGoalsConcededInSlot(1).ToString()).ShowContent();
                Get("GC_slot_2")?.SetTitle("#" + stats.GetGoalConcededTimeSlot(2)).SetValue(stats.GetGoalsConcededInSlot(2).ToString()).ShowContent();
                Get("GC_slot_3")?.SetTitle("#" + stats.GetGoalConcededTimeSlot(3)).SetValue(stats.GetGoalsConcededInSlot(3).ToString()).ShowContent();
                Get("GC_slot_4")?.SetTitle("#" + stats.GetGoalConcededTimeSlot(4)).SetValue(stats.GetGoalsConcededInSlot(4).ToString()).ShowContent();
                Get("GC_slot_5")?.SetTitle("#" + stats.GetGoalConcededTimeSlot(5)).SetValue(stats.GetGoalsConcededInSlot(5).ToString()).ShowContent();
                Get("GC_slot_6")?.SetTitle("#" + stats.GetGoalConcededTimeSlot(6)).SetValue(stats.GetGoalsConcededInSlot(6).ToString()).ShowContent();
                // As for goals scored, the conceded ET block depends on ti.WithET and uses slot
                // index 7.
                if (ti.WithET) Get("GC_slot_ET")?.SetTitle("#" + stats.GetGoalConcededTimeSlot(7)).SetValue(stats.GetGoalsConcededInSlot(7).ToString()).ShowContent();
                else Get("GC_slot_ET")?.SetTitle("SeasonStats.na").SetValue(Localization.GetText("SeasonStats.na")).HideContent();
            }
            double avgYel = 0;
            // Cards use the same zero-games guard as the goal averages.
            if (req.Games.Count != 0) avgYel = stats.YellowCards / Convert.ToDouble(req.Games.Count);
            Get("yellow")?.SetValue(stats.YellowCards.ToString()).SetSubtitle("#" + avgYel.ToString("0.0") + Localization.GetText("SeasonStats.per_match"));
            double avgRed = 0;
            if (req.Games.Count != 0) avgRed = stats.RedCards / Convert.ToDouble(req.Games.Count);
            Get("red")?.SetValue(stats.RedCards.ToString()).SetSubtitle("#" + avgRed.ToString("0.0") + Localization.GetText("SeasonStats.per_match"));
        }
        /// <summary>
        /// Re-applies the hiding that SetBlocks recorded when the page is shown. The two flag
        /// checks can overlap, which only hides the ET blocks twice.
        /// </summary>
        public override void PageLoaded()
        {
            base.PageLoaded();
            if (keepSlotsHidden)
            {
                Get("GS_slot_1")?.HideContent();
                Get("GS_slot_2")?.HideContent();
                Get("GS_slot_3")?.HideContent();
                Get("GS_slot_4")?.HideContent();
                Get("GS_slot_5")?.HideContent();
                Get("GS_slot_6")?.HideContent();
                Get("GS_slot_ET")?.HideContent();
                Get("GC_slot_1")?.HideContent();
                Get("GC_slot_2")?.HideContent();
                Get("GC_slot_3")?.HideContent();
                Get("GC_slot_4")?.HideContent();
                Get("GC_slot_5")?.HideContent();
                Get("GC_slot_6")?.HideContent();
                Get("GC_slot_ET")?.HideContent();
            }
            if (keepETSlotHidden)
            {
                Get("GS_slot_ET")?.HideContent();
                Get("GC_slot_ET")?.HideContent();
            }
        }
        /// <summary>
        /// Does the same re-hiding as PageLoaded, for when the page is shown again.
        /// </summary>
        public override void PageReloaded()
        {
            base.PageReloaded();
            if (keepSlotsHidden)
            {
                Get("GS_slot_1")?.HideContent();
                Get("GS_slot_2")?.HideContent();
                Get("GS_slot_3")?.HideContent();
                Get("GS_slot_4")?.HideContent();
                Get("GS_slot_5")?.HideContent();
                Get("GS_slot_6")?.HideContent();
                Get("GS_slot_ET")?.HideContent();
                Get("GC_slot_1")?.HideContent();
                Get("GC_slot_2")?.HideContent();
                Get("GC_slot_3")?.HideContent();
                Get("GC_slot_4")?.HideContent();
                Get("GC_slot_5")?.HideContent();
                Get("GC_slot_6")?.HideContent();
                Get("GC_slot_ET")?.HideContent();
            }
            if (keepETSlotHidden)
            {
                Get("GS_slot_ET")?.HideContent();
                Get("GC_slot_ET")?.HideContent();
            }
        }

        /// <summary>
        /// Copies both filter values to AppInstance, where PlayedGamesPage.FetchData reads them,
        /// then opens that page inside a pending state. If either filter is missing, the previous
        /// AppInstance selection stays in place.
        /// </summary>
        protected override async void OnBottomButtonClick()
        {
            base.OnBottomButtonClick();
            if (locationFilter != null && tournamentFilter != null)
            {
                AppInstance.Instance.SelectedTournament = tournamentFilter.GetValue();
                AppInstance.Instance.SelectedLocation = locationFilter.GetValue();
            }
            EnterOnPending(2);
            await Navigator.GoToPage(typeof(PlayedGamesPage));
            ExitFromPending();
        }
    }
}

/*
 * Builds the hub page for the selected team. It has a header with the team's logo, name and
 * season, back and edit icons, and a grid of buttons that each open one team page. FetchData
 * queues squad, tournament, calendar and formation downloads and sends them with a single
 * PostRequestor fetch. It then toasts the first error found and writes counts onto three of the
 * buttons' alerts. RefetchData reuses the data already in AppInstance to refresh the header and
 * those counts without downloading again.
 */
using System.Threading.Tasks;
using BraceUtils;
using BraceServerInterface;

namespace BraceVisualConcept
{
    public class TeamMenuPage : BasePage
    {
        /// <summary>
        /// Kept so RefetchData can update the title and round image when the selected team's name
        /// or logo changes.
        /// </summary>
        private IHeader? header;
        private IMenuButton? bSquad;
        /// <summary>
        /// Only the squad, games and tournaments buttons are stored, because only their alert texts
        /// are rewritten after the page is built.
        /// </summary>
        private IMenuButton? bGamesToPlayed;
        private IMenuButton? bTournaments;

        public TeamMenuPage(ViewElementCreator creator, INavigator navigator, Platforms platform) : base(creator, navigator, platform) { }

        protected override void DefinePage()
        {
            base.DefinePage();
            header = AddViewElement<IHeader>();

            // With no selected team, the header still gets the shield image, an empty title and
            // the season label followed by an empty value.
            if (AppInstance.Instance.SelectedTeam == null)
                header.AddRoundImage(null, BraceIcons.fa_shield).AddTitle("#" + string.Empty).AddSubtitle("#" + Localization.GetText("TeamMenu.season", true, false) + ": " + string.Empty);
            else
                header.AddRoundImage(AppInstance.Instance.SelectedTeam.Logo, BraceIcons.fa_shield)
                    .AddTitle("#" + AppInstance.Instance.SelectedTeam.Name)
                    .AddSubtitle("#" + Localization.GetText("TeamMenu.season", true, false) + ": " + AppInstance.Instance.SelectedTeam.GetSeason());

            header.AddTopLeftIcon(BraceIcons.fa_angle_left, async () =>
            {
                EnterOnPending(2);
                await Navigator.GoBack(1);
                ExitFromPending();
            })
            .AddTopRightIcon(BraceIcons.fa_pen_to_square, async () =>
            {
                EnterOnPending(2);
                await Navigator.GoToPage(typeof(TeamEditPage));
                ExitFromPending();
            });

            var menu = AddViewElement<IMenuGrid>()
                .OverlapHeader();

            bSquad = menu.AddButton()
                .SetTitle("TeamMenu.squad")
                .SetIcon(BraceIcons.fa_group)
                .OnClick(async () =>
                {
                    EnterOnPending(2);
                    await Navigator.GoToPage(typeof(SquadPage));
                    ExitFromPending();
                });

            bGamesToPlayed = menu.AddButton()
                .SetTitle("TeamMenu.games_to_be_played")
                .SetIcon(BraceIcons.fa_soccer_ball_o)
                .OnClick(async () =>
                {
                    EnterOnPending(2);
                    await Navigator.GoToPage(typeof(ToBePlayedGamesPage));
                    ExitFromPending();
                });

            // The calendar, formations, stats and rankings buttons hide their alert and are not
            // stored, since nothing updates them later.
            menu.AddButton()
                .SetTitle("TeamMenu.calendar")
                .SetIcon(BraceIcons.fa_calendar)
                .HideAlert()
                .OnClick(async () =>
                {
                    EnterOnPending(2);
                    await Navigator.GoToPage(typeof(CalendarPage));
                    ExitFromPending();
                });
            bTournaments = menu.AddButton()
                .SetTitle("TeamMenu.tournaments")
                .SetIcon(BraceIcons.fa_trophy)
                .OnClick(async () =>
                {
                    EnterOnPending(2);
                    await Navigator.GoToPage(typeof(TournamentListPage));
                    ExitFromPending();
                });
            menu.AddButton()
                .SetTitle("TeamMenu.formations")
                .SetIcon(BraceIcons.fa_arrows_down_to_people)
                .HideAlert()
                .OnClick(async () =>
                {
                    // Formations open only when AppInstance reports enough players; otherwise a
                    // toast is shown and no navigation happens.
                    if (AppInstance.Instance.EnoughPlayersNumberForFormations())
                    {
                        EnterOnPending(2);
                        await Navigator.GoToPage(typeof(FormationEditorPage));
                        ExitFromPending();
                    }
                    else
                    {
                        Toast?.SetText("TeamMenu.player_number_error").Show();
                    }
                });
            menu.AddButton()
                .SetTitle("TeamMenu.stats")
                .SetIcon(BraceIcons.fa_line_chart)
                .HideAlert()
                .OnClick(async () =>
                {
                    EnterOnPending(2);
                    await Navigator.GoToPage(typeof(SeasonStatsPage));
                    ExitFromPending();
                });

            menu.AddButton()
                .SetTitle("TeamMenu.rankings")
                .SetIcon(BraceIcons.fa_sort_numeric_asc)
                .HideAlert()
                .OnClick(async () =>
                {
                    EnterOnPending(2);
                    await Navigator.GoToPage(typeof(RankingsPage));
                    ExitFromPending();
                });
        }

        protected override async Task FetchData()
        {
            await base.FetchData();

            // The four requestors are created first and a single FetchResponse call follows. Each
            // requestor's ServerError is read only after that call.
            var reqPlayer = new PlayersRequestor().DownloadSquad();
            var reqTournament = new TournamentRequestor().DownloadTournaments();
            var reqCalendar = new CalendarRequestor().DownloadCalendarEvents();
            var reqFormation = new FormationRequestor().DownloadFormations();
            
            await PostRequestor.Instance.FetchResponse(true);

            // Only the first failing request gets a toast, checked in the order squad,
            // tournaments, calendar, formations. The alert counts below are written whether or not
            // any request failed.
            if (reqPlayer.ServerError != null)
            {
                Toast?.SetText(reqPlayer.ServerError.ToString()).Show();
            }
            else if (reqTournament.ServerError != null)
            {
                Toast?.SetText(reqTournament.ServerError.ToString()).Show();
            }
            else if (reqCalendar.ServerError != null)
            {
                Toast?.SetText(reqCalendar.ServerError.ToString()).Show();
            }
            else if (reqFormation.ServerError != null)
            {
                Toast?.SetText(reqFormation.ServerError.ToString()).Show();
            }
            
            bSquad?.ShowAlert().SetAlertText(AppInstance.Instance.GetSquad().Count.ToString());
            // While a game is ongoing, the games button shows "1" instead of the number of games
            // still to play.
            if (AppInstance.Instance.NoGameOnGoing(null))
                bGamesToPlayed?.ShowAlert().SetAlertText(AppInstance.Instance.GetToDoGames().Count.ToString());
            else
                bGamesToPlayed?.ShowAlert().SetAlertText("1");
            bTournaments?.ShowAlert().SetAlertText(AppInstance.Instance.GetTournaments(false, false).Count.ToString());
        }

        /// <summary>
        /// Runs without awaiting and returns the base task, so the header and counts are updated
        /// before the base refetch starts.
        /// </summary>
        protected override Task RefetchData()
        {
            if (AppInstance.Instance.SelectedTeam != null)
            {
                header?.SetTitle("#" + AppInstance.Instance.SelectedTeam.Name);
                header?.SetRoundImage(AppInstance.Instance.SelectedTeam.Logo);
            }
            bSquad?.ShowAlert().SetAlertText(AppInstance.Instance.GetSquad().Count.ToString());
            bTournaments?.ShowAlert().SetAlertText(AppInstance.Instance.GetTournaments(false, false).Count.ToString());
            if (AppInstance.Instance.NoGameOnGoing(null))
                bGamesToPlayed?.ShowAlert().SetAlertText(AppInstance.Instance.GetToDoGames().Count.ToString());
            else
                bGamesToPlayed?.ShowAlert().SetAlertText("1");

            return base.RefetchData();
        }
    }
}

/*
 * Fetches team and player statistics through the shared PostRequestor and derives summaries from
 * the results. Each download builds a form dictionary from the selected team (and player) plus its
 * arguments, then calls CreateRequest, sets a scope, adds the form, and registers OnSuccess and
 * OnError before CloseRequest. The callbacks write into the requestors' public fields instead of
 * returning values. TeamStatsRequestor pairs the downloaded goal counts with locally held played
 * games, filtered by tournament and location, and its result, streak and form methods all read
 * that Games list. PlayerStatsRequestor loads one player's statistics or a team ranking list,
 * which it names and sorts.
 */
using BraceUtils;
using System.Collections.Generic;
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace BraceServerInterface {

    public class TeamStatsRequestor : DedicatedRequestor {
        /// <summary>
        /// Replaced as a whole by the download callbacks; after a success callback it is never
        /// null.
        /// </summary>
        public TeamStatsItem TeamStats;
        /// <summary>
        /// Filled from AppInstance's played games, not from the server response. It is ordered by
        /// GameItem's own comparison, and the streak and last-five methods depend on that order.
        /// </summary>
        public List<GameItem> Games;

        public TeamStatsRequestor() {
            TeamStats = new TeamStatsItem();
            Games = new List<GameItem>();
        }

        /// <summary>
        /// Restores the constructor state; the error callback uses it to clear both results.
        /// </summary>
        public void Reset() {
            TeamStats = new TeamStatsItem();
            Games = new List<GameItem>();
        }

        /// <summary>
        /// Builds fresh localized labels on every call, in the order both, home, away.
        /// </summary>
        public List<string> GetLocations() {
            return new List<string> {
                            Localization.GetText("Common.both"),
                            Localization.GetText("Common.home"),
                            Localization.GetText("Common.away") };
        }

        /// <summary>
        /// Does nothing when no team is selected. The location is sent as its integer enum value
        /// under "LOC". The success callback rebuilds TeamStats and Games, and the error callback
        /// records the error and clears both through Reset.
        /// </summary>
        public void DownloadStats(TournamentItem tournament, Locations location) {
            if (AppInstance.Instance.SelectedTeam == null) {
                return;
            }
            MyDictionary form_dict = new MyDictionary();
            form_dict.Add("T_ID", AppInstance.Instance.SelectedTeam.Id);
            form_dict.Add("TouID", tournament.Id);
            form_dict.Add("LOC", (int)location);

            PostRequestor.Instance.CreateRequest(typeof(TeamStatsRequestor));
            PostRequestor.Instance.SetGetScope();
            PostRequestor.Instance.AddFormDictionary(form_dict);

            PostRequestor.Instance.OnSuccess((PostRequestor.Response response) => {
                try {
                    var team_stat_jobject = response.Data as JObject;
                    if (team_stat_jobject == null) {
                        TeamStats = new TeamStatsItem();
                        return;
                    }
                    // A time slot goals value that serializes as an empty array "[]" is removed
                    // before conversion, so TeamStatsItem keeps its default for that member
                    // instead of receiving the array.
                    if (team_stat_jobject?.TryGetValue("TimeSlotGoalsScored", out var goals_scored) == true && goals_scored.ToString() == "[]") {
                        team_stat_jobject.Remove("TimeSlotGoalsScored");
                    }
                    if (team_stat_jobject?.TryGetValue("TimeSlotGoalsConceded", out var goals_conceded) == true && goals_conceded.ToString() == "[]") {
                        team_stat_jobject.Remove("TimeSlotGoalsConceded");
                    }
                    // Null data, a null conversion result or any exception falls back to an empty
                    // TeamStatsItem, so the totals below always have an object to write to.
                    TeamStatsItem parsed_stats = team_stat_jobject?.ToObject<TeamStatsItem>();
                    if (parsed_stats != null) {
                        TeamStats = parsed_stats;
                    } else {
                        TeamStats = new TeamStatsItem();
                    }
                }
                catch (Exception) {
                    TeamStats = new TeamStatsItem();
                }
                if (TeamStats == null) {
                    TeamStats = new TeamStatsItem();
                }
                // Totals are recomputed from the five per-kind counts and replace any value the
                // server sent. For example, 3 action, 1 penalty, 0 free kick, 2 corner and 1 auto
                // goal give 7.
                TeamStats.TotalGoalsScored = 0;
                TeamStats.TotalGoalsScored += TeamStats.OnActionGoalsScored;
                TeamStats.TotalGoalsScored += TeamStats.OnPenaltyGoalsScored;
                TeamStats.TotalGoalsScored += TeamStats.OnFreeKickGoalsScored;
                TeamStats.TotalGoalsScored += TeamStats.OnCornerGoalsScored;
                TeamStats.TotalGoalsScored += TeamStats.OnAutoGoalsScored;
                TeamStats.TotalGoalsConceded = 0;
                TeamStats.TotalGoalsConceded += TeamStats.OnActionGoalsConceded;
                TeamStats.TotalGoalsConceded += TeamStats.OnPenaltyGoalsConceded;
                TeamStats.TotalGoalsConceded += TeamStats.OnFreeKickGoalsConceded;
                TeamStats.TotalGoalsConceded += TeamStats.OnCornerGoalsConceded;
                TeamStats.TotalGoalsConceded += TeamStats.OnAutoGoalsConceded;
                // Games are refreshed from local data on each success and then sorted.
                FilterPlayedGames(tournament, location);
                Games.Sort();
            });

            PostRequestor.Instance.OnError((PostRequestor.Response response) => {
                AddCodeServerError(response.ErrorCode);
                Reset();
            });

            PostRequestor.Instance.CloseRequest();
        }

        /// <summary>
        /// ALL_COMPETITIONS_ID keeps games from every tournament, and Locations.Na turns off the
        /// location filter. For example, tournament 5 with Na keeps all of its games, while
        /// tournament 5 with any other location keeps only its games at that location.
        /// </summary>
        public void FilterPlayedGames(TournamentItem tournament, Locations location) {
            if (tournament.Id == AppConfig.TOURC.ALL_COMPETITIONS_ID) {
                Games = AppInstance.Instance.GetPlayedCompetitiveGames(null, Locations.Na).FindAll(g => location == Locations.Na || (g.Location == location));
            } else {
                Games = AppInstance.Instance.GetPlayedCompetitiveGames(null, Locations.Na).FindAll(g => location == Locations.Na ? (g.TournamentID == tournament.Id) : (g.Location == location && g.TournamentID == tournament.Id));
            }
            return;

        }

        /// <summary>
        /// With percentage set, returns wins divided by game count times 100, and 0 for an empty
        /// list; 3 wins in 8 games gives 37.5. Otherwise returns the raw win count as a double.
        /// </summary>
        public double GetTotalWins(bool percentage) {
            if (percentage) {
                if (Games.Count == 0) {
                    return 0;
                } else {
                    return 100 * Games.FindAll(g => g.OwnTeamScore > g.OpposingTeamScore).Count / Convert.ToDouble(Games.Count);
                }
            } else {
                return Games.FindAll(g => g.OwnTeamScore > g.OpposingTeamScore).Count;
            }
        }

        /// <summary>
        /// Same shape as GetTotalWins, counting games with equal scores.
        /// </summary>
        public double GetTotalDraws(bool percentage) {
            if (percentage) {
                if (Games.Count == 0) {
                    return 0;
                } else {
                    return 100 * Games.FindAll(g => g.OwnTeamScore == g.OpposingTeamScore).Count / Convert.ToDouble(Games.Count);
                }
            } else {
                return Games.FindAll(g => g.OwnTeamScore == g.OpposingTeamScore).Count;
            }
        }

        /// <summary>
        /// Same shape as GetTotalWins, counting games where the own score is lower.
        /// </summary>
        public double GetTotalDefeats(bool percentage) {
            if (percentage) {
                if (Games.Count == 0) {
                    return 0;
                } else {
                    return 100 * Games.FindAll(g => g.OwnTeamScore < g.OpposingTeamScore).Count / Convert.ToDouble(Games.Count);
                }
            } else {
                return Games.FindAll(g => g.OwnTeamScore < g.OpposingTeamScore).Count;
            }
        }

        /// <summary>
        /// Ranks wins by 2*own minus opposing, so goals scored weigh more than the margin. For
        /// example, 3-0 and 4-2 both score 6, 4-1 scores 7 and beats them, and on a tie the earlier
        /// game stays because only a strictly greater value replaces it. Returns null when there
        /// are no wins.
        /// </summary>
        public GameItem GetBestWin() {
            GameItem best_win = null;
            foreach (GameItem g in Games) {
                if (g.OwnTeamScore > g.OpposingTeamScore) {
                    if (best_win == null) {
                        best_win = g;
                        continue;
                    }
                    if ((2 * best_win.OwnTeamScore - best_win.OpposingTeamScore) < (2 * g.OwnTeamScore - g.OpposingTeamScore)) {
                        best_win = g;
                    }
                }
            }
            return best_win;
        }

        /// <summary>
        /// Ranks defeats by own minus 2*opposing, where lower is worse. For example, 0-3 gives -6
        /// and 1-4 gives -7, so 1-4 is chosen. On a tie the earlier game is kept, and the result is
        /// null when there are no defeats.
        /// </summary>
        public GameItem GetWorstDefeat() {
            GameItem worst_defeat = null;
            foreach (GameItem g in Games) {
                if (g.OwnTeamScore < g.OpposingTeamScore) {
                    if (worst_defeat == null) {
                        worst_defeat = g;
                        continue;
                    }
                    if ((worst_defeat.OwnTeamScore - 2 * worst_defeat.OpposingTeamScore) > (g.OwnTeamScore - 2 * g.OpposingTeamScore)) {
                        worst_defeat = g;
                    }
                }
            }
            return worst_defeat;
        }

        /// <summary>
        /// Returns the longest run of consecutive wins in list order, with draws and defeats
        /// resetting the count; W W D W W W gives 3.
        /// </summary>
        public int GetMaxWinSerie() {
            int result = 0, cont = 0;
            foreach (GameItem g in Games) {
                if ((g.OwnTeamScore - g.OpposingTeamScore) > 0) {
                    cont++;
                    if (cont > result) {
                        result = cont;
                    }
                }
                else {
                    cont = 0;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the longest run of consecutive defeats in list order, with draws and wins
        /// resetting the count.
        /// </summary>
        public int GetMaxLostSerie() {
            int result = 0, cont = 0;
            foreach (GameItem g in Games) {
                if ((g.OwnTeamScore - g.OpposingTeamScore) < 0) {
                    cont++;
                    if (cont > result) {
                        result = cont;
                    }
                }
                else {
                    cont = 0;
                }
            }
            return result;
        }

        /// <summary>
        /// Takes up to the last five games in list order, oldest of them first, and leaves unused
        /// trailing slots as "". For example, 3 games fill indexes 0 to 2 and leave 3 and 4 empty.
        /// </summary>
        public string[] GetLastFiveGames() {
            string[] result = new string[5];
            result[0] = result[1] = result[2] = result[3] = result[4] = "";
            int n = Games.Count;
            int index = 0;
            for (int i = Math.Max(n - 5, 0); i < n; i++) {
                GameItem g = Games[i];
                if (g.OwnTeamScore - g.OpposingTeamScore > 0) {
                    result[index] = Localization.GetText("won_char");
                }
                else if (g.OwnTeamScore - g.OpposingTeamScore == 0) {
                    result[index] = Localization.GetText("drawn_char");
                }
                else {
                    result[index] = Localization.GetText("lost_char");
                }
                index += 1;
            }
            return result;
        }
    }

    public class PlayerStatsRequestor : DedicatedRequestor {
        /// <summary>
        /// Replaced by each callback of DownloadPlayerStatistics.
        /// </summary>
        public PlayerStatsItem PlayerStatistics = new PlayerStatsItem();
        /// <summary>
        /// Filled and sorted by DownloadRankings.
        /// </summary>
        public List<RankingStatItem> Ranks = new List<RankingStatItem>();

        public void Reset() { 
            PlayerStatistics = new PlayerStatsItem();
            Ranks = new List<RankingStatItem>();
        }

        /// <summary>
        /// Returns false without sending anything when no player or team is selected. Otherwise it
        /// returns true once the request is closed, whatever the outcome, since the data only
        /// arrives in the callbacks.
        /// </summary>
        public bool DownloadPlayerStatistics(TournamentItem tournament) {
            if (AppInstance.Instance.SelectedPlayer == null || AppInstance.Instance.SelectedTeam == null) {
                return false;
            }
            MyDictionary form_dict = new MyDictionary();
            form_dict.Add("PlayerId", AppInstance.Instance.SelectedPlayer.Id);
            form_dict.Add("T_ID", AppInstance.Instance.SelectedTeam.Id);
            form_dict.Add("TouID", tournament.Id);

            PostRequestor.Instance.CreateRequest(typeof(PlayerStatsRequestor));
            PostRequestor.Instance.AddScope("GP");
            PostRequestor.Instance.AddFormDictionary(form_dict);

            PostRequestor.Instance.OnSuccess((PostRequestor.Response response) => {
                try {
                    // Non-object data, a null conversion result or an exception each leave an
                    // empty PlayerStatsItem.
                    PlayerStatsItem parsed_stats = (response.Data as JObject)?.ToObject<PlayerStatsItem>();
                    if (parsed_stats == null) {
                        PlayerStatistics = new PlayerStatsItem();
                    }
                    else {
                        PlayerStatistics = parsed_stats;
                    }
                }
                catch (Exception) {
                    PlayerStatistics = new PlayerStatsItem();
                }
            });

            // Clears only PlayerStatistics and leaves Ranks untouched.
            PostRequestor.Instance.OnError((PostRequestor.Response response) => {
                AddCodeServerError(response.ErrorCode);
                PlayerStatistics = new PlayerStatsItem();
            });
      
            PostRequestor.Instance.CloseRequest();

            return true;
        }

        /// <summary>
        /// Uses a throwaway PlayerStatsItem only to get the ranking property names, and localizes
        /// each one in the order given.
        /// </summary>
        public List<string> GetRankingNames() {
            PlayerStatsItem pitem = new PlayerStatsItem();
            List<string> ranks = new List<string>();
            foreach (string r in pitem.GetRankingPropertiesNames()) {
                ranks.Add(Localization.GetText(r, true, false));
            }
            return ranks;
        }

        /// <summary>
        /// Sorts Ranks in place and returns the same list rather than a copy, so a caller's changes
        /// affect Ranks.
        /// </summary>
        public List<RankingStatItem> GetPlayerValues() {
            Ranks.Sort();
            return Ranks;
        }

        /// <summary>
        /// Does nothing when no team is selected. The ranking kind is sent as its enum name under
        /// "Value".
        /// </summary>
        public void DownloadRankings(Rankings rank) {
            if (AppInstance.Instance.SelectedTeam == null) {
                return;
            }
            MyDictionary form_dict = new MyDictionary();
            form_dict.Add("T_ID", AppInstance.Instance.SelectedTeam.Id);
            form_dict.Add("Value", rank.ToString());

            PostRequestor.Instance.CreateRequest(typeof(PlayerStatsRequestor));
            PostRequestor.Instance.AddScope("GR");
            PostRequestor.Instance.AddFormDictionary(form_dict);

            PostRequestor.Instance.OnSuccess((PostRequestor.Response response) => {
                Ranks = response.GetItemsFromJson<RankingStatItem>();
                foreach (RankingStatItem rsi in Ranks) {
                    // A player not found locally gets an empty name rather than null.
                    PlayerItem player = AppInstance.Instance.GetPlayerById(rsi.PlayerId);
                    if (player == null) {
                        rsi.NameSurname = string.Empty;
                    }
                    else {
                        rsi.NameSurname = player.NameSurname;
                    }
                    // Only the two minutes-percentage rankings are flagged for percentage display.
                    if (rank == Rankings.MinutesOnSummonsPerc || rank == Rankings.MinutesOnPotentialSummonsPerc) {
                        rsi.PercentageFormat = true;
                    }
                    else {
                        rsi.PercentageFormat = false;
                    }
                }
                // The loop has already assigned every NameSurname, so this removes only entries
                // whose matched player has a null NameSurname.
                Ranks.RemoveAll(r => r.NameSurname == null);
                Ranks.Sort();
            });

            // Records the error and clears Ranks.
            PostRequestor.Instance.OnError((PostRequestor.Response response) => {
                AddCodeServerError(response.ErrorCode);
                Ranks = new List<RankingStatItem>();
            });

            PostRequestor.Instance.CloseRequest();
        }
    }
}

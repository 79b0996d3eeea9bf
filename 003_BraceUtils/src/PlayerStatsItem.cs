/*
 * Per-player season totals for scoring, discipline, grades, appearances, minutes and training,
 * plus a per-game formatter and the list of stats offered for rankings. The class carries no JSON
 * attributes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace BraceUtils
{
    public class PlayerStatsItem : Item
    {
        public int GoalsScored { get; set; }
        public int Assists { get; set; }
        public int Autogoals { get; set; }
        public int GoalsConceded { get; set; }
        public int CleanSheets { get; set;}
        public int PenaltiesKilled { get; set; }

        public int YellowCards { get; set; }
        public int RedCards { get; set; }

        public double AverageGrade { get; set; }
        public int MOMelections { get; set; }

        public int Presences { get; set; }
        public int FromStartPresences { get; set; }
        public int Summons { get; set; }
        public int MinutesPlayed { get; set; }
        public double MinutesOnSummonsPerc { get; set; }
        public double MinutesOnPotentialSummonsPerc { get; set; }

        public int TrainingPresences { get; set; }
        public int TrainingLatePresences { get; set; }
        public int TrainingAbsences { get; set; }


        /// <summary>
        /// Divides value by Presences and formats the result with one decimal in the current UI
        /// culture. Example: 7 over 3 presences gives "2.3"; zero presences gives zero in the same
        /// format.
        /// </summary>
        public string GetPerGame(int value)
        {
            if (Presences == 0)
                return 0.ToString("0.0", CultureInfo.CurrentUICulture);

            return (Convert.ToDouble(value) / Convert.ToDouble(Presences)).ToString("0.0", CultureInfo.CurrentUICulture); 
        }


        /// <summary>
        /// Returns sixteen names spelled exactly like this class's properties, so renaming a
        /// property leaves its entry stale. PenaltiesKilled, TrainingLatePresences and
        /// TrainingAbsences are not listed, and a new list is built on each call.
        /// </summary>
        public List<string> GetRankingPropertiesNames()
        {
            return new List<string>()
                {
                    "GoalsScored",
                    "Assists",
                    "Autogoals",
                    "GoalsConceded",
                    "CleanSheets",
                    "YellowCards",
                    "RedCards",
                    "AverageGrade",
                    "MOMelections",
                    "Presences",
                    "FromStartPresences",
                    "Summons",
                    "MinutesPlayed",
                    "MinutesOnSummonsPerc",
                    "MinutesOnPotentialSummonsPerc",
                    "TrainingPresences"
                };
        }
    }
}

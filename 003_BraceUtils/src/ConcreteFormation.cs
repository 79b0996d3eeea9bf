using System.Collections.Generic;

namespace BraceUtils
{
    /// <summary>
    /// A formation filled with players: OnFieldPlayers follow the slots that Pattern lays out, the
    /// goalkeeper in slot 0, and OnBenchPlayers hold the rest of the pool.
    /// </summary>
    public class ConcreteFormation
    {
        public int Id { get; set; }
        public string Pattern { get; set; }
        public List<FormationPlayerItem> OnFieldPlayers { get; set; }
        public List<FormationPlayerItem> OnBenchPlayers { get; set; }

        /// <summary>
        /// The player in slot 0, or null when nobody is on the field.
        /// </summary>
        public FormationPlayerItem Goalkeeper => OnFieldPlayers.Count > 0 ? OnFieldPlayers[0] : null;

        public ConcreteFormation()
        {
            Pattern = string.Empty;
            OnFieldPlayers = new List<FormationPlayerItem>();
            OnBenchPlayers = new List<FormationPlayerItem>();
        }

        public ConcreteFormation Copy() => FormationBuilder.CopyFormation(this);

        /// <summary>
        /// Finds a player on the field, or also on the bench when onlyOnField is false.
        /// </summary>
        public bool TryGetPlayer(int id, out FormationPlayerItem player, bool onlyOnField = true)
        {
            player = OnFieldPlayers.Find(p => p.Id == id);
            if (player == null && !onlyOnField)
                player = OnBenchPlayers.Find(p => p.Id == id);
            return player != null;
        }

        /// <summary>
        /// Swaps the slots of two different players on the field.
        /// </summary>
        public bool SwitchPlayers(int id1, int id2)
        {
            int i1 = OnFieldPlayers.FindIndex(p => p.Id == id1);
            int i2 = OnFieldPlayers.FindIndex(p => p.Id == id2);
            if (i1 < 0 || i2 < 0 || i1 == i2)
                return false;

            (OnFieldPlayers[i1], OnFieldPlayers[i2]) = (OnFieldPlayers[i2], OnFieldPlayers[i1]);
            return true;
        }

        /// <summary>
        /// The bench player idIn takes the field slot of idOut, who takes his place on the bench.
        /// </summary>
        public bool DoSubstitution(int idIn, int idOut)
        {
            int iIn = OnBenchPlayers.FindIndex(p => p.Id == idIn);
            int iOut = OnFieldPlayers.FindIndex(p => p.Id == idOut);
            if (iIn < 0 || iOut < 0)
                return false;

            (OnBenchPlayers[iIn], OnFieldPlayers[iOut]) = (OnFieldPlayers[iOut], OnBenchPlayers[iIn]);
            return true;
        }
    }
}

/*
 * Submits a game's result. The game events are split by type into separate form lists, and summons
 * are added for non-friendly games. The game is marked played with its score only after the server
 * accepts the request.
 */
using BraceUtils;

namespace BraceServerInterface;

public partial class GameRequestor : DedicatedRequestor
{
    //Friendly and competitive games.
    public void SendGameEventsAndSummons(GameItem game, int ownTeamScore, int opposingTeamScore, List<GameEventItem> events, List<PlayerSummon>? summons = null)
    {
        // A game already marked played is not sent again.
        if (game.WasPlayed) return;
        var req = PostRequestor.Instance;
        MyDictionary reviewGameFormDictionary = new MyDictionary();
        req.CreateRequest(typeof(GameRequestor));
        req.AddScope("OS");
        reviewGameFormDictionary.Add("G_ID", game.Id);
        reviewGameFormDictionary.Add("GS", GetSpecificEvents<GoalScoredItem>(events));
        reviewGameFormDictionary.Add("GC", GetSpecificEvents<GoalConcededItem>(events));
        reviewGameFormDictionary.Add("C", GetSpecificEvents<CardItem>(events));
        reviewGameFormDictionary.Add("PK", GetSpecificEvents<PenaltyKilledItem>(events));
        reviewGameFormDictionary.Add("PM", GetSpecificEvents<PenaltyMissedItem>(events));
        reviewGameFormDictionary.Add("S", GetSpecificEvents<SubstitutionItem>(events));
        // Summons are sent only for a non-friendly game with a non-null list.
        if (!game.IsFriendly && summons != null)
        {
            reviewGameFormDictionary.Add("SUMMONS", summons);
        }
        req.AddFormDictionary(reviewGameFormDictionary);
        req.OnSuccess(response => {
            game.OwnTeamScore = ownTeamScore;
            game.OpposingTeamScore = opposingTeamScore;
            game.WasPlayed = true;
        });
        req.OnError(response => {
            AddCodeServerError(response.ErrorCode);
        });
        req.CloseRequest();
    }

    /// <summary>
    /// OfType keeps list order and also matches derived types. From the events goal, card, goal,
    /// the GoalScoredItem call returns both goals.
    /// </summary>
    private static List<T> GetSpecificEvents<T>(List<GameEventItem> events) where T : GameEventItem
    {
        return events.OfType<T>().ToList();
    }
}

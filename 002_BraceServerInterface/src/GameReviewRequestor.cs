/*
 * Loads and edits the review data of one game, held in the private Game field, which SetGame must
 * fill before any other call does work. DownloadData rebuilds AppInstance's events, grades and man
 * of the match from the server. SendGrades and SaveManOfTheMatch post edits for the same game.
 * Requests go through the shared PostRequestor.Instance. Shared state changes only in the
 * callbacks, apart from the clearing at the start of a download.
 */
using BraceUtils;
using Newtonsoft.Json.Linq;

namespace BraceServerInterface;

public class GameReviewRequestor : DedicatedRequestor
{
    private GameItem? Game = null;

    public void SetGame(GameItem game)
    {
        Game = game;
    }

    /// <summary>
    /// Returns false when no game is set and true otherwise. An unplayed game returns true without
    /// a request and leaves the shared events and grades untouched.
    /// </summary>
    public bool DownloadData()
    {
        if (Game == null) return false;
        if(!Game.WasPlayed) return true;
        // Events and grades are emptied before the request, so the previous game's data is not
        // shown while it runs.
        AppInstance.Instance.GameEvents = new List<GameEventItem>();
        AppInstance.Instance.Grades = new List<PlayerGradeItem>();
        var req = PostRequestor.Instance;
        req.CreateRequest(typeof(GameRequestor));
        req.AddScope("G");
        MyDictionary getReviewFormDictionary = new MyDictionary();
        getReviewFormDictionary.Add("G_ID", Game.Id);
        req.AddFormDictionary(getReviewFormDictionary);
        req.OnSuccess(response =>
        {
            AppInstance.Instance.GameEvents = new List<GameEventItem>();
            AppInstance.Instance.GameEvents.AddRange(response.GetItemsFromJson<GoalScoredItem>("GS"));
            AppInstance.Instance.GameEvents.AddRange(response.GetItemsFromJson<GoalConcededItem>("GC"));
            AppInstance.Instance.GameEvents.AddRange(response.GetItemsFromJson<CardItem>("C"));
            AppInstance.Instance.GameEvents.AddRange(response.GetItemsFromJson<PenaltyKilledItem>("PK"));
            AppInstance.Instance.GameEvents.AddRange(response.GetItemsFromJson<PenaltyMissedItem>("PM"));
            AppInstance.Instance.GameEvents.AddRange(response.GetItemsFromJson<SubstitutionItem>("S"));
            // The six event arrays are merged, then sorted by the items' own ordering.
            AppInstance.Instance.GameEvents.Sort();
            // Grades and man of the match are read only for non-friendly games. A missing GRADES
            // array gives an empty list, and the MOM id is turned into a player through
            // GetPlayerById.
            if (!Game.IsFriendly)
            {
                List<PlayerGradeItem>? grades = response.GetValue<JArray>("GRADES")?.ToObject<List<PlayerGradeItem>>();
                if(grades == null)
                    AppInstance.Instance.Grades = new List<PlayerGradeItem>();
                else
                    AppInstance.Instance.Grades = grades;
                ExtractGradesNames();
                AppInstance.Instance.Grades.Sort();
                var mom = response.GetValue<int>("MOM");
                AppInstance.Instance.ManOfTheMatch = AppInstance.Instance.GetPlayerById(mom);
            }
            // For friendly games the server's MIN and TIMES overwrite the game's values. Every
            // event then takes the game's minutes and times.
            if (Game.IsFriendly)
            {
                Game.MinutesPerTime = response.GetValue<int>("MIN");
                Game.Times = response.GetValue<int>("TIMES");
            }
            foreach (GameEventItem e in AppInstance.Instance.GameEvents)
            {
                e.MinutesPerTime = Game.MinutesPerTime;
                e.Times = Game.Times;
            }
        });
        req.OnError(response => {
            AppInstance.Instance.GameEvents = new List<GameEventItem>();
            AppInstance.Instance.Grades = new List<PlayerGradeItem>();
            AddCodeServerError(response.ErrorCode);
        });
        req.CloseRequest();
        return true;
    }

    /// <summary>
    /// There is no success callback, so this call leaves the local grades unchanged.
    /// </summary>
    public void SendGrades(List<PlayerGradeItem> grades)
    {
        if (Game == null) return;
        var req = PostRequestor.Instance;
        req.CreateRequest(typeof(GameRequestor));
        req.AddScope("SG");
        MyDictionary sendGradesFormDictionary = new MyDictionary();
        sendGradesFormDictionary.Add("G_ID", Game.Id);
        sendGradesFormDictionary.Add("GRADES", grades);
        req.AddFormDictionary(sendGradesFormDictionary);
        req.OnError(response => {
            AddCodeServerError(response.ErrorCode);
        });
        req.CloseRequest();
    }

    //Only mom or manager, but there is no way of knowing what is POST_MANAGER so we always do it.
    public bool SaveManOfTheMatch(Item item)
    {
        if (Game == null) return false;
        if (Game.IsFriendly) return false;
        // Only a PlayerItem is accepted, and any other item returns false with no request. True
        // means the request was issued, and ManOfTheMatch changes only on success.
        PlayerItem? player = item as PlayerItem;
        if (player == null) return false;
        var req = PostRequestor.Instance;
        req.CreateRequest(typeof(GameRequestor));
        req.AddScope("SM");
        MyDictionary sendManOfTheMatchFormDictionary = new MyDictionary();
        sendManOfTheMatchFormDictionary.Add("G_ID", Game.Id);
        sendManOfTheMatchFormDictionary.Add("MOM", player.Id);
        req.AddFormDictionary(sendManOfTheMatchFormDictionary);
        req.OnSuccess(response => {
            AppInstance.Instance.ManOfTheMatch = player;
        });
        req.OnError(response => {
            AddCodeServerError(response.ErrorCode);
        });
        req.CloseRequest();
        return true;
    }

    /// <summary>
    /// Copies each grade's names from the matching player, or sets empty strings when GetPlayerById
    /// finds none. RemoveAll then drops grades whose NameSurname is still null, which happens only
    /// when a matching player has a null NameSurname.
    /// </summary>
    private void ExtractGradesNames()
    {
        foreach(PlayerGradeItem grade in AppInstance.Instance.Grades)
        {
            if(grade.PlayerId == 0)
            {
                grade.NameSurname = string.Empty;
                grade.Surname = string.Empty;
            }
            PlayerItem? player = AppInstance.Instance.GetPlayerById(grade.PlayerId);
            if (player == null)
            {
                grade.NameSurname = string.Empty;
                grade.Surname = string.Empty;
            }
            else
            {
                grade.NameSurname = player.NameSurname;
                grade.Surname = player.Surname;
            }
        }
        AppInstance.Instance.Grades.RemoveAll(g => g.NameSurname == null);
    }
}

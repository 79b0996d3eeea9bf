/*
 * Sends the selected team's calendar requests to the server and mirrors the results into the
 * shared AppInstance calendar. Every method builds a form and drives the shared
 * PostRequestor.Instance through the same sequence: CreateRequest, a scope, AddFormDictionary,
 * OnSuccess and OnError callbacks, then CloseRequest. Local state changes only inside those
 * callbacks. The create methods check fields in a fixed order, anchor the picked time to
 * AppInstance.Instance.SelectedDay and tag the form with a TYPE code of C, T or G. The download
 * and delete paths use the same three codes. No method sends anything when no team is selected.
 */
using BraceUtils;

namespace BraceServerInterface;

public class CalendarRequestor : DedicatedRequestor
{
    /// <summary>
    /// Returns this so further calls can be chained. When no team is selected it returns at once
    /// without a request.
    /// </summary>
    public CalendarRequestor DownloadCalendarEvents()
    {
        if (AppInstance.Instance.SelectedTeam == null) return this;
        var req = PostRequestor.Instance;
        req.CreateRequest(typeof(CalendarRequestor));
        req.SetGetScope();
        var form = new MyDictionary();
        form.Add("T_ID", AppInstance.Instance.SelectedTeam.Id);
        req.AddFormDictionary(form);
        // The C array goes through SetCalendar first. The G games and T training sessions are then
        // appended to the list that GetCalendar(false) returns. A null G or T array adds nothing.
        req.OnSuccess(response =>
        {
            try
            {
                AppInstance.Instance.SetCalendar(response.GetItemsFromJson<CalendarEventItem>("C"));
                var games = response.GetItemsFromJson<GameItem>("G");
                if (games != null)
                    AppInstance.Instance.GetCalendar(false).AddRange(games);
                var trainings = response.GetItemsFromJson<TrainingSession>("T");
                if (trainings != null)
                    AppInstance.Instance.GetCalendar(false).AddRange(trainings);
                // When a game is in progress, its Game reference is replaced by the downloaded
                // object with the same Id from GetToDoGames, so later edits reach the current
                // calendar entry. If that Id is no longer among the to-do games, the ongoing game
                // is removed.
                if (!AppInstance.Instance.NoGameOnGoing(null))
                {
                    var ongoing = AppInstance.Instance.GameOngoing;
                    if (ongoing?.Game != null)
                    {
                        var game = AppInstance.Instance.GetToDoGames().Find(x => x.Id == ongoing.Game.Id);
                        if (game == null)
                            AppInstance.Instance.RemoveOnGoingGame();
                        else
                            ongoing.Game = game;
                    }
                }
            }
            catch(Exception)
            {
                // Any exception while reading the response leaves an empty calendar rather than a
                // partly filled one.
                AppInstance.Instance.SetCalendar(new List<CalendarEventItem>());
            }
        });
        req.OnError(response =>
        {
            // Offline failures keep whatever calendar is already loaded. Other failures empty it
            // and record the server error code.
            if (response.IsOffline())
                return;
            AppInstance.Instance.SetCalendar(new List<CalendarEventItem>());
            AddCodeServerError(response.ErrorCode);
        });
        req.CloseRequest();
        return this;
    }

    /// <summary>
    /// Validation stops at the first missing field, TITLE before DT, so a call records at most one
    /// form error.
    /// </summary>
    public void CreateGenericEvent(MyDictionary form)
    {
        if (AppInstance.Instance.SelectedTeam == null) return;
        if (form.IsNullOrEmpty("TITLE"))
        {
            AddFormError("TITLE", "Calendar.title_alert");
            return;
        }

        if (form.IsNullOrEmpty("DT"))
        {
            AddFormError("DT", "Calendar.time_alert");
            return;
        }

        var dt = form.Get<DateTime>("DT");
        // Only the hour and minute of the picked value are kept and added to SelectedDay. A picked
        // 18:30 gives SelectedDay plus 18 hours and 30 minutes, and seconds are dropped. The
        // adjusted value is written back, so the server and the local item carry the same time.
        dt = AppInstance.Instance.SelectedDay.AddHours(dt.Hour).AddMinutes(dt.Minute);
        form.Set("DT", dt);
        form.Add("TYPE", "C");
        form.Add("T_ID", AppInstance.Instance.SelectedTeam.Id);
        var req = PostRequestor.Instance;
        req.CreateRequest(typeof(CalendarRequestor));
        req.SetCreateScope();
        req.AddFormDictionary(form);
        // A returned Id of -1 adds no local item. Otherwise the event is built from the adjusted
        // time and the form title, with a missing title becoming an empty string.
        req.OnSuccess(response =>
        {
            var id = response.GetValue<int>("Id");
            if (id == -1) return;
            CalendarEventItem item = new CalendarEventItem
            {
                Id = id,
                DateTime = dt,
                Title = form.Get<string>("TITLE") ?? string.Empty
            };
            AppInstance.Instance.AddCalendarEvent(item);
        });
        req.OnError(response =>
        {
            AddCodeServerError(response.ErrorCode);
        });
        req.CloseRequest();
    }

    /// <summary>
    /// Training sessions need only DT, and the local item gets an empty title.
    /// </summary>
    public void CreateTrainingSession(MyDictionary form)
    {
        if (AppInstance.Instance.SelectedTeam == null) return;
        if (form.IsNullOrEmpty("DT"))
        {
            AddFormError("DT", "Calendar.time_alert");
            return;
        }

        var dt = form.Get<DateTime>("DT");
        dt = AppInstance.Instance.SelectedDay.AddHours(dt.Hour).AddMinutes(dt.Minute);
        form.Set("DT", dt);
        form.Add("TYPE", "T");
        form.Add("T_ID", AppInstance.Instance.SelectedTeam.Id);
        var req = PostRequestor.Instance;
        req.CreateRequest(typeof(CalendarRequestor));
        req.SetCreateScope();
        req.AddFormDictionary(form);
        req.OnSuccess(response =>
        {
            var id = response.GetValue<int>("Id");
            if (id == -1) return;
            TrainingSession item = new TrainingSession
            {
                Id = id,
                Title = "",
                DateTime = dt
            };
            AppInstance.Instance.AddCalendarEvent(item);
        });
        req.OnError(response =>
        {
            AddCodeServerError(response.ErrorCode);
        });
        req.CloseRequest();
    }

    /// <summary>
    /// Fields are checked in the order TITLE, DT, LOC, TIMES, MIN. DT is already rewritten in the
    /// form before LOC is checked, so a call that fails later still leaves the adjusted time in the
    /// form.
    /// </summary>
    public void CreateFriendlyGame(MyDictionary form)
    {
        if (AppInstance.Instance.SelectedTeam == null) return;
        if (form.IsNullOrEmpty("TITLE"))
        {
            AddFormError("TITLE", "Calendar.opposing_alert");
            return;
        }

        if (form.IsNullOrEmpty("DT"))
        {
            AddFormError("DT", "Calendar.time_alert");
            return;
        }

        var dt = form.Get<DateTime>("DT");
        dt = AppInstance.Instance.SelectedDay.AddHours(dt.Hour).AddMinutes(dt.Minute);
        form.Set("DT", dt);
        if (form.IsNullOrEmpty("LOC"))
        {
            AddFormError("LOC", "Calendar.location_alert");
            return;
        }

        if (form.IsNullOrEmpty("TIMES"))
        {
            AddFormError("TIMES", "Calendar.times_alert");
            return;
        }

        if (form.IsNullOrEmpty("MIN"))
        {
            AddFormError("MIN", "Calendar.minutes_alert");
            return;
        }

        form.Add("TYPE", "G");
        // Friendly games carry TOU_ID 0, the same tournament value the local item gets.
        form.Add("TOU_ID", 0);
        form.Add("T_ID", AppInstance.Instance.SelectedTeam.Id);
        var req = PostRequestor.Instance;
        req.CreateRequest(typeof(CalendarRequestor));
        req.SetCreateScope();
        req.AddFormDictionary(form);
        req.OnSuccess(response =>
        {
            var id = response.GetValue<int>("Id");
            if (id == -1) return;

            // The local game starts unplayed at 0-0, with location, times and minutes read back
            // from the submitted form.
            GameItem item = new GameItem
            {
                Id = id,
                DateTime = dt,
                Location = form.Get<Locations>("LOC"),
                TournamentID = 0,
                WasPlayed = false,
                OwnTeamScore = 0,
                OpposingTeamScore = 0,
                MinutesPerTime = form.Get<int>("MIN"),
                Times = form.Get<int>("TIMES"),
                Title = (form.Get<string>("TITLE") ?? string.Empty)
            };
            AppInstance.Instance.AddCalendarEvent(item);
        });
        req.OnError(response =>
        {
            AddCodeServerError(response.ErrorCode);
        });
        req.CloseRequest();
    }

    public void CreateCompetitiveGame(MyDictionary form)
    {
        if (AppInstance.Instance.SelectedTeam == null) return;
        if (form.IsNullOrEmpty("TITLE"))
        {
            AddFormError("TITLE", "Calendar.opposing_alert");
            return;
        }

        if (form.IsNullOrEmpty("DT"))
        {
            AddFormError("DT", "Calendar.time_alert");
            return;
        }

        var dt = form.Get<DateTime>("DT");
        dt = AppInstance.Instance.SelectedDay.AddHours(dt.Hour).AddMinutes(dt.Minute);
        form.Set("DT", dt);
        if (form.IsNullOrEmpty("LOC"))
        {
            AddFormError("LOC", "Calendar.location_alert");
            return;
        }

        if (form.IsNullOrEmpty("TOU_ID"))
        {
            AddFormError("TOU_ID", "Calendar.tournament_alert");
            return;
        }

        // TOU_ID arrives holding a TournamentItem, and a value that does not read as one is
        // treated like a missing key. The form then keeps only the tournament's Id, which is why
        // the success callback reads TOU_ID back as an int.
        TournamentItem? tournament = form.Get<TournamentItem>("TOU_ID");
        if (tournament == null)
        {
            AddFormError("TOU_ID", "Calendar.tournament_alert");
            return;
        }
        form.Set("TOU_ID", tournament.Id);

        form.Add("TYPE", "G");
        form.Add("T_ID", AppInstance.Instance.SelectedTeam.Id);
        var req = PostRequestor.Instance;
        req.CreateRequest(typeof(CalendarRequestor));
        req.SetCreateScope();
        req.AddFormDictionary(form);
        req.OnSuccess(response =>
        {
            var id = response.GetValue<int>("Id");
            if (id == -1) return;

            GameItem item = new GameItem
            {
                Id = id,
                DateTime = dt,
                Location = form.Get<Locations>("LOC"),
                TournamentID = form.Get<int>("TOU_ID"),
                WasPlayed = false,
                OwnTeamScore = 0,
                OpposingTeamScore = 0,
                Title = (form.Get<string>("TITLE") ?? string.Empty)
            };
            AppInstance.Instance.AddCalendarEvent(item);
        });
        req.OnError(response =>
        {
            AddCodeServerError(response.ErrorCode);
        });
        req.CloseRequest();
    }

    /// <summary>
    /// Returns true once the request is issued, not when the server confirms it. Returns false when
    /// no team is selected or the item is not in the current calendar. The item leaves the local
    /// calendar only in the success callback.
    /// </summary>
    public bool DeleteCalendarEvent(CalendarEventItem item)
    {
        if (AppInstance.Instance.SelectedTeam == null) return false;
        if (!AppInstance.Instance.GetCalendar(false).Contains(item)) return false;
        var form = new MyDictionary();
        // The TYPE code follows the item's runtime type. Anything that is neither a game nor a
        // training session is sent as C.
        if (item is GameItem)
            form.Add("TYPE", "G");
        else if (item is TrainingSession)
            form.Add("TYPE", "T");
        else form.Add("TYPE", "C");
        form.Add("T_ID", AppInstance.Instance.SelectedTeam.Id);
        var req = PostRequestor.Instance;
        req.CreateRequest(typeof(CalendarRequestor));
        req.SetDeleteScope();
        req.AddFormDictionary(form);
        req.AddId(item.Id);
        req.OnSuccess(response =>
        {
            AppInstance.Instance.GetCalendar(false).Remove(item);
        });
        req.OnError(response =>
        {
            AddCodeServerError(response.ErrorCode);
        });
        req.CloseRequest();
        return true;
    }

}

/*
 * Holds the exercises and attendance of one training session and syncs them with the server
 * through the shared PostRequestor singleton. DownloadItems always replaces Exercises, and fills
 * Presences only for sessions whose time has passed, joining them with the AppInstance squad so
 * every squad player gets an entry, with missing ones marked Absent. AddExercise, RemoveExercise
 * and SetAllAsPresent edit only the local lists; SaveExercises and SavePresences send them back,
 * the latter skipping Absent entries and future sessions. Unlike the other requestors, these
 * methods return nothing.
 */
using BraceUtils;
using Newtonsoft.Json.Linq;

namespace BraceServerInterface
{
    public class TrainingRequestor : DedicatedRequestor
    {
        /// <summary>
        /// Both lists are replaced by new instances on every download, so a reference taken earlier
        /// by a caller no longer reflects the current data.
        /// </summary>
        public List<ExerciseItem> Exercises = new();
        public List<TrainingPresenceItem> Presences = new();

        public void DownloadItems(TrainingSession session)
        {
            MyDictionary body = new();

            PostRequestor.Instance.CreateRequest(typeof(TrainingRequestor));
            PostRequestor.Instance.SetGetScope();

            body.Add("TS_ID", session.Id);
            // Presences are asked for only when the session time is now or earlier.
            if (IsTrainingPassed(session))
                body.Add("WITH_PRES", true);
            else
                body.Add("WITH_PRES", false);

            PostRequestor.Instance.AddFormDictionary(body);

            PostRequestor.Instance.OnSuccess((response) =>
            {
                // Any null along the chain yields an empty list instead of an exception.
                List<ExerciseItem>? exercises = response?.GetValue<JArray>("EX")?.ToObject<List<ExerciseItem>>();
                Exercises = exercises == null ? new() : exercises;

                // The passed check runs again inside the callback against the current time.
                if (IsTrainingPassed(session))
                {
                    List<TrainingPresenceItem>? presences = response?.GetValue<JArray>("PRES")?.ToObject<List<TrainingPresenceItem>>();
                    Presences = presences == null ? new() : presences;
                    FixPresences();
                }
                else
                {
                    Presences = new();
                }
            });

            PostRequestor.Instance.OnError((response) =>
            {
                AddCodeServerError(response.ErrorCode);
                // Both lists are emptied on error so data from an earlier session is not shown for
                // this one.
                Exercises = new();
                Presences = new();
            });

            PostRequestor.Instance.CloseRequest();
        }

        public void SaveExercises(TrainingSession session, List<ExerciseItem> exercises)
        {
            MyDictionary body = new();

            PostRequestor.Instance.CreateRequest(typeof(TrainingRequestor));
            // Save requests register no success callback, so the local lists stay as they are
            // whatever the outcome.
            PostRequestor.Instance.AddScope("SE");

            body.Add("TS_ID", session.Id);
            body.Add("EX", exercises);

            PostRequestor.Instance.AddFormDictionary(body);

            PostRequestor.Instance.OnError((response) =>
            {
                AddCodeServerError(response.ErrorCode);
            });

            PostRequestor.Instance.CloseRequest();
        }

        public void SavePresences(List<TrainingPresenceItem> presences, TrainingSession session)
        {
            // Attendance for a session that has not yet happened is not sent.
            if (!IsTrainingPassed(session))
                return;

            MyDictionary body = new();
            List<TrainingPresenceItem> presencesToSend = new();

            // Absent entries, including those FixPresences created for players with no record, are
            // left out; every other status is sent.
            foreach (TrainingPresenceItem presence in presences)
                if (presence.Status != PresenceStatus.Absent)
                    presencesToSend.Add(presence);

            PostRequestor.Instance.CreateRequest(typeof(TrainingRequestor));
            PostRequestor.Instance.AddScope("SP");

            body.Add("TS_ID", session.Id);
            body.Add("PRES", presencesToSend);

            PostRequestor.Instance.AddFormDictionary(body);

            PostRequestor.Instance.OnError((response) =>
            {
                AddCodeServerError(response.ErrorCode);
            });

            PostRequestor.Instance.CloseRequest();
        }

        public bool IsTrainingPassed(TrainingSession session)
        {
            // A session at 10:00 checked at exactly 10:00 gives CompareTo 0 and counts as passed.
            return session.DateTime.CompareTo(DateTime.Now) <= 0;
        }

        public void AddExercise(string name)
        {
            // With a limit of 10 and 10 exercises, 10 >= 10 records a limit error and adds
            // nothing.
            if(Exercises.Count >= AppConfig.TRRC.TrainingExercisesMaxNumber)
            {
                AddLimitError("Training.limit_reached", AppConfig.TRRC.TrainingExercisesMaxNumber);
                return;
            }

            // New exercises start as not done and exist only locally until SaveExercises sends
            // them.
            Exercises.Add(new ExerciseItem { Name = name, Done = false });
        }

        public void RemoveExercise(ExerciseItem item)
        {
            // An item not in the list is ignored.
            Exercises.Remove(item);
        }

        private void FixPresences()
        {
            foreach (TrainingPresenceItem presence in Presences)
            {
                // Names are copied from the squad held in AppInstance; a presence whose player is
                // not in the squad gets empty strings.
                PlayerItem? player = AppInstance.Instance.GetPlayerInSquadById(presence.PlayerId);
                if (player == null)
                {
                    presence.NameSurname = string.Empty;
                    presence.Surname = string.Empty;
                }
                else
                {
                    presence.NameSurname = player.NameSurname;
                    presence.Surname = player.Surname;
                }
            }

            // Drops entries whose name is still null after the copy above.
            Presences.RemoveAll(pres => pres.NameSurname == null);

            // Squad players that have no presence entry yet.
            List<PlayerItem> squadNotInPresences = AppInstance.Instance.GetSquad().FindAll((item) =>
            {
                return Presences.Find(p => p.PlayerId == item.Id) == null;
            });

            // These become Absent entries, which SavePresences later filters out again.
            foreach (PlayerItem item in squadNotInPresences)
                Presences.Add(
                    new TrainingPresenceItem
                    {
                        PlayerId = item.Id,
                        NameSurname = item.NameSurname,
                        Surname = item.Surname,
                        Status = PresenceStatus.Absent
                    });

            // The order comes from TrainingPresenceItem's own comparison.
            Presences.Sort();
        }

        public void SetAllAsPresent()
        {
            // Changes the local list only; nothing is sent until SavePresences.
            foreach (TrainingPresenceItem presence in Presences)
                presence.Status = PresenceStatus.Present;
        }
    }
}

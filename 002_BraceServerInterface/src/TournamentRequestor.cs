/*
 * Manages the tournaments of the selected team: downloads them, creates one after checking the
 * form and the tournament limit, and deletes one, all through the shared PostRequestor singleton
 * in the same build order as the other requestors. The team travels as a T_ID form value, and the
 * tournaments cached in AppInstance change only in success callbacks. A failed check records one
 * form or limit error and returns before any request is built.
 */
using BraceUtils;

namespace BraceServerInterface
{
    public class TournamentRequestor : DedicatedRequestor
    {
        public TournamentRequestor DownloadTournaments()
        {
            MyDictionary body = new MyDictionary();

            PostRequestor.Instance.CreateRequest(typeof(TournamentRequestor));
            PostRequestor.Instance.SetGetScope();

            // Without a selected team, T_ID is sent as 0 and the request is still made.
            if (AppInstance.Instance.SelectedTeam == null)
                body.Add("T_ID", 0);
            else
                body.Add("T_ID", AppInstance.Instance.SelectedTeam.Id);

            PostRequestor.Instance.AddFormDictionary(body);

            PostRequestor.Instance.OnSuccess((response) =>
            {
                // The parse result goes to SetTournaments as it is, null included, unlike
                // DownloadTeams, which branches on a null list.
                AppInstance.Instance.SetTournaments(response.GetItemsFromJson<TournamentItem>());
            });

            PostRequestor.Instance.OnError((response) =>
            {
                AddCodeServerError(response.ErrorCode);
            });

            PostRequestor.Instance.CloseRequest();

            return this;
        }

        public TournamentRequestor CreateTournament(MyDictionary form)
        {
            if (AppInstance.Instance.SelectedTeam == null)
                return this;

            // Fields are checked in order NAME, YC, MIN, TIMES, ET, and the first empty one stops
            // the call; ET reuses the times message key.
            if (form.IsNullOrEmpty("NAME"))
            {
                AddFormError("NAME", "Tournament.name_alert");
                return this;
            }

            if (form.IsNullOrEmpty("YC"))
            {
                AddFormError("YC", "Tournament.yellow_cards_alert");
                return this;
            }

            if (form.IsNullOrEmpty("MIN"))
            {
                AddFormError("MIN", "Tournament.minutes_alert");
                return this;
            }

            if (form.IsNullOrEmpty("TIMES"))
            {
                AddFormError("TIMES", "Tournament.times_alert");
                return this;
            }

            if (form.IsNullOrEmpty("ET"))
            {
                AddFormError("ET", "Tournament.times_alert");
                return this;
            }

            // The limit is the fixed AppConfig value, not a per-user one; with a limit of 5 and 5
            // existing tournaments, 5 >= 5 refuses locally.
            if (AppInstance.Instance.GetTournaments(false, false).Count() >= AppConfig.TOURC.MaxTournamentNumber)
            {
                AddLimitError("Tournament.limit_reached", AppConfig.TOURC.MaxTournamentNumber);
                return this;
            }

            // T_ID is written into the caller's own form dictionary, after all checks have passed,
            // so the caller's form is changed.
            form.Add("T_ID", AppInstance.Instance.SelectedTeam.Id);

            PostRequestor.Instance.CreateRequest(typeof(TournamentRequestor));
            PostRequestor.Instance.SetCreateScope();

            PostRequestor.Instance.AddFormDictionary(form);

            PostRequestor.Instance.OnSuccess((response) =>
            {
                // The id is read from the Id field here and is not checked for -1, so the item is
                // added with whatever id comes back.
                int id = response.GetValue<int>("Id");
                TournamentItem item = new TournamentItem()
                {
                    Id = id,
                    MinutesPerTime = form.Get<int>("MIN"),
                    Times = form.Get<int>("TIMES"),
                    WithET = form.Get<bool>("ET"),
                    YellowCardsForDisq = form.Get<int>("YC")
                };

                string? tournamentName = form.Get<string>("NAME");
                item.Name = tournamentName == null ? string.Empty : tournamentName;

                AppInstance.Instance.AddTournament(item);
            });

            PostRequestor.Instance.OnError((res) =>
            {
                // The server's limit code is mapped to the same message as the local check.
                if (res.ErrorCode == AppConfig.LIMIT_REACHED_NUMBER)
                {
                    AddLimitError("Tournament.limit_reached", AppConfig.TOURC.MaxTournamentNumber);
                    return;
                }

                AddCodeServerError(res.ErrorCode);
            });

            PostRequestor.Instance.CloseRequest();

            return this;
        }

        public TournamentRequestor DeleteTournament(TournamentItem item)
        {
            // Only tournaments present in the cached list can be deleted; others are ignored
            // silently.
            if (!AppInstance.Instance.GetTournaments(false, false).Contains(item))
                return this;

            PostRequestor.Instance.CreateRequest(typeof(TournamentRequestor));
            PostRequestor.Instance.SetDeleteScope();
            PostRequestor.Instance.AddId(item.Id);

            PostRequestor.Instance.OnSuccess((response) =>
            {
                AppInstance.Instance.RemoveTournament(item);
            });

            PostRequestor.Instance.OnError((response) =>
            {
                AddCodeServerError(response.ErrorCode);
            });

            PostRequestor.Instance.CloseRequest();

            return this;
        }
    }
}

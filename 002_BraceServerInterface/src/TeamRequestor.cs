/*
 * Keeps the team list cached in AppInstance in step with the server by downloading, creating,
 * editing and deleting teams through the shared PostRequestor singleton. Each request method
 * builds its call in the same order: CreateRequest with this type, a scope call, optional id, form
 * or file data, the OnSuccess and OnError callbacks, then CloseRequest. Cached teams in
 * AppInstance change only inside success callbacks. Validation failures record one error through
 * the inherited helpers and return before any request is created, and every public request method
 * returns this so calls can be chained.
 */
using BraceUtils;

namespace BraceServerInterface
{
    public class TeamRequestor : DedicatedRequestor
    {
        /// <summary>
        /// Copies the team references into a new list typed as Item, so callers can add to or
        /// remove from it without touching AppInstance.Teams, while the TeamItem objects themselves
        /// stay shared.
        /// </summary>
        public List<Item> GetTeams()
        {
            List<Item> teams = new List<Item>();

            foreach (TeamItem teamItem in AppInstance.Instance.Teams)
                teams.Add(teamItem);

            return teams;
        }

        public TeamRequestor DownloadTeams()
        {
            PostRequestor.Instance.CreateRequest(typeof(TeamRequestor));
            PostRequestor.Instance.SetGetScope();

            PostRequestor.Instance.OnSuccess((res) =>
            {
                List<TeamItem>? parsedTeams = res.GetItemsFromJson<TeamItem>();
                // A response with no parseable list counts as having no teams, so the list is
                // emptied along with the calendar, tournaments, squad and formations, which would
                // otherwise keep data from a team that no longer exists.
                if (parsedTeams == null)
                {
                    AppInstance.Instance.Teams = new();
                    AppInstance.Instance.Calendar.Clear();
                    AppInstance.Instance.Tournaments.Clear();
                    AppInstance.Instance.Squad.Clear();
                    AppInstance.Instance.Formations.Clear();
                }
                else
                {
                    AppInstance.Instance.SetTeamList(parsedTeams);
                }
            });

            PostRequestor.Instance.OnError((res) =>
            {
                AddCodeServerError(res.ErrorCode);
            });

            PostRequestor.Instance.CloseRequest();

            return this;
        }

        public TeamRequestor CreateTeam(MyDictionary form)
        {
            // Checks run in order NAME, DATE, then the limit, and only the first failure is
            // recorded.
            if (form.IsNullOrEmpty("NAME"))
            {
                AddFormError("NAME", "TeamCreationErrors.invalid_name");
                return this;
            }

            if (form.IsNotDefined("DATE"))
            {
                AddFormError("DATE", "TeamCreationErrors.invalid_date");
                return this;
            }

            // TeamsMaxNumber comes from UserRequestor.DownloadUserinfo, which uses 2 when the
            // server sends 0; with 2 teams and a limit of 2, 2 >= 2 refuses locally without any
            // request.
            if (AppInstance.Instance.Teams.Count >= AppInstance.Instance.TeamsMaxNumber)
            {
                AddLimitError("TeamCreationErrors.limit_reached", AppInstance.Instance.TeamsMaxNumber);
                return this;
            }

            PostRequestor.Instance.CreateRequest(typeof(TeamRequestor));
            PostRequestor.Instance.SetCreateScope();

            PostRequestor.Instance.AddFormDictionary(form);

            // Only the key is passed here, after the whole form has already been added, and only
            // when a logo is present.
            if (!form.IsNullOrEmpty("LOGO"))
                PostRequestor.Instance.AddFile("LOGO");

            PostRequestor.Instance.OnSuccess((response) =>
            {
                // An id of -1 means no team was created, so nothing is added locally and no error
                // is recorded.
                int id = response.GetValue<int>();
                if (id == -1)
                    return;

                // The local item is built from the submitted form, not from the response, which
                // carries only the id.
                TeamItem teamItem = new TeamItem()
                {
                    Id = id,
                    StartDate = form.Get<DateTime>("DATE")
                };

                string? teamName = form.Get<string>("NAME");
                if (teamName != null)
                    teamItem.Name = teamName;

                byte[]? teamLogo = form.Get<byte[]>("LOGO");
                if (teamLogo != null)
                    teamItem.Logo = teamLogo;

                AppInstance.Instance.AddTeam(teamItem);
            });

            PostRequestor.Instance.OnError((response) =>
            {
                // The server's limit code gets the same message as the local check, so the user
                // sees one text whichever side catches the limit.
                if (response.ErrorCode == AppConfig.LIMIT_REACHED_NUMBER)
                {
                    AddLimitError("TeamCreationErrors.limit_reached", AppInstance.Instance.TeamsMaxNumber);
                    return;
                }

                AddCodeServerError(response.ErrorCode);
            });

            PostRequestor.Instance.CloseRequest();

            return this;
        }

        public TeamRequestor EditTeam(MyDictionary form)
        {
            // With no selected team the call does nothing and records no error.
            if (AppInstance.Instance.SelectedTeam == null)
                return this;

            if (form.IsNullOrEmpty("NAME"))
            {
                AddFormError("NAME", "TeamCreationErrors.invalid_name");
                return this;
            }

            // The selected team is captured now, so the success callback updates this object even
            // if the selection changes before the response arrives.
            TeamItem team = AppInstance.Instance.SelectedTeam;
            PostRequestor.Instance.CreateRequest(typeof(TeamRequestor));
            PostRequestor.Instance.SetEditScope();
            PostRequestor.Instance.AddId(team.Id);
            PostRequestor.Instance.AddFormDictionary(form);

            if (!form.IsNullOrEmpty("LOGO"))
                PostRequestor.Instance.AddFile("LOGO");

            PostRequestor.Instance.OnSuccess((response) =>
            {
                string? teamName = form.Get<string>("NAME");
                byte[]? teamLogo = form.Get<byte[]>("LOGO");

                team.Name = teamName == null ? string.Empty : teamName;
                // A form without a logo clears the team's logo to an empty array rather than
                // keeping the old one.
                team.Logo = teamLogo == null ? Array.Empty<byte>() : teamLogo;
            });

            PostRequestor.Instance.OnError((response) =>
            {
                AddCodeServerError(response.ErrorCode);
            });

            PostRequestor.Instance.CloseRequest();

            return this;
        }

        public TeamRequestor DeleteTeam(TeamItem team)
        {
            // Teams not in the cached list are ignored without a request or an error.
            if (!AppInstance.Instance.Teams.Contains(team))
                return this;

            PostRequestor.Instance.CreateRequest(typeof(TeamRequestor));
            PostRequestor.Instance.SetDeleteScope();
            PostRequestor.Instance.AddId(team.Id);

            PostRequestor.Instance.OnSuccess((response) =>
            {
                AppInstance.Instance.RemoveTeam(team);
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

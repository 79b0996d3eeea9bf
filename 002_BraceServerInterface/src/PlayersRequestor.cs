/*
 * Validates player forms and sends player and squad requests through the shared
 * PostRequestor.Instance, then mirrors each successful reply in AppInstance.Instance. Each request
 * method builds one request in a fixed order: CreateRequest, a scope, form fields or an id, the
 * OnSuccess and OnError handlers, and CloseRequest. Validation stops at the first bad field,
 * reports it with AddFormError and sends nothing. Player methods return the requestor itself so
 * calls can be chained. The squad methods work with the team in AppInstance.Instance.SelectedTeam
 * and resolve player ids through GetPlayerById.
 */
using System;
using System.Collections.Generic;
using BraceUtils;

namespace BraceServerInterface
{
    public sealed class PlayersRequestor : DedicatedRequestor
    {
        /// <summary>
        /// Replaces AppInstance.Instance.Players with the downloaded list, or with an empty list
        /// when the reply yields none. The error handler only reports the code and leaves the
        /// current list untouched.
        /// </summary>
        public PlayersRequestor DownloadPlayers()
        {
            PostRequestor.Instance.CreateRequest(typeof(PlayersRequestor));
            PostRequestor.Instance.SetGetScope();

            PostRequestor.Instance.OnSuccess((PostRequestor.Response res) =>
            {
                AppInstance.Instance.Players = res.GetItemsFromJson<PlayerItem>();

                if (AppInstance.Instance.Players == null)
                {
                    AppInstance.Instance.Players = new List<PlayerItem>();
                }
            });
            PostRequestor.Instance.OnError((PostRequestor.Response res) =>
            {
                AddCodeServerError(res.ErrorCode);
            });
            PostRequestor.Instance.CloseRequest();

            return this;
        }

        /// <summary>
        /// Checks NAME, SUR, BIR, SEX and POS in that order, then the player limit, and only then
        /// sends the create request. With addToSquad the scope is CA and T_ID carries teamId, which
        /// defaults to 0.
        /// </summary>
        public PlayersRequestor CreatePlayer(MyDictionary form, bool addToSquad, int teamId = 0)
        {
            if (form.IsNullOrEmpty("NAME"))
            {
                AddFormError("NAME", "PlayerCreation.name_alert");
                return this;
            }

            if (form.IsNullOrEmpty("SUR"))
            {
                AddFormError("SUR", "PlayerCreation.surname_alert");
                return this;
            }

            // The parsed birthday is kept in a local so the success handler uses the same value
            // that passed the age check.
            var birthday = form.Get<DateTime>("BIR");
            if (!IsReasonableAge(birthday))
            {
                AddFormError("BIR", "PlayerCreation.birthday_alert");
                return this;
            }

            if (form.IsNullOrEmpty("SEX"))
            {
                AddFormError("SEX", "PlayerCreation.sex_alert");
                return this;
            }

            if (form.IsNullOrEmpty("POS"))
            {
                AddFormError("POS", "PlayerCreation.position_alert");
                return this;
            }

            // The limit is checked locally first. The server can still refuse with
            // LIMIT_REACHED_NUMBER, and the error handler turns that code into the same limit
            // message.
            if (AppInstance.Instance.Players.Count >= AppInstance.Instance.MaxPlayerNumber)
            {
                AddLimitError("PlayerCreation.squad_page_limit", AppInstance.Instance.MaxPlayerNumber);
                return this;
            }

            PostRequestor.Instance.CreateRequest(typeof(PlayersRequestor));
            if (addToSquad)
            {
                PostRequestor.Instance.AddScope("CA");
                form.Add("T_ID", teamId);
            }
            else
            {
                PostRequestor.Instance.SetCreateScope();
            }
            PostRequestor.Instance.AddFormDictionary(form);

            // The photo goes as a file part only when the form holds one.
            if (!form.IsNullOrEmpty("IMAGE"))
                PostRequestor.Instance.AddFile("IMAGE");

            PostRequestor.Instance.OnSuccess((PostRequestor.Response response) =>
            {
                var newId = response.GetValue<int>("Id");
                // The new local player takes its height and weight from the AppConfig.PRC
                // defaults, because this method reads no height or weight from the form.
                PlayerItem newPlayer = new PlayerItem
                {
                    Id = newId,
                    Position = form.Get<Positions>("POS"),
                    Birthday = birthday,
                    Height = AppConfig.PRC.DEFAULT_HEIGHT,
                    Weight = AppConfig.PRC.DEFAULT_WEIGHT,
                    Sex = form.Get<Sex>("SEX"),
                    Name = form.Get<string>("NAME") ?? string.Empty,
                    Surname = form.Get<string>("SUR") ?? string.Empty,
                };
                // The image is copied only when the form holds a non-null byte array under IMAGE.
                if (form.TryGetValue<byte[]>("IMAGE", out byte[]? imgBytes) && imgBytes is not null)
                {
                    newPlayer.Image = imgBytes;
                }
                AppInstance.Instance.Players.Add(newPlayer);

                // A player created into a squad is added to both Players and the squad.
                if (addToSquad)
                {
                    AppInstance.Instance.AddPlayerToSquad(newPlayer);
                }
            });
            PostRequestor.Instance.OnError((PostRequestor.Response response) =>
            {
                if (response.ErrorCode == AppConfig.LIMIT_REACHED_NUMBER)
                {
                    AddLimitError("PlayerCreation.squad_page_limit", AppInstance.Instance.MaxPlayerNumber);
                    return;
                }
                AddCodeServerError(response.ErrorCode);
            });
            PostRequestor.Instance.CloseRequest();

            return this;
        }

        /// <summary>
        /// Validates the edit form, rewrites H and W as whole numbers and sends the edit for
        /// AppInstance.Instance.SelectedPlayer. When no player is selected it returns after
        /// validation and sends nothing.
        /// </summary>
        public PlayersRequestor EditPlayer(MyDictionary form)
        {
            if (form.IsNullOrEmpty("NAME"))
            {
                AddFormError("NAME", "PlayerCreation.name_alert");
                return this;
            }

            if (form.IsNullOrEmpty("SUR"))
            {
                AddFormError("SUR", "PlayerCreation.surname_alert");
                return this;
            }

            var birthday = form.Get<DateTime>("BIR");
            if (!IsReasonableAge(birthday))
            {
                AddFormError("BIR", "PlayerCreation.birthday_alert");
                return this;
            }

            if (form.IsNullOrEmpty("H"))
            {
                AddFormError("H", "PlayerCreation.height_alert");
                return this;
            }
            // Text that is not a number gives 0, which the range check below refuses.
            double.TryParse(form.Get<string>("H"), out double heightD);

            if (heightD is < AppConfig.PRC.MIN_HEIGHT or > AppConfig.PRC.MAX_HEIGHT)
            {
                AddFormError("H", "PlayerCreation.height_alert");
                return this;
            }
            // Convert.ToInt64 rounds to the nearest whole number, and halves go to the even one:
            // 180.4 and 180.5 both become 180, while 181.5 becomes 182. The success handler reads
            // H back with Get<long>, which relies on this rewrite.
            form.Set("H", Convert.ToInt64(heightD));

            if (form.IsNullOrEmpty("W"))
            {

                AddFormError("W", "PlayerCreation.weight_alert");
                return this;
            }
            // Weight goes through the same parse, range check and rounding as height.
            double.TryParse(form.Get<string>("W"), out double weightD);

            if (weightD is < AppConfig.PRC.MIN_WEIGHT or > AppConfig.PRC.MAX_WEIGHT)
            {
                AddFormError("W", "PlayerCreation.weight_alert");
                return this;
            }
            form.Set("W", Convert.ToInt64(weightD));

            if (form.IsNullOrEmpty("POS"))
            {
                AddFormError("POS", "PlayerCreation.position_alert");
                return this;
            }

            if (form.IsNullOrEmpty("SEX"))
            {
                AddFormError("SEX", "PlayerCreation.sex_alert");
                return this;
            }

            // Every field check comes before this test, so a missing selection ends quietly
            // without a form error.
            if (AppInstance.Instance.SelectedPlayer == null)
            {
                return this;
            }

            PostRequestor.Instance.CreateRequest(typeof(PlayersRequestor));
            PostRequestor.Instance.SetEditScope();
            PostRequestor.Instance.AddId(AppInstance.Instance.SelectedPlayer.Id);

            PostRequestor.Instance.AddFormDictionary(form);

            PostRequestor.Instance.OnSuccess((PostRequestor.Response response) =>
            {
                // Local fields change only after the server accepts the edit. Birthday reuses the
                // checked local value instead of reading the form again.
                AppInstance.Instance.SelectedPlayer!.Name = form.Get<string>("NAME") ?? string.Empty;
                AppInstance.Instance.SelectedPlayer!.Surname = form.Get<string>("SUR") ?? string.Empty;
                AppInstance.Instance.SelectedPlayer!.Position = form.Get<Positions>("POS");
                AppInstance.Instance.SelectedPlayer!.Sex = form.Get<Sex>("SEX");
                AppInstance.Instance.SelectedPlayer!.Birthday = birthday;
                AppInstance.Instance.SelectedPlayer!.Height = form.Get<long>("H");
                AppInstance.Instance.SelectedPlayer!.Weight = form.Get<long>("W");
            });
            PostRequestor.Instance.OnError((PostRequestor.Response response) =>
            {
                AddCodeServerError(response.ErrorCode);
            });

            PostRequestor.Instance.CloseRequest();

            return this;
        }

        /// <summary>
        /// Deletes only a player that Contains finds in Players. On success
        /// AppInstance.Instance.RemovePlayer drops it locally.
        /// </summary>
        public PlayersRequestor DeletePlayer(PlayerItem item)
        {
            if (!AppInstance.Instance.Players.Contains(item))
            {
                return this;
            }
            PostRequestor.Instance.CreateRequest(typeof(PlayersRequestor));
            PostRequestor.Instance.SetDeleteScope();
            PostRequestor.Instance.AddId(item.Id);

            PostRequestor.Instance.OnSuccess((PostRequestor.Response response) =>
            {
                AppInstance.Instance.RemovePlayer(item);
            });
            PostRequestor.Instance.OnError((PostRequestor.Response response) =>
            {
                AddCodeServerError(response.ErrorCode);
            });
            PostRequestor.Instance.CloseRequest();

            return this;
        }

        /// <summary>
        /// True when the age from CalculateAgeFromBirthday lies between MIN_AGE and MAX_AGE, with
        /// both ends included.
        /// </summary>
        private static bool IsReasonableAge(DateTime birthday)
        {
            var age = PlayerItem.CalculateAgeFromBirthday(birthday);
            return age is >= AppConfig.PRC.MIN_AGE and <= AppConfig.PRC.MAX_AGE;
        }


        /// <summary>
        /// Rebuilds the local squad of the selected team from the server's list of player ids.
        /// </summary>
        public PlayersRequestor DownloadSquad()
        {
            PostRequestor.Instance.CreateRequest(typeof(PlayersRequestor));

            PostRequestor.Instance.AddScope("S");

            MyDictionary form = new MyDictionary();
            // With no selected team the request carries T_ID 0.
            var teamId = AppInstance.Instance.SelectedTeam?.Id ?? 0;
            form.Add("T_ID", teamId);
            PostRequestor.Instance.AddFormDictionary(form);

            PostRequestor.Instance.OnSuccess((PostRequestor.Response response) =>
            {
                var squad = response.GetItemsFromJson<SquadPlayer>();
                // The squad is reset before the null test, so a reply with no list still leaves an
                // empty squad.
                AppInstance.Instance.SetSquad(new List<PlayerItem>());

                if (squad == null)
                {
                    return;
                }
                // Each id is resolved through GetPlayerById, and ids it cannot resolve are
                // skipped. For example, ids 3, 5 and 9 with only 3 and 9 known give a squad of
                // two.
                foreach (var squadPlayer in squad)
                {
                    var teammate = AppInstance.Instance.GetPlayerById(squadPlayer.PlayerId);
                    if (teammate != null)
                    {
                        AppInstance.Instance.GetSquad().Add(teammate);
                    }
                }
            });
            PostRequestor.Instance.OnError((PostRequestor.Response response) =>
            {
                AddCodeServerError(response.ErrorCode);
            });
            PostRequestor.Instance.CloseRequest();
            return this;
        }

        /// <summary>
        /// Sends the selected players as PLAYERS_JSON under scope A to add them to the selected
        /// team's squad.
        /// </summary>
        public void AddPlayersToSquad(List<PlayerItem> players)
        {
            List<SquadPlayer> playersToAdd = new();
            foreach (var player in players)
            {
                // Only PlayerSelectableItem entries with Selected set are taken. From three
                // players where two are selectable and one of those is selected, the list holds
                // one entry. The request is still sent when the list is empty.
                if (player is PlayerSelectableItem selectablePlayer && selectablePlayer.Selected)
                {
                    playersToAdd.Add(new SquadPlayer { PlayerId = selectablePlayer.Id });
                }
            }

            PostRequestor.Instance.CreateRequest(typeof(PlayersRequestor));

            PostRequestor.Instance.AddScope("A");

            MyDictionary form = new MyDictionary();
            var teamId = AppInstance.Instance.SelectedTeam?.Id ?? 0;
            form.Add("T_ID", teamId);
            form.Add("PLAYERS_JSON", playersToAdd);
            PostRequestor.Instance.AddFormDictionary(form);

            PostRequestor.Instance.OnSuccess((PostRequestor.Response response) =>
            {
                // On success the same ids are resolved and appended to the local squad, and ids
                // GetPlayerById cannot resolve are skipped.
                foreach (var squadPlayer in playersToAdd)
                {
                    var teammate = AppInstance.Instance.GetPlayerById(squadPlayer.PlayerId);
                    if (teammate != null)
                    {
                        AppInstance.Instance.GetSquad().Add(teammate);
                    }
                }
            });
            PostRequestor.Instance.OnError((PostRequestor.Response response) =>
            {
                AddCodeServerError(response.ErrorCode);
            });
            PostRequestor.Instance.CloseRequest();
        }

        /// <summary>
        /// Removes one player from the selected team's squad only when the local squad already
        /// contains it. The local removal waits for the server's success reply.
        /// </summary>
        public void RemovePlayerFromSquad(PlayerItem player)
        {
            if (!AppInstance.Instance.GetSquad().Contains(player))
            {
                return;
            }

            PostRequestor.Instance.CreateRequest(typeof(PlayersRequestor));

            PostRequestor.Instance.AddScope("R");

            MyDictionary form = new MyDictionary();
            var teamId = AppInstance.Instance.SelectedTeam?.Id ?? 0;
            form.Add("T_ID", teamId);
            form.Add("PlayerId", player.Id);
            PostRequestor.Instance.AddFormDictionary(form);

            PostRequestor.Instance.OnSuccess((PostRequestor.Response response) =>
            {
                AppInstance.Instance.RemovePlayerFromSquad(player);
            });
            PostRequestor.Instance.OnError((PostRequestor.Response response) =>
            {
                AddCodeServerError(response.ErrorCode);
            });
            PostRequestor.Instance.CloseRequest();
        }
    }
}

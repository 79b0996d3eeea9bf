using BraceServerInterface;
using BraceUtils;
using Xunit;

namespace BraceTests;

/// <summary>
/// Jobs 9 to 11 through the phone stand-in against the server stand-in: teams, players, the squad
/// and the player page.
/// </summary>
[Collection("AppState")]
public class TeamPlayerJobTests
{
    /// <summary>
    /// xUnit builds one instance per test, so each test saves to its own directory.
    /// </summary>
    private readonly string data = Directory.CreateTempSubdirectory("phone").FullName;

    public TeamPlayerJobTests() => StandInServer.Use();

    /// <summary>
    /// A new account with a team and the given players (in no squad), made in-process; returns its
    /// mail.
    /// </summary>
    private static string CoachWithTeam(params string[] surnames)
    {
        // Requests queue through the shared AppInstance logged in as the new account. The raised
        // limits keep the local checks from refusing them, and the single Fetch sends the team and
        // every player together.
        string mail = StandInServer.SignUp();
        AppInstance.Instance.UserMail = mail;
        AppInstance.Instance.UserPassword = "password1";
        AppInstance.Instance.TeamsMaxNumber = 2;
        AppInstance.Instance.MaxPlayerNumber = 50;
        new TeamRequestor().CreateTeam(StandInServer.Form(("NAME", "Juniors"), ("DATE", new DateTime(2026, 8, 1))));
        // The false argument creates each player outside any squad, which lets the squad test add
        // them as existing players.
        foreach (string surname in surnames)
            new PlayersRequestor().CreatePlayer(StandInServer.Form(("NAME", "Paolo"), ("SUR", surname), ("BIR", new DateTime(2010, 3, 1)),
                ("SEX", Sex.Male), ("POS", Positions.Defender)), false);
        StandInServer.Fetch();
        return mail;
    }

    private static Phone LoggedIn(string data, string mail)
    {
        var phone = new Phone(data);
        phone.LogIn(mail);
        Assert.Equal("UserMenuPage", phone.Page);
        return phone;
    }

    /// <summary>
    /// The left swipe of a list row (printed as the tap right after it).
    /// </summary>
    private static void Swipe(Phone phone, string row) => phone.Do($"tap {phone.Find("tap", row) + 1}");

    /// <summary>
    /// The first Select opens the sex picker and the second opens the position picker, each
    /// followed by a tap on the chosen entry. The toast check makes every call fail at once if the
    /// form was refused.
    /// </summary>
    private static void CreatePlayer(Phone phone, string name, string surname, string sex, string position, string birthday = "2010-03-01")
    {
        phone.Type("Name", name);
        phone.Type("Surname", surname);
        phone.Type("Date of birth", birthday);
        phone.Tap("Select");
        phone.Tap(sex);
        phone.Tap("Select");
        phone.Tap(position);
        phone.Tap("Create player");
        Assert.Contains("toast: Player created", phone.Screen);
    }

    private static void BackTo(Phone phone, string page)
    {
        // Presses back at most five times and stops as soon as the page is reached, so a wrong
        // path fails the assertion instead of looping.
        for (int i = 0; i < 5 && phone.Page != page; i++)
            phone.Do("back");
        Assert.Equal(page, phone.Page);
    }

    [Fact]
    public void TeamsAreCreatedEditedDeletedAndOpened()
    {
        string mail = StandInServer.SignUp();
        using (var phone = LoggedIn(data, mail))
        {
            phone.Tap("Teams");
            phone.Tap("New team");
            // Creating with no name is refused with a toast, and the form stays open so the name
            // can be typed.
            phone.Tap("Create team");
            Assert.Contains("toast: Enter the team name", phone.Screen);
            phone.Type("Name", "Juniors");
            phone.Tap("Create team");
            phone.Tap("New team");
            phone.Type("Name", "Seniors");
            phone.Tap("Create team");
            Assert.Equal("TeamListPage", phone.Page);
            Assert.Contains("tap Juniors 2026/2027", phone.Screen);
            // With two teams held, New team is refused at once with the limit toast.
            phone.Tap("New team");
            Assert.Contains("toast: You can have at most 2 teams", phone.Screen);

            phone.Tap("Seniors");
            phone.Tap("fa_edit");
            phone.Type("Name", "First team");
            phone.Tap("Save changes");
            Assert.Contains("toast: Team updated", phone.Screen);
            phone.Do("back");
            Assert.Equal("TeamMenuPage", phone.Page);
            Assert.Contains("  First team\n", phone.Screen);

            phone.Do("back");
            // Swipe finds the row's numbered tap and uses the action numbered right after it,
            // which is the row's left swipe. Deletion goes through that swipe menu.
            Swipe(phone, "Juniors");
            phone.Tap("Delete team");
            Assert.DoesNotContain("Juniors", phone.Screen);

            phone.Tap("First team");
            // The renamed team opens with an empty squad, no games and no tournaments.
            Assert.Matches(@"tap Squad\n  0\n\[\d+\] tap Games to play\n  0\n", phone.Screen);
            Assert.Matches(@"tap Tournaments\n  0\n", phone.Screen);
        }

        // The server holds the changes: a restart downloads them.
        using (var phone = new Phone(data))
        {
            // A new Phone over the same directory starts from the saved login and downloads the
            // teams again, so the rename and the deletion show only if the server kept them.
            Assert.Matches(@"tap Teams\n  1\n", phone.Screen);
            phone.Tap("Teams");
            Assert.Contains("tap First team 2026/2027", phone.Screen);
            Assert.DoesNotContain("Juniors", phone.Screen);
        }
    }

    [Fact]
    public void PlayersAreCreatedWithAPhotoEditedAndDeleted()
    {
        // 3000 bytes cycling through every value from 0 to 255, so the round trip below checks the
        // photo byte for byte.
        byte[] photo = Enumerable.Range(0, 3000).Select(i => (byte)i).ToArray();
        string photoFile = Path.Combine(data, "face.jpg");
        File.WriteAllBytes(photoFile, photo);
        string mail = CoachWithTeam();
        using (var phone = LoggedIn(data, mail))
        {
            phone.Tap("Teams");
            phone.Tap("Juniors");
            phone.Tap("Squad");
            phone.Tap("Add players");
            phone.Tap("Create a new player");
            phone.Type("Name", "Marco");
            phone.Tap("Create player");
            Assert.Contains("toast: Enter the surname", phone.Screen);
            // The photo command supplies the file, and tapping fa_image picks it for the new
            // player.
            phone.Do($"photo {photoFile}");
            phone.Tap("fa_image");
            CreatePlayer(phone, "Marco", "Rossi", "Male", "Goalkeeper");
            CreatePlayer(phone, "Paolo", "Verdi", "Male", "Defender");
            phone.Tap("fa_angle_left");
            Assert.Contains("tap M. Rossi Goalkeeper", phone.Screen);

            phone.Tap("Rossi");
            phone.Tap("fa_edit");
            phone.Type("Surname", "Rossini");
            // A non-numeric height is refused with the 100 to 250 cm range. 172 is then accepted
            // and shown with one decimal as 172.0.
            phone.Type("Height", "tall");
            phone.Tap("Save changes");
            Assert.Contains("toast: Enter a height between 100 and 250 cm", phone.Screen);
            phone.Type("Height", "172");
            phone.Tap("Save changes");
            Assert.Contains("toast: Player saved", phone.Screen);
            phone.Tap("fa_angle_left");
            Assert.Equal("PlayerPage", phone.Page);
            Assert.Contains("  Rossini\n", phone.Screen);
            Assert.Contains("  172.0\n", phone.Screen);

            BackTo(phone, "UserMenuPage");
            phone.Tap("Players");
            Swipe(phone, "Verdi");
            phone.Tap("Delete this player");
            // Deleting through the swipe stays on the created-player list.
            Assert.Equal("CreatedPlayerListPage", phone.Page);
            Assert.DoesNotContain("Verdi", phone.Screen);
        }

        // A restart downloads the player as edited, with the photo the server stored.
        using (var phone = new Phone(data))
        {
            Assert.Matches(@"tap Players\n  1\n", phone.Screen);
            // After the restart exactly one player is held, because Verdi was deleted. Rossini
            // comes back with height 172 and the same photo bytes as the file.
            PlayerItem player = Assert.Single(AppInstance.Instance.Players);
            Assert.Equal(("Rossini", 172.0), (player.Surname, player.Height));
            Assert.Equal(photo, player.Image);
        }
    }

    [Fact]
    public void SquadGetsPlayersAddedCreatedAndRemovedAndOpensAPlayer()
    {
        string mail = CoachWithTeam("Bianchi", "Verdi");
        using (var phone = LoggedIn(data, mail))
        {
            phone.Tap("Teams");
            phone.Tap("Juniors");
            phone.Tap("Squad");
            phone.Tap("Add players");
            // Tapping a row marks it with a check; Add to squad then adds both marked players and
            // returns to the squad page.
            phone.Tap("Add existing players");
            phone.Tap("Bianchi");
            phone.Tap("Verdi");
            Assert.Contains("tap P. Verdi Defender ✓", phone.Screen);
            phone.Tap("Add to squad");
            Assert.Equal("SquadPage", phone.Page);
            Assert.Contains("tap P. Bianchi Defender", phone.Screen);

            phone.Tap("Add players");
            phone.Tap("Create a new player");
            // Born this month 16 years ago, on a day before today's (or after it on the 1st).
            var today = DateTime.Today;
            // Example: on 15 July 2025 the birthday is 1 July 2009, already passed, so the age is
            // 16. On 1 July 2025 it is 2 July 2009, still a day ahead, so the age is 15.
            CreatePlayer(phone, "Anna", "Neri", "Female", "Goalkeeper", $"{today.Year - 16}-{today.Month:00}-{(today.Day == 1 ? 2 : 1):00}");
            phone.Tap("fa_angle_left");
            Swipe(phone, "Verdi");
            // Removal drops Verdi from this list only; the player is still held by the account.
            phone.Tap("Remove from squad");
            Assert.DoesNotContain("Verdi", phone.Screen);
            Assert.Contains("tap A. Neri Goalkeeper", phone.Screen);

            phone.Tap("Neri");
            Assert.Equal("PlayerPage", phone.Page);
            Assert.Contains("  Anna\n  Neri\n", phone.Screen);
            // The expected age follows the birthday chosen above: 15 on the 1st of the month,
            // otherwise 16.
            Assert.Matches($@"Age\n  {(today.Day == 1 ? 15 : 16)}\n", phone.Screen);
            Assert.Matches(@"Goals scored\n  0\n", phone.Screen);
            Assert.Matches(@"Goals conceded\n  0\n", phone.Screen);
            Assert.Matches(@"Absences\n  0\n", phone.Screen);
        }

        // The squad is held on the server: a restart downloads it when the team opens.
        using (var phone = new Phone(data))
        {
            phone.Tap("Teams");
            phone.Tap("Juniors");
            // The squad count of 2 shows after the team is reopened, so the squad is downloaded
            // when the team opens.
            Assert.Matches(@"tap Squad\n  2\n", phone.Screen);
            phone.Tap("Squad");
            Assert.Contains("Bianchi", phone.Screen);
            Assert.Contains("Neri", phone.Screen);
            Assert.DoesNotContain("Verdi", phone.Screen);
        }
    }

    /// <summary>
    /// Another device fills the limits meanwhile: the server refuses, and the phone says why.
    /// </summary>
    [Fact]
    public async Task ServerRefusesTeamsAndPlayersPastTheLimits()
    {
        string mail = CoachWithTeam();
        using var phone = LoggedIn(data, mail);
        string requests = "[{\"responder\":\"teams\",\"SCOPE\":\"C\",\"NAME\":\"Other\",\"DATE\":\"2026-08-01 00:00:00Z\"},"
            + string.Join(",", Enumerable.Repeat("{\"responder\":\"players\",\"SCOPE\":\"C\",\"NAME\":\"A\",\"SUR\":\"B\",\"BIR\":\"2010-01-01 00:00:00Z\",\"SEX\":\"M\",\"POS\":\"D\"}", 50)) + "]";
        // EnsureSuccessStatusCode throws if the post fails, stopping the test before the phone
        // steps.
        using (var http = new HttpClient())
            (await http.PostAsync(StandInServer.Address + BraceServer.Server.MobilePath, new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["EMAIL"] = mail, ["PWD"] = "password1", ["requests"] = requests,
            }))).EnsureSuccessStatusCode();

        phone.Tap("Teams");
        phone.Tap("New team");
        phone.Type("Name", "Third");
        phone.Tap("Create team");
        // The phone held one team, so its local check let the request out. The toast shows the
        // server's refusal in the same words as the local limit.
        Assert.Contains("toast: You can have at most 2 teams", phone.Screen);

        phone.Do("back");
        phone.Tap("Juniors");
        phone.Tap("Squad");
        phone.Tap("Add players");
        phone.Tap("Create a new player");
        phone.Type("Name", "Marco");
        phone.Type("Surname", "Rossi");
        phone.Type("Date of birth", "2010-03-01");
        phone.Tap("Select");
        phone.Tap("Male");
        phone.Tap("Select");
        phone.Tap("Forward");
        phone.Tap("Create player");
        // The same holds for players: the phone holds none, and the server, already holding 50,
        // refuses one more.
        Assert.Contains("toast: You can create at most 50 players", phone.Screen);
    }
}

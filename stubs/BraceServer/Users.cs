// Stand-in for the app's server, written for this project: the "users" responder (accounts).
using System.Security.Cryptography;

namespace BraceServer;

public static partial class Responders
{
    [Responder("users")]
    static object? Users(Req r)
    {
        Store s = r.Store;
        switch (r.Scope)
        {
            case "UD":
                return new { UserName = r.User.Name, TeamsLimit = r.User.TeamsLimit, PlayersLimit = r.User.PlayersLimit };
            case "SUB":
            {
                string mail = r.Str("EMAIL").Trim(), password = r.Str("PWD");
                if (password.Length is < 8 or > 30) throw new Refusal(Codes.InvalidInput);
                if (s.Users.ContainsKey(mail)) return new { SubDone = 0 };
                s.Users[mail] = new User { Id = s.NextId(), Mail = mail, Password = password, Name = r.Str("NAME").Trim(), Locale = r.Opt("LOC") ?? "" };
                return new { SubDone = 1 };
            }
            case "PF":
            {
                if (!s.Users.TryGetValue(r.Str("EMAIL").Trim(), out User? u)) throw new Refusal(Codes.InvalidInput);
                u.Password = RandomNumberGenerator.GetString("abcdefghijkmnpqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ23456789", 10);
                s.SendMail(u.Mail, "your new password is " + u.Password);
                return null;
            }
            case "EN":
                r.User.Name = r.Str("NAME").Trim();
                return null;
            case "EP":
            {
                string password = r.Str("NEW_PWD");
                if (password.Length is < 8 or > 30) throw new Refusal(Codes.InvalidInput);
                r.User.Password = password;
                return null;
            }
            case "LO":
                _ = r.User; // credentials are checked with every batch, so there is no session to end
                return null;
            case "D":
                s.Users.Remove(r.User.Mail);
                return null;
        }
        throw new Refusal(Codes.InvalidInput);
    }
}

using System.Text.RegularExpressions;
using MauiHost;
using Xunit;

namespace BraceTests;

/// <summary>
/// A user at the phone stand-in: starts the app on a data folder and acts on the printed screen by
/// the text of its elements rather than their numbers.
/// </summary>
public sealed class Phone : IDisposable
{
    private readonly PhoneHost host = new();

    public string Screen { get; private set; }

    public Phone(string dataFolder) => Screen = host.Start(dataFolder, TextWriter.Null);

    /// <summary>
    /// The last printed screen's name: the hosted BasePage.
    /// </summary>
    public string Page => Regex.Matches(Screen, @"^== (\w+)", RegexOptions.Multiline).Last().Groups[1].Value;

    public string Do(string command) => Screen = host.Do(command);

    /// <summary>
    /// The number of the first element of that kind whose text, or the label printed just above
    /// it, contains the given text, on the last screen of the print.
    /// </summary>
    public int Find(string kind, string text, int skip = 0)
    {
        string label = null;
        foreach (string line in Screen.Substring(Screen.LastIndexOf("== ", StringComparison.Ordinal)).Split('\n'))
        {
            var m = Regex.Match(line, @"^\[(\d+)\] " + kind + " (.*)$");
            if (m.Success && (m.Groups[2].Value.Contains(text) || label?.Contains(text) == true) && skip-- == 0)
                return int.Parse(m.Groups[1].Value);
            label = line.StartsWith("  ") ? line : null;
        }
        Assert.Fail($"no {kind} '{text}' on\n{Screen}");
        return 0;
    }

    public string Tap(string text, string kind = "(?:tap|button|check)", int skip = 0) => Do($"tap {Find(kind, text, skip)}");

    public string Type(string field, string value, string kind = "(?:entry|editor|date|time|picker)", int skip = 0) => Do($"type {Find(kind, field, skip)} {value}");

    /// <summary>
    /// Logs in from the login page.
    /// </summary>
    public void LogIn(string mail, string password = "password1")
    {
        Type("Email", mail);
        Type("Password", password);
        Tap("Log in");
    }

    public void Dispose() => host.Quit();
}

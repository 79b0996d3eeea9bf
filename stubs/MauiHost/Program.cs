// Stand-in for the phone (Android and MAUI's platform layer), written for this project: the console over standard input.
// Usage: BRACE_SERVER=http://127.0.0.1:5080 dotnet run --project stubs/MauiHost -- [data folder]   (default ./appdata)

var host = new MauiHost.PhoneHost();
host.Start(args.Length > 0 ? args[0] : "appdata", Console.Out);
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
    host.Do(line);
host.Quit();

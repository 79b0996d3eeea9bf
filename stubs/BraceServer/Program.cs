// Stand-in for the app's server, written for this project. Started with
// `dotnet run --project stubs/BraceServer -- --urls http://127.0.0.1:5080`.
string url = args.SkipWhile(a => a != "--urls").Skip(1).FirstOrDefault() ?? "http://127.0.0.1:5080";
var app = BraceServer.Server.Start(url);
app.WaitForShutdown();

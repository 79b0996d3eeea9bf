// Stand-in for the app's server, written for this project: it answers the batches that the
// client's PostRequestor posts, keeping all data in memory while it runs.
using System.Globalization;
using System.Reflection;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BraceServer;

/// <summary>Error codes the client knows (its AppConfig).</summary>
public static class Codes
{
    public const string Unknown = "20";
    public const string LimitReached = "40";
    public const string InvalidInput = "80";
    public const string AccessDenied = "60";
}

/// <summary>Thrown by a responder to answer its request with success false and this error code.</summary>
public sealed class Refusal(string code) : Exception(code)
{
    public string Code { get; } = code;
}

/// <summary>Marks a static method of <see cref="Responders"/> as the handler of one responder name.</summary>
[AttributeUsage(AttributeTargets.Method)]
public sealed class ResponderAttribute(string name) : Attribute
{
    public string Name { get; } = name;
}

/// <summary>
/// The handlers, one static method per responder, each marked [Responder("name")], taking a
/// <see cref="Req"/> and returning the reply's data. Other files add responders to this class.
/// </summary>
public static partial class Responders
{
}

/// <summary>One request of a batch: its fields, the batch's files, the store and the user.</summary>
public sealed class Req(Store store, User? user, JObject fields, IFormFileCollection? files)
{
    public Store Store { get; } = store;
    public User User => user ?? throw new Refusal(Codes.AccessDenied);
    public User? UserOrNull => user;
    public string Scope => Opt("SCOPE") ?? "";

    public string? Opt(string key)
    {
        JToken? t = fields[key];
        if (t == null || t.Type == JTokenType.Null) return null;
        return t.Type == JTokenType.String ? (string?)t : t.ToString(Formatting.None);
    }

    public string Str(string key)
    {
        string? s = Opt(key);
        if (string.IsNullOrEmpty(s)) throw new Refusal(Codes.InvalidInput);
        return s;
    }

    public int Int(string key) =>
        int.TryParse(Str(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : throw new Refusal(Codes.InvalidInput);

    public double Num(string key) =>
        double.TryParse(Str(key).Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? v : throw new Refusal(Codes.InvalidInput);

    /// <summary>"1" (the client's MyDictionary writes bools so) or "true".</summary>
    public bool Bool(string key) => Opt(key) is "1" or "true" or "True";

    /// <summary>The client writes dates as "yyyy-MM-dd HH:mm:ssZ" without converting them to UTC, so the Z is dropped and the wall time kept.</summary>
    public DateTime Date(string key) =>
        DateTime.TryParse(Str(key).TrimEnd('Z'), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d) ? d : throw new Refusal(Codes.InvalidInput);

    /// <summary>A list field: a JSON array, or a string holding one; missing gives an empty array.</summary>
    public JArray List(string key)
    {
        JToken? t = fields[key];
        if (t is JArray a) return a;
        if (t?.Type == JTokenType.String && ((string?)t)?.TrimStart().StartsWith('[') == true) return JArray.Parse((string)t!);
        return new JArray();
    }

    /// <summary>A file part of the batch (the client sends files batch-wide, told apart by key).</summary>
    public byte[]? File(string key)
    {
        IFormFile? f = files?.GetFile(key);
        if (f == null) return null;
        using MemoryStream ms = new();
        f.CopyTo(ms);
        return ms.ToArray();
    }
}

public static class Server
{
    public const string MobilePath = "/brace/public/Mobile";
    public const string FreePath = "/brace/public/Mobile/free";

    static readonly Dictionary<string, Func<Req, object?>> handlers = typeof(Responders)
        .GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
        .Where(m => m.GetCustomAttribute<ResponderAttribute>() != null)
        .ToDictionary(m => m.GetCustomAttribute<ResponderAttribute>()!.Name, m => m.CreateDelegate<Func<Req, object?>>());

    /// <summary>
    /// Starts the server at url (port 0 picks a free port; the bound address is then in
    /// app.Urls) and returns it started; stop it with StopAsync. The store is app.Services' Store.
    /// </summary>
    public static WebApplication Start(string url)
    {
        WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = Array.Empty<string>() });
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.Services.AddSingleton<Store>();
        WebApplication app = builder.Build();
        app.Urls.Add(url);
        Store store = app.Services.GetRequiredService<Store>();
        app.MapPost(MobilePath, ctx => Handle(ctx, store, true));
        app.MapPost(FreePath, ctx => Handle(ctx, store, false));
        app.StartAsync().GetAwaiter().GetResult();
        Console.WriteLine("BraceServer stand-in listening on " + string.Join(", ", app.Urls));
        return app;
    }

    static async Task Handle(HttpContext ctx, Store store, bool withAuth)
    {
        IFormCollection form = ctx.Request.HasFormContentType ? await ctx.Request.ReadFormAsync() : FormCollection.Empty;
        JArray replies = new();
        lock (store.Lock)
        {
            User? user = null;
            bool go = true;
            if (withAuth)
            {
                user = store.Login(form["EMAIL"].ToString(), form["PWD"].ToString());
                go = user != null;
                replies.Add(Reply("auth", go, go ? null : Codes.AccessDenied, null));
            }
            if (go) RunBatch(store, user, form, replies);
        }
        ctx.Response.ContentType = "application/json";
        await ctx.Response.WriteAsync(replies.ToString(Formatting.None));
    }

    static void RunBatch(Store store, User? user, IFormCollection form, JArray replies)
    {
        JArray requests;
        try
        {
            using JsonTextReader reader = new(new StringReader(form["requests"].ToString())) { DateParseHandling = DateParseHandling.None };
            requests = JArray.Load(reader);
        }
        catch (JsonException)
        {
            return;
        }
        foreach (JObject fields in requests.OfType<JObject>())
        {
            string responder = (string?)fields["responder"] ?? "";
            if (responder == "") continue;
            try
            {
                if (!handlers.TryGetValue(responder, out var handler)) throw new Refusal(Codes.Unknown);
                object? data = handler(new Req(store, user, fields, form.Files));
                replies.Add(Reply(responder, true, null, data == null ? null : JToken.FromObject(data)));
            }
            catch (Refusal r)
            {
                replies.Add(Reply(responder, false, r.Code, null));
            }
            catch (Exception e)
            {
                Console.WriteLine($"BraceServer: {responder} {fields["SCOPE"]} failed: {e}");
                replies.Add(Reply(responder, false, Codes.Unknown, null));
            }
        }
    }

    static JObject Reply(string responder, bool success, string? code, JToken? data) =>
        new() { ["success"] = success, ["responder"] = responder, ["error_code"] = code, ["data"] = data };

    /// <summary>Dates go out as "yyyy-MM-ddTHH:mm:ss", which the client's Newtonsoft reads back as the same wall time.</summary>
    public static string Iso(DateTime d) => d.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);

    public static string Flag(bool b) => b ? "1" : "0";
}

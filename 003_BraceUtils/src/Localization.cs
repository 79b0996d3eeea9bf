/*
 * Looks up display strings in a JSON resource embedded in the assembly by dotted key path, then
 * takes the "it" entry for Italian UI cultures and "en" otherwise. The resource is parsed lazily
 * into the shared static file on first use and reused after that. List and error-code helpers
 * build their text from the same data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BraceUtils;

public static class Localization
{
    private static JObject? file; 
    /// <summary>
    /// A key starting with this character skips lookup: "#Score" returns "Score" with no casing,
    /// colon or substitution.
    /// </summary>
    public const string NO_LOC_CHAR = "#";
    
    public static string GetText(string key, bool withFirstUppercase = true, bool withDoubleDot = false, string? variableValue = null)
    {
        if (string.IsNullOrEmpty(key))
            return key;
        if (key.Substring(0,1).Equals(NO_LOC_CHAR))
            return key.Substring(1);
        // Dots walk nested objects, so "Errors.database_error" reads
        // file["Errors"]["database_error"] and then its language member. A missing segment leaves
        // res null, and a string leaf met mid-path throws into the catch.
        var keys = key.Split(".");
        file ??= ParseFile();
        
        try
        {
            var res = file[keys[0]];
            for (int i = 1; i < keys.Length; i++)
            {
                res = res?[keys[i]];
            }

            var result = res?.Value<string>(GetLocalization(System.Threading.Thread.CurrentThread.CurrentUICulture));
            if (withFirstUppercase)
                result = result?[0].ToString().ToUpper() + result?.Substring(1);

            if (withDoubleDot)
                result += ": ";

            if (variableValue != null)
                result = result?.Replace("_", variableValue);

            return result ?? "#######";
        }
        catch
        {
            return "#######";
        }
    }

    private static JObject ParseFile()
    {
        Assembly? this_asm = Assembly.GetExecutingAssembly();
        string document_name = "BraceUtils.strings.json";
        using (var stream = this_asm?.GetManifestResourceStream(document_name))
        {
            // An absent resource caches an empty object, so it is never looked up again.
            if (stream == null) return new JObject();
            using var reader = new StreamReader(stream);
            string json = reader.ReadToEnd();
            return JObject.Parse(json);
        }
    }

    public static List<string> GetEnumerator<T>()
    {
        file ??= ParseFile();
        try
        {
            // The short type name, without namespace, selects the list under "Enums"; any missing
            // level gives a one-item "####" list.
            var type = typeof(T).Name;
            var res = file?["Enums"]?[type]?[GetLocalization(System.Threading.Thread.CurrentThread.CurrentUICulture)];
            if (res == null)
                return new List<string> { "####" };
            var result = JsonConvert.DeserializeObject<List<string>>(res.ToString());
            if (result == null)
                return new List<string> { "####" };
            return result;
        }
        catch
        {
            return new List<string> { "####" };
        }
    }

    public static string GetEnumeratorValue<T>(T value)
    {
        file ??= ParseFile();
        try
        {
            var res = file["Enums"]?[typeof(T).Name]?[GetLocalization(System.Threading.Thread.CurrentThread.CurrentUICulture)];
            if (res == null)
                return "####";
            var strings = JsonConvert.DeserializeObject<List<string>>(res.ToString());
            IList<T> list 
                = new List<T>((T[])Enum.GetValues(typeof(T)));
            if (strings == null)
                return "####";
            return strings[list.IndexOf(value)];
        }
        catch 
        {
            return "####";
        }        
    }

    public static string GetErrorMessage(string code) 
    { 
        // Unmatched codes return an empty string; a null code throws.
        var message = string.Empty;

        if (code.Equals(AppConfig.INVALID_INPUT_ERROR))
        {
            message = GetText("Errors.invalid_input_error");
        }
        else if (code.Equals(AppConfig.ACCESS_DENIED_ERROR))
        {
            message = GetText("Errors.access_denied_error");
        }
        else if (code.Equals(AppConfig.DATABASE_ERROR))
        {
            message = GetText("Errors.database_error");
        }
        else if (code.Equals(AppConfig.UNKNOWN_ERROR))
        {
            message = GetText("Errors.unknown_error");
        }
        else if (code.Equals(AppConfig.CONNECTION_ERROR))
        {
            message = GetText("Errors.connection_error");
        }
        else if (code.Equals(AppConfig.JSON_MALFORMED))
        {
            message = GetText("Errors.json_malformed_error");
        }
        else if (code.Equals(AppConfig.FILE_LOADING_ERROR))
        {
            message = GetText("Errors.file_loading_error");
        }
        else if (code.Equals(AppConfig.FILE_SIZE_ERROR))
        {
            message = GetText("Errors.file_size_error");
        }
        else if (code.Equals(AppConfig.WRONG_FILE_TYPE))
        {
            message = GetText("Errors.file_format_error");
        }

        return message;
    }

    private static string GetLocalization(System.Globalization.CultureInfo culture)
    {
        // Matches "it" and regional names such as "it-IT"; every other culture gets English.
        if (culture.Name.StartsWith("it"))
            return "it";
        return "en";
    }

    public static List<string> GetDisqSelectionList()
    {        
        var toReturn = new List<string>();
        // Keeps the order of YELLOW_CARDS, showing 0 as localized text and other counts as
        // numbers.
        foreach (var item in AppConfig.TOURC.YELLOW_CARDS)
        {
            if (item == 0)
                toReturn.Add(GetText("Tournament.no_disq"));
            else
                toReturn.Add(item.ToString());
        }
        return toReturn;
    }

    public static List<string> GetEventTypes()
    {
        return 
        [
            GetText("Calendar.generic"), 
            GetText("Calendar.friendly_game"), 
            GetText("Calendar.competitive_game"), 
            GetText("Calendar.training_session")
        ];
    }
}

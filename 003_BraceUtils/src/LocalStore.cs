/*
 * Keeps a Local object in a JSON file through Json.NET, reading, overwriting or resetting it
 * whole.
 */
using System.IO;
using BraceUtils;
using Newtonsoft.Json;

namespace BraceUtils;

public static class LocalStore
{
    public static Local OpenFile(string path)
    {
        // A missing file is created empty, so a first open returns null instead of throwing.
        if (!File.Exists(path))
            File.Create(path).Close();

        var jsonText = File.ReadAllText(path);        
        if (jsonText == "")
            return null;
        return JsonConvert.DeserializeObject<Local>(jsonText)!;       
    }
    
    public static void Save(Local local, string path)
    {        
        var jsonString = JsonConvert.SerializeObject(local);
        File.WriteAllText(path, jsonString);
    }

    public static void Reset(string path)
    {
        // OpenFile then yields a Local with constructor defaults, not null.
        File.WriteAllText(path, "{}");
    }
}

/*
 * Saves objects to JSON files or strings and reads them back through Newtonsoft.Json, with every
 * call sharing one lazily built settings object. Saving and loading go through ConvertToJson and
 * LoadFromString, so file and string payloads use the same format.
 */
using Newtonsoft.Json;
using System.IO;
using UnityEngine;

public static class JsonSerialisationHelper
{
    static JsonSerializerSettings _settings;
    /// <summary>
    /// Builds the shared settings on first access, so every call after that reuses the same
    /// instance.
    /// </summary>
    static JsonSerializerSettings Settings
    {
        get
        {
            if (_settings == null)
            {
                GetSettings();
            }

            return _settings;
        }
    }

    private static void GetSettings()
    {
        // Auto writes a type name only when an object's runtime type differs from its declared
        // type, so derived objects held in base-typed fields can be read back as the same type.
        _settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            Formatting = Formatting.Indented
        };
    }

    
    public static void Save<T>(string path, T obj)
    {
        var json = ConvertToJson(obj);
        File.WriteAllText(path, json);
    }

    public static string ConvertToJson<T>(T obj)
    {
        // T is passed as the declared root type, so a derived object saved as its base type gets a
        // type name at the root.
        return JsonConvert.SerializeObject(obj, typeof(T), Settings);
    }

    /// <summary>
    /// The result is typed as object even though it is built as T, so callers must cast it.
    /// </summary>
    public static object LoadFromFile<T>(string path)
    {
        var json = File.ReadAllText(path);

        return LoadFromString<T>(json);
    }

    public static object LoadFromString<T>(string payload)
    {
        return JsonConvert.DeserializeObject(payload, typeof(T), Settings);
    }
}

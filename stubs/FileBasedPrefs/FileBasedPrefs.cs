// Stand-in for the FileBasedPrefs plug-in: a key/value store kept in the file FileBasedPrefs.json under
// Application.persistentDataPath (only the calls the game's scripts make). Each change is written at once;
// the file is read again when persistentDataPath changes, and EngineHost.Reset drops what is in memory.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Keeps strings and ints in separate dictionaries, so one key may hold one of each; every public
/// call goes through Current, which loads the file lazily, and each change rewrites the whole store
/// as indented JSON.
/// </summary>
public static class FileBasedPrefs
{
    private const string FileName = "FileBasedPrefs.json";

    private class Store
    {
        public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
    }

    private static Store store;
    private static string loadedFrom;

    static FileBasedPrefs()
    {
        EngineHost.OnReset += () => { store = null; loadedFrom = null; };
    }

    public static string GetString(string key, string defaultValue = "")
    {
        string value;
        return Current().Strings.TryGetValue(key, out value) ? value : defaultValue;
    }

    public static void SetString(string key, string value)
    {
        Current().Strings[key] = value;
        Save();
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        int value;
        return Current().Ints.TryGetValue(key, out value) ? value : defaultValue;
    }

    public static void SetInt(string key, int value)
    {
        Current().Ints[key] = value;
        Save();
    }

    public static void DeleteKey(string key)
    {
        Store s = Current();
        if (s.Strings.Remove(key) | s.Ints.Remove(key))
            Save();
    }

    private static string FilePath()
    {
        return Path.Combine(Application.persistentDataPath ?? "", FileName);
    }

    private static Store Current()
    {
        string path = FilePath();
        if (store == null || loadedFrom != path)
        {
            store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
            loadedFrom = path;
        }
        return store;
    }

    private static void Save()
    {
        string path = FilePath();
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
        File.WriteAllText(path, JsonSerializer.Serialize(store, new JsonSerializerOptions { WriteIndented = true }));
    }
}

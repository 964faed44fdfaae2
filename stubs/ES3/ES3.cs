// Stand-in for Easy Save 3's ES3 static API (plain, for running the game's scripts without the engine): keys are really saved to and loaded from JSON files under UnityEngine.Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ES3Internal;

public static class ES3
{
    /// <summary>Saves value under key in the file at filePath (relative paths sit under persistentDataPath).</summary>
    public static void Save<T>(string key, T value, string filePath)
    {
        if (key == null) throw new ArgumentNullException(nameof(key));
        string path = ES3File.FullPath(filePath);
        JObject root = File.Exists(path) ? ES3File.Read(path) : new JObject();

        Type type = (object)value != null ? value.GetType() : typeof(T);
        JsonSerializer serializer = ES3File.CreateSerializer();
        var tokenWriter = new JTokenWriter();
        var writer = new ES3Writer(tokenWriter, serializer);
        writer.WriteValue(value, ES3TypeMgr.GetOrCreateES3Type(type, true));
        tokenWriter.Flush();

        root[key] = new JObject
        {
            ["__type"] = ES3File.TypeName(type),
            ["value"] = tokenWriter.Token ?? JValue.CreateNull()
        };
        ES3File.Write(path, root);
    }

    /// <summary>Loads the value saved under key in the file at filePath; a missing file or key or unreadable data raises ES3DisplayMsgToUser.OnES3Exception and throws.</summary>
    public static T Load<T>(string key, string filePath)
    {
        string path = ES3File.FullPath(filePath);
        if (!File.Exists(path))
            throw ES3DisplayMsgToUser.Report(new FileNotFoundException($"File \"{path}\" could not be found.", path));
        JObject root = ES3File.Read(path);
        if (!(root[key] is JObject entry))
            throw ES3DisplayMsgToUser.Report(new KeyNotFoundException($"Key \"{key}\" was not found in file \"{path}\"."));
        try
        {
            JsonSerializer serializer = ES3File.CreateSerializer();
            var reader = new ES3Reader(entry["value"], serializer);
            return reader.ReadRoot<T>(ES3TypeMgr.GetOrCreateES3Type(typeof(T), true));
        }
        catch (Exception e)
        {
            throw ES3DisplayMsgToUser.Report(new FormatException($"Key \"{key}\" in file \"{path}\" could not be read as {typeof(T)}: {e.Message}", e));
        }
    }

    public static bool KeyExists(string key, string filePath)
    {
        string path = ES3File.FullPath(filePath);
        if (key == null || !File.Exists(path)) return false;
        return ES3File.Read(path).ContainsKey(key);
    }

    public static bool FileExists(string filePath)
    {
        return File.Exists(ES3File.FullPath(filePath));
    }

    public static string[] GetKeys(string filePath)
    {
        string path = ES3File.FullPath(filePath);
        if (!File.Exists(path))
            throw ES3DisplayMsgToUser.Report(new FileNotFoundException($"File \"{path}\" could not be found.", path));
        return ES3File.Read(path).Properties().Select(p => p.Name).ToArray();
    }
}

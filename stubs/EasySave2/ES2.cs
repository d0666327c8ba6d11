// Stands in for Easy Save 2 (ES2): one JSON file per key under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

/// <summary>
/// Each identifier is its own JSON file under Application.persistentDataPath, enums written as
/// names; Load throws when that file is missing.
/// </summary>
public static class ES2
{
    static readonly JsonSerializerOptions options = new JsonSerializerOptions
    {
        Converters = { new JsonStringEnumConverter() }
    };

    static string PathOf(string identifier) => Path.Combine(Application.persistentDataPath, identifier + ".json");

    public static void Save<T>(T param, string identifier)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(PathOf(identifier), JsonSerializer.Serialize(param, options));
    }

    public static T Load<T>(string identifier) => JsonSerializer.Deserialize<T>(File.ReadAllText(PathOf(identifier)), options);

    public static bool Exists(string identifier) => File.Exists(PathOf(identifier));

    public static List<T> LoadList<T>(string identifier) => Load<List<T>>(identifier);

    public static Dictionary<TKey, TValue> LoadDictionary<TKey, TValue>(string identifier) =>
        Load<Dictionary<TKey, TValue>>(identifier);
}

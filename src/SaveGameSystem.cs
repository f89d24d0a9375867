using System;
using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// One file per save name under Application.persistentDataPath: the first line is the saved
/// type's name and assembly, the rest is its JSON.
/// </summary>
public static class SaveGameSystem
{
    private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

    public static void SaveGame(SaveGame saveGame, string name)
    {
        //Write The Type Line Then The Data
        Directory.CreateDirectory(Application.persistentDataPath);
        Type type = saveGame.GetType();
        File.WriteAllText(GetSavePath(name), type.FullName + ", " + type.Assembly.GetName().Name + "\n" + JsonSerializer.Serialize(saveGame, type, options));
    }

    /// <summary>
    /// Returns null when there is no save under that name.
    /// </summary>
    public static SaveGame LoadGame(string name)
    {
        if (!DoesSaveGameExist(name))
        {
            return null;
        }

        //Read The Type Line Then The Data
        string text = File.ReadAllText(GetSavePath(name));
        int lineEnd = text.IndexOf('\n');
        Type type = Type.GetType(text.Substring(0, lineEnd).Trim(), true);
        return JsonSerializer.Deserialize(text.Substring(lineEnd + 1), type, options) as SaveGame;
    }

    public static bool DoesSaveGameExist(string name)
    {
        return File.Exists(GetSavePath(name));
    }

    public static void DeleteSaveGame(string name)
    {
        if (DoesSaveGameExist(name))
        {
            File.Delete(GetSavePath(name));
        }
    }

    private static string GetSavePath(string name)
    {
        return Path.Combine(Application.persistentDataPath, name + ".sav");
    }
}

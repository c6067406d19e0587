using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Keeps Game.current in one file in the persistent data path.
/// </summary>
public static class SaveLoad
{
    private static XmlSerializer serializer = new XmlSerializer(typeof(Game));

    private static string SavePath()
    {
        return Path.Combine(Application.persistentDataPath, "savedGames.xml");
    }

    public static void Save()
    {
        using (FileStream file = File.Create(SavePath()))
        {
            serializer.Serialize(file, Game.current);
        }
    }

    /// <summary>
    /// A missing file starts a new game.
    /// </summary>
    public static void Load()
    {
        if (!File.Exists(SavePath()))
        {
            Game.current = new Game();
            return;
        }
        using (FileStream file = File.OpenRead(SavePath()))
        {
            Game.current = (Game)serializer.Deserialize(file);
        }
    }
}

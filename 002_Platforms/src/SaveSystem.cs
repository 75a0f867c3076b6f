/*
 * Writes, deletes and reads save files in the Saves folder under Application.persistentDataPath,
 * using BinaryFormatter. SavePlayer builds a SchoolSaves.PlayerData from the game controller and
 * writes it as FileName.sav. LoadPlayer reads a file back through SaveBinder, which lets through
 * only the two PlayerData types, and converts the older format found in .dat and .sdat files. When
 * a file is missing or can't be read, LoadPlayer deletes the "Save" PlayerPrefs key, calls
 * GameSystem.AbortApplication, and then throws.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Unity;

public static class SaveSystem
{
    public static readonly string directoryPath = Application.persistentDataPath + "/Saves/";
    public static SchoolSaves.PlayerData SavePlayer(GameControllerScript gc, string FileName = "g", string title = "d")
    {
        BinaryFormatter formatter = new BinaryFormatter();
        // With the default name "g" the path is persistentDataPath + "/Saves/g.sav".
        string path = directoryPath + FileName + ".sav";
        if (!Directory.Exists(Application.persistentDataPath + "/Saves"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/Saves");
        }
        // FileMode.Create overwrites any existing save that has the same name.
        using (FileStream stream = new FileStream(path, FileMode.Create))
        {
            SchoolSaves.PlayerData data = new SchoolSaves.PlayerData(gc, title);

            formatter.Serialize(stream, data);
            stream.Close();

            return data;
        }
    }
    public static void DeletePlayer(string fileName)
    {
        // Unlike SavePlayer, this takes the full file name with its extension. No ".sav" is added.
        string path = Application.persistentDataPath + "/Saves/" + fileName;
        if (!Directory.Exists(Application.persistentDataPath + "/Saves"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/Saves");
        }
        // A missing file only logs a warning and returns; nothing is thrown.
        if (!File.Exists(path))
        {
            Debug.LogWarning("[Save System] Save was already deleted. The DeletePlayer was called on an already deleted file.");
            return;
        }
        File.Delete(path);
    }

    public static SchoolSaves.PlayerData LoadPlayer(string fileName)
    {
        string path = Application.persistentDataPath + "/Saves/" + fileName;
        if (!File.Exists(path))
        {
            PlayerPrefs.DeleteKey("Save");
            GameSystem.AbortApplication("File can't be loaded due to a missing file path: " + path, "SAVE_LOAD_MISSING");
            // The throw makes sure the caller never goes on without data, even if AbortApplication
            // returns.
            throw new FileNotFoundException("The save file has been deleted, or missing.");
        }

        BinaryFormatter formatter = new BinaryFormatter();
        // The binder must be set before Deserialize is called. A type it rejects throws
        // SerializationException, which the catch below handles as a corrupted file.
        formatter.Binder = new SaveBinder();
        if (!Directory.Exists(Application.persistentDataPath + "/Saves"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/Saves");
        }
        FileStream stream = null;
        SchoolSaves.PlayerData data = null;
        try
        {
            stream = new FileStream(path, FileMode.Open);
            // The extension decides the format. An old-format file goes through ConvertOldToNew.
            // Because of the "as" cast, a type mismatch yields null rather than throwing: an old
            // PlayerData in a .sav file comes back as null.
            if (path.EndsWith(".dat") || path.EndsWith(".sdat")) data = SchoolSaves.Utils.ConvertOldToNew(formatter.Deserialize(stream) as PlayerData);
            else data = formatter.Deserialize(stream) as SchoolSaves.PlayerData;
        }
        catch (System.Exception)
        {
            PlayerPrefs.DeleteKey("Save");
            GameSystem.AbortApplication("The save file is corrupted. Save file path: " + path, "SAVE_LOAD_CORRUPTED");
            if (stream != null) stream.Close();
            // A bare throw rethrows the original exception and keeps its stack trace.
            throw;
        }
        stream.Close();
        return data;
    }

    // A save holds only a save's own types; a file that names any other is not read.
    public sealed class SaveBinder : SerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            // Only the type name is compared. The assemblyName argument is ignored.
            if (typeName == typeof(SchoolSaves.PlayerData).FullName) return typeof(SchoolSaves.PlayerData);
            if (typeName == typeof(PlayerData).FullName) return typeof(PlayerData);
            throw new SerializationException("Unexpected type in save data: " + typeName);
        }
    }
}

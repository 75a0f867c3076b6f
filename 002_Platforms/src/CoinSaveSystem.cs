/*
 * Keeps the coin total in Settings under "coins" and pushes it to the account service when offline
 * mode is off and a session is stored. Load first moves a legacy binary CoinData.bin into
 * Settings, then deletes the file and its Data folder. Any failure during that move is logged and
 * skipped, so the Settings value, or 500 by default, is still returned.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[Serializable]
public class CoinData
{
    public CoinData(int coins)
    {
        this.coins = coins;
    }

    public int coins;
}

public static class CoinSaveSystem
{
    public static void Save(int coins, bool syncOnline = true)
    {
        Settings.SetInt("coins", coins);

        if (!ApplicationConfigure.IsOffline && Settings.HasKey("AccountSession") && syncOnline)
        {
            AccountManager.SetCoins(coins, null);
        }
    }

    public static void SaveViaShop(int coins, System.Action OnCompleted)
    {
        // Saved locally without syncing, so the account update happens once, below, with the
        // completion callback; when offline or without a session, the callback runs at once.
        Save(coins, false);
        if (!ApplicationConfigure.IsOffline && Settings.HasKey("AccountSession"))
        {
            AccountManager.SetCoins(coins, OnCompleted);
        }
        else
        {
            OnCompleted();
        }
    }

    public static int Load()
    {
        try
        {
            if (Directory.Exists(Application.persistentDataPath + "/Data"))
            {
                string text = Application.persistentDataPath + "/Data/CoinData.bin";

                if (File.Exists(text))
                {
                    BinaryFormatter binaryFormatter = new BinaryFormatter();
                    // The binder accepts only the CoinData type name; any other type in the stream
                    // throws SerializationException, which the outer catch logs.
                    binaryFormatter.Binder = new CoinDataBinder();
                    FileStream fileStream = new FileStream(text, FileMode.Open);
                    try
                    {
                        CoinData coinData = binaryFormatter.Deserialize(fileStream) as CoinData;
                        // If the stream yields something other than CoinData, the cast gives null
                        // and this line throws, so the file is closed but not deleted.
                        Settings.SetInt("coins", coinData.coins);
                    }
                    finally
                    {
                        fileStream.Close();
                    }
                    File.Delete(text);
                    Debug.LogWarning("CoinData.bin | " + text + " | is obsolete, moving it over to PlayerPrefs and deleting file");
                }

                Debug.Log("Data folder | " + Application.persistentDataPath + "/Data | is obsolete, deleting");
                // Directory.Delete without recursion throws if the folder still holds other files;
                // the catch below logs that and moves on.
                Directory.Delete(Application.persistentDataPath + "/Data");
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            Debug.LogError("Skipping coin process");
        }

        return Settings.GetInt("coins", 500);
    }

    private sealed class CoinDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(CoinData).FullName)
            {
                return typeof(CoinData);
            }
            throw new SerializationException("Unexpected type in coin data: " + typeName);
        }
    }

    [Serializable]
    class SyncCoin
    {
        public int coins;
        public string sessionId;
    }
}

/*
 * Keeps a static in-memory cache of setting values on top of Unity's PlayerPrefs. Typed Get and
 * Set wrappers pass a type code (0 float, 1 int, 2 string, 3 bool) into GetKey and SetKey. The
 * first read of a stored PlayerPrefs value copies it into the cache. Writes update the cache,
 * raise OnSettingChanged when the key is new or its value differs, and then persist to
 * PlayerPrefs. Clear and DeleteKey drop entries without raising the event.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Settings
{
    /// <summary>
    /// Public and shared by every caller; a key present here makes GetKey treat the setting as
    /// already loaded.
    /// </summary>
    public static Dictionary<string, object> SavedKeys =
        new Dictionary<string, object>();

    public delegate void SettingChangeHandler(string value, object val);
    /// <summary>
    /// Handlers get the key and the new value, but PlayerPrefs is written only after they return,
    /// so they should use the value argument.
    /// </summary>
    public static event SettingChangeHandler OnSettingChanged;

    public static void Clear()
    {
        // Only the cache is emptied; persisted PlayerPrefs values remain and are cached again on
        // the next read.
        SavedKeys.Clear();
    }

    private static T GetKey<T>(string name, T def, int type)
    {
        // For the four supported types a cached key is still read back from PlayerPrefs, so here
        // the cache mainly marks the key as known.
        if (SavedKeys.ContainsKey(name))
        {
            if (typeof(T) == typeof(float))
            {
                return (T)(object)PlayerPrefs.GetFloat(name);
            }
            else if (typeof(T) == typeof(int))
            {
                return (T)(object)PlayerPrefs.GetInt(name);
            }
            else if (typeof(T) == typeof(string))
            {
                return (T)(object)PlayerPrefs.GetString(name);
            }
            else if (typeof(T) == typeof(bool))
            {
                return (T)(object)PlayerPrefsPlus.GetBool(name);
            }

            // Any other type is returned from the cache only if the boxed value's runtime type is
            // exactly T; otherwise def is returned.
            return SavedKeys[name].GetType() == typeof(T) ? ((T)SavedKeys[name]) : (def ?? default);
        }
        else if (PlayerPrefs.HasKey(name))
        {
            switch (type)
            {
                case 0:
                    SavedKeys.Add(name, PlayerPrefs.GetFloat(name));
                    return (T)(object)PlayerPrefs.GetFloat(name);
                case 1:
                    SavedKeys.Add(name, PlayerPrefs.GetInt(name));
                    return (T)(object)PlayerPrefs.GetInt(name);
                case 2:
                    SavedKeys.Add(name, PlayerPrefs.GetString(name));
                    return (T)(object)PlayerPrefs.GetString(name);
                case 3:
                    SavedKeys.Add(name, PlayerPrefsPlus.GetBool(name));
                    return (T)(object)PlayerPrefsPlus.GetBool(name);

                default:
                    return (T)(SavedKeys[name]);
            }
        }
        else
        {
            // An unknown key is not cached, so a later Set counts as a new key and raises the
            // event.
            return (def ?? default);
        }
    }

    private static void SetKey(string name, object obj, int type)
    {
        if (SavedKeys.ContainsKey(name))
        {
            // Static Equals compares the boxed values by content, so setting true over a cached
            // true raises nothing.
            if (!Equals(SavedKeys[name], obj))
            {
                OnSettingChanged?.Invoke(name, obj);
            }

            SavedKeys[name] = obj;
        }
        else
        {
            SavedKeys.Add(name, obj);
            OnSettingChanged?.Invoke(name, obj);
        }

        // The casts unbox, so obj must be exactly the type that matches the code; the typed Set
        // wrappers guarantee this.
        switch (type)
        {
            case 0:
                PlayerPrefs.SetFloat(name, (float)obj);
                break;
            case 1:
                PlayerPrefs.SetInt(name, (int)obj);
                break;
            case 2:
                PlayerPrefs.SetString(name, (string)obj);
                break;
            case 3:
                PlayerPrefsPlus.SetBool(name, (bool)obj);
                break;
            default:
                break;
        }
    }
    
    public static bool HasKey(string name)
    {
        return SavedKeys.ContainsKey(name) || PlayerPrefs.HasKey(name);
    }

    public static void DeleteKey(string name)
    {
        // Removes the key from both stores without raising OnSettingChanged.
        PlayerPrefs.DeleteKey(name);
        if (SavedKeys.ContainsKey(name))
        {
            SavedKeys.Remove(name);
        }
    }


    //[Key functions]

    public static float GetFloat(string key, float defaultValue = 0f) => GetKey(key, defaultValue, 0);

    public static int GetInt(string key, int defaultValue = 0) => GetKey(key, defaultValue, 1);

    public static string GetString(string key, string defaultValue = "") => GetKey(key, defaultValue, 2);
    public static bool GetBool(string key, bool defaultValue = false) => GetKey(key, defaultValue, 3);


    public static void SetFloat(string key, float value) => SetKey(key, value, 0);

    public static void SetInt(string key, int value) => SetKey(key, value, 1);
    
    public static void SetString(string key, string value) => SetKey(key, value, 2);
    public static void SetBool(string key, bool value) => SetKey(key, value, 3);
}

/*
 * Stores objects as JSON strings in CryptoPrefs under a key and reads them back. Every write and
 * delete is followed by an immediate Save.
 */
using System.Text;
using UnityUtilities.Json;

public static class Persistence
{

    public static void Save(string key, object target)
    {
        var json = JsonConverter.SerializeObject(target);


        CryptoPrefs.SetString(key, json);
        CryptoPrefs.Save();
    }

    public static string Get(string key)
    {
        return CryptoPrefs.GetString(key, string.Empty);
    }

    public static T Get<T>(string key)
    {
        return Get<T>(key, default(T));
    }

    /// <summary>
    /// A missing or empty stored string yields defaultValue; otherwise the JSON is deserialized
    /// with no fallback.
    /// </summary>
    public static T Get<T>(string key, T defaultValue)
    {
        string json = CryptoPrefs.GetString(key, string.Empty);
        if (!string.IsNullOrEmpty(json))
        {
            return JsonConverter.DeserializeObject<T>(json);
        }

        return defaultValue;
    }

    public static bool ExistKey(string key)
    {
if (CryptoPrefs.HasKey (key)) {
			return true;
		}
		return false;
    }

    /// <summary>
    /// Save runs only when the key existed, so removing an absent key writes nothing.
    /// </summary>
    public static void RemoveKey(string key)
    {
        if (ExistKey(key))
        {
            CryptoPrefs.DeleteKey(key);
            CryptoPrefs.Save();
        }
    }
}

using System;
using System.Text;
using UnityEngine;
using UnityUtilities.Security;

/// <summary>
/// PlayerPrefs whose values are stored AES-encrypted (Cryptography, Base64 text) under the plain
/// key. A value that cannot be decrypted reads as the default.
/// </summary>
public static class CryptoPrefs
{
    private const string Key = "YOUR_BASE_KEY_16";

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static string GetString(string key, string defaultValue)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            return defaultValue;
        }
        try
        {
            byte[] data = Cryptography.AesDecrypt(Key, Convert.FromBase64String(PlayerPrefs.GetString(key)));
            return Encoding.UTF8.GetString(data);
        }
        catch (Exception)
        {
            return defaultValue;
        }
    }

    public static void SetString(string key, string value)
    {
        byte[] data = Cryptography.AesEncrypt(Key, Encoding.UTF8.GetBytes(value ?? string.Empty));
        PlayerPrefs.SetString(key, Convert.ToBase64String(data));
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }
}

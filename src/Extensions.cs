using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// String helpers for saved and configured text. Dictionaries are written as "key:value,key:value"
/// (ToFormatString) and read back by ToDictionary / ToIntDictionary; an empty or null text is an
/// empty dictionary. Kept in the global namespace so that string.ToDictionary() binds here rather
/// than to System.Linq.
/// </summary>
public static class Extensions
{
    public static Dictionary<int, int> ToIntDictionary(this string text)
    {
        var result = new Dictionary<int, int>();
        foreach (var pair in Pairs(text))
        {
            result[int.Parse(pair.Key, CultureInfo.InvariantCulture)] = int.Parse(pair.Value, CultureInfo.InvariantCulture);
        }
        return result;
    }

    public static Dictionary<string, int> ToDictionary(this string text)
    {
        var result = new Dictionary<string, int>();
        foreach (var pair in Pairs(text))
        {
            result[pair.Key] = int.Parse(pair.Value, CultureInfo.InvariantCulture);
        }
        return result;
    }

    /// <summary>
    /// Inverse of ToDictionary / ToIntDictionary: {a:1, b:2} gives "a:1,b:2".
    /// </summary>
    public static string ToFormatString<K, V>(this Dictionary<K, V> dictionary)
    {
        var sb = new StringBuilder();
        foreach (var pair in dictionary)
        {
            if (sb.Length > 0)
            {
                sb.Append(',');
            }
            sb.Append(Convert.ToString(pair.Key, CultureInfo.InvariantCulture)).Append(':')
              .Append(Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
        }
        return sb.ToString();
    }

    // Splits "k:v,k:v" at ',' and each entry at its last ':'; empty entries are skipped.
    private static IEnumerable<KeyValuePair<string, string>> Pairs(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            yield break;
        }
        foreach (var entry in text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
        {
            int colon = entry.LastIndexOf(':');
            yield return new KeyValuePair<string, string>(entry.Substring(0, colon).Trim(), entry.Substring(colon + 1).Trim());
        }
    }

    /// <summary>
    /// True when the text is a whole number int.Parse accepts.
    /// </summary>
    public static bool IsNumeric(this string text)
    {
        int n;
        return int.TryParse(text, out n);
    }

    /// <summary>
    /// The digits of the text: all of them ("a1b2" gives "12"), or with last = true only the last
    /// run of digits ("gem.5x55" gives "55"). No digits give "".
    /// </summary>
    public static string GetNumeric(this string text, bool last = false)
    {
        if (string.IsNullOrEmpty(text))
        {
            return string.Empty;
        }
        if (last)
        {
            int end = text.Length;
            while (end > 0 && !char.IsDigit(text[end - 1]))
            {
                end--;
            }
            int start = end;
            while (start > 0 && char.IsDigit(text[start - 1]))
            {
                start--;
            }
            return text.Substring(start, end - start);
        }
        var sb = new StringBuilder();
        foreach (char c in text)
        {
            if (char.IsDigit(c))
            {
                sb.Append(c);
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// "a|b|c" as a list; empty entries are skipped and null gives an empty list.
    /// </summary>
    public static List<string> GetStringList(this string text)
    {
        var result = new List<string>();
        if (!string.IsNullOrEmpty(text))
        {
            foreach (var s in text.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                result.Add(s.Trim());
            }
        }
        return result;
    }

    /// <summary>
    /// "1|2|3" split at separator into ints; empty entries are skipped.
    /// </summary>
    public static int[] GetIntArray(this string text, char separator)
    {
        if (string.IsNullOrEmpty(text))
        {
            return new int[0];
        }
        string[] parts = text.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries);
        int[] result = new int[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            result[i] = int.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
        }
        return result;
    }

    /// <summary>
    /// "Coin|Wall" split at separator into enum values by member name (case ignored); empty entries
    /// are skipped and an unknown name throws.
    /// </summary>
    public static T[] GetEnumArray<T>(this string text, char separator) where T : struct
    {
        if (string.IsNullOrEmpty(text))
        {
            return new T[0];
        }
        string[] parts = text.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries);
        T[] result = new T[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            result[i] = (T)Enum.Parse(typeof(T), parts[i].Trim(), true);
        }
        return result;
    }
}

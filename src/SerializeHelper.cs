using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

/// <summary>
/// XML (de)serializer for saved data and downloaded configs. The text written starts with a U+FEFF
/// byte order mark followed by "&lt;?xml"; GameDataManager and ReportScript store it without its
/// first two characters and put back one "&lt;" before reading.
/// </summary>
public class SerializeHelper<T>
{
    private readonly XmlSerializer serializer = new XmlSerializer(typeof(T));

    public string SerializeObjectToString(T obj)
    {
        using (var stream = new MemoryStream())
        {
            using (var writer = new StreamWriter(stream, new UTF8Encoding(true)))
            {
                serializer.Serialize(writer, obj);
            }
            // Decoded without dropping the BOM, so the text keeps it as its first character.
            return new UTF8Encoding(false).GetString(stream.ToArray());
        }
    }

    /// <summary>
    /// Reads text with or without a leading BOM; text that is not a T gives default(T).
    /// </summary>
    public T DeserializeObjectToString(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return default(T);
        }
        try
        {
            using (var reader = new StringReader(text.TrimStart('\uFEFF')))
            {
                return (T)serializer.Deserialize(reader);
            }
        }
        catch (InvalidOperationException)
        {
            return default(T);
        }
    }
}

/*
 * Converts strings to and from gzip-compressed UTF-8 bytes, with Base64 as the text form; Compress
 * pairs with Decompress, and CompressToByte with DecompressFromByte.
 */
using System;
using System.Text;

using UnityUtilities.Compress;

[Serializable]
public class GZipHelper {
	public static string Compress(string input) {
		return Convert.ToBase64String (CompressToByte(input));
	}
	public  static byte[] CompressToByte(string input) {
        return GZip.Zip(Encoding.UTF8.GetBytes(input));
	}
	public static string Decompress (string input, bool replaceSymbol = false) {
        // Strips every double quote before Base64 decoding, as when the text arrives wrapped in
        // quotes.
        if(replaceSymbol)
        {
            input = input.Replace("\"", string.Empty);
        }
		return DecompressFromByte(Convert.FromBase64String(input));
	}
    public static string DecompressFromByte(byte[] input)
    {
        byte[] b = UnityUtilities.Compress.GZip.Unzip(input);
        return Encoding.UTF8.GetString(b, 0, b.Length);
    }
}

/*
 * Compresses and decompresses whole byte arrays in memory with bzip2 streams from the Ionic
 * library. Neither method uses the other, and both hold all of their output in memory.
 */
using UnityEngine;
using System.IO;
using Ionic.BZip2;

namespace UnityUtilities
{
	namespace Compress
	{
		public class GZip 
		{
		    public GZip()
			{
		    }
		 
			public static byte[] Unzip(byte[] input)
		    {
		        using (MemoryStream reader = new MemoryStream(input))
		        {
					using (BZip2InputStream stream = new BZip2InputStream(reader))
		            {
		                using (MemoryStream writer = new MemoryStream())
		                {
		                    int count = 0;
		                    byte[] data = new byte[2048];
		                    // Reads 2048-byte chunks until Read returns 0 and writes only the
		                    // count read, so a short last chunk adds no extra bytes.
		                    while ((count = stream.Read(data, 0, data.Length)) > 0)
		                    {
		                        writer.Write(data, 0, count);
		                    }

		                    return writer.ToArray();
		                }
		            }
		        }
		    }
		 
			public static byte[] Zip(byte[] input)
		    {
		        using (MemoryStream writer = new MemoryStream())
		        {
					using (BZip2OutputStream stream = new BZip2OutputStream(writer))
		            {
		                stream.Write(input, 0, input.Length);
					}

					return writer.ToArray();
		        }
		    }
		}
	}
}

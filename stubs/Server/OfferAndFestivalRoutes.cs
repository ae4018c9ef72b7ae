// Stand-in for the game's offer and festival servers (config.example, www.festival-host.example), a route
// set of the game's servers stand-in. It serves ServerData/Offer.xml as text, ServerData/FestivalConfig.xml
// encrypted as the game decrypts it (AES, key = IV = the UTF-8 bytes of FestivalKey), and each file in
// ServerData/Android/ as a festival asset bundle. An empty <BeginTime/> or <EndTime/> is filled at serve
// time (UTC) with one day before now and seven days after now, so the window is always current.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ServerStandIn
{
    public partial class GameServers
    {
        // The key the game decrypts the festival file with (FestivalConfigManager).
        private const string FestivalKey = "YOUR_FEST_KEY_16";

        partial void OfferAndFestivalRoutes()
        {
            Route("config.example", "/GardenDozerSettings/Offer.xml", r => Response.Text(DataText("Offer.xml")));
            Route("www.festival-host.example", "/GardenDozerSettings/festival.bytes", r => Response.Bytes(EncryptFestival(DataText("FestivalConfig.xml"))));
            string bundles = Path.Combine(DataFolder, "Android");
            foreach (string file in Directory.Exists(bundles) ? Directory.GetFiles(bundles) : new string[0])
            {
                Route("www.festival-host.example", "/GardenDozerSettings/Android/" + Path.GetFileName(file), r => Response.Bytes(File.ReadAllBytes(file)));
            }
        }

        // A data file's text with its empty date window filled.
        private static string DataText(string name)
        {
            DateTime now = DateTime.UtcNow;
            return File.ReadAllText(Path.Combine(DataFolder, name))
                .Replace("<BeginTime/>", "<BeginTime>" + now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss") + "</BeginTime>")
                .Replace("<EndTime/>", "<EndTime>" + now.AddDays(7).ToString("yyyy-MM-dd HH:mm:ss") + "</EndTime>");
        }

        private static byte[] EncryptFestival(string xml)
        {
            using (Aes aes = Aes.Create())
            {
                byte[] key = Encoding.UTF8.GetBytes(FestivalKey);
                byte[] plain = Encoding.UTF8.GetBytes(xml);
                return aes.CreateEncryptor(key, key).TransformFinalBlock(plain, 0, plain.Length);
            }
        }
    }
}

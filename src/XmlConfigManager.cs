using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Holds the game configuration. The first use of Init reads Resources/XmlConfig.xml (root
/// &lt;XmlConfig&gt;) with XmlSerializer, so anything that reads the configuration, GameData's
/// constructor included, finds it loaded.
/// </summary>
public class XmlConfigManager
{
    public const string ConfigPath = "XmlConfig";

    private static XmlConfigManager _init;

    public static XmlConfigManager Init
    {
        get
        {
            if (_init == null)
            {
                _init = new XmlConfigManager();
            }
            return _init;
        }
    }

    public XmlConfig _XmlConfig;

    /// <summary>
    /// Sent to the report server as ServerId: the version of the configuration shipped with the
    /// game.
    /// </summary>
    public string Group = Config.Config_Version_ID;

    private XmlConfigManager()
    {
        var asset = Resources.Load<TextAsset>(ConfigPath);
        using (var reader = new StringReader(asset.text))
        {
            _XmlConfig = (XmlConfig)new XmlSerializer(typeof(XmlConfig)).Deserialize(reader);
        }
    }

    /// <summary>
    /// The index-th coin item called name, exp coins first and then CoinList (the order
    /// SpecialManager.GetCoinProperty uses); null when there is none.
    /// </summary>
    public T GetItem<T>(string name, int index = 0) where T : class
    {
        var items = _XmlConfig.ExpCoin.Item.Concat(_XmlConfig.CoinList.Item).Where(i => i.Name == name).ToList();
        return index < items.Count ? items[index] as T : null;
    }
}

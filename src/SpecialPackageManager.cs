/*
 * Picks one special package from the config at random, weighted by each package's Prob, through a
 * lazily created shared instance. The roll in [0, total) drops by each weight until negative; a
 * zero total returns null.
 */
using UnityEngine;
using System.Linq;

public class SpecialPackageManager
{
    private static SpecialPackageManager _Instance;

    public static SpecialPackageManager GetInstance()
    {
        if (_Instance == null)
        {
            _Instance = new SpecialPackageManager();
        }
        return _Instance;
    }
    public SpecialPackage RandomPackage()
    {
        var dataList = XmlConfigManager.Init._XmlConfig.Special.Package;
        int total = UnityEngine.Random.Range(0, dataList.Sum((c) => { return c.Prob; }));
        for (int i = 0; i < dataList.Count; i++)
        {
            total -= dataList[i].Prob;
            if (total < 0)
            {
                return dataList[i];
            }
        }
        return null;
    }
}

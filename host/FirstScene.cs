// The engine's part of opening the first scene: the objects of SplashScene that the scripts
// look up by name or component, and the persistent managers with the children they Find.
// Scenes and prefabs are not written; this builds only what the scripts need to run.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class FirstScene
{
    public static void Build()
    {
        new GameObject("Main Camera").AddComponent<Camera>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        var canvas = new GameObject("Canvas");
        Child(canvas, "tips").AddComponent<Text>();
        Child(canvas, "progress").AddComponent<Image>();

        new GameObject("TimeManager").AddComponent<TimeManager>();
        new GameObject("GameDataManager").AddComponent<GameDataManager>();
        new GameObject("BackKeyManager").AddComponent<BackKeyManager>();
        var audio = new GameObject("AudioManager");
        audio.AddComponent<AudioSource>();
        audio.AddComponent<AudioManager>();
        new GameObject("ReportScript").AddComponent<ReportScript>();
        new GameObject("SkillManager").AddComponent<SkillManager>();
        new GameObject("AppsFlyerScript").AddComponent<AppsFlyerScript>();
        new GameObject("VungleScript").AddComponent<VungleScript>();
        new GameObject("ADController").AddComponent<ADController>();

        var social = new GameObject("SocialManager");
        var socialPanel = Child(social, "Canvas");
        Child(Child(Child(socialPanel, "panel"), "bg"), "content").AddComponent<Text>();
        socialPanel.AddComponent<SocialPanel>();
        social.AddComponent<SocialManager>();

        var festival = new GameObject("FestivalConfigManager");
        Panel(Child(Child(festival, "Canvas"), "panel"));
        // The festival panel is a prefab part shown only when a festival is on: it starts hidden.
        var panel = Child(festival, "cvs_Festival");
        panel.SetActive(false);
        FestivalPanel(panel.AddComponent<FestivalScript>());
        festival.AddComponent<FestivalConfigManager>();

        var iap = new GameObject("IAPInterface");
        Panel(Child(Child(iap, "Canvas"), "panel"));
        iap.AddComponent<IAPInterface>();

        var offer = new GameObject("OfferConfigManager");
        var offerScript = Child(offer, "cvs_Offer").AddComponent<OfferScript>();
        var offers = offer.AddComponent<OfferConfigManager>();
        offers.btn_bonus = Child(offer, "btn_bonus");
        offers.btn_bonus.SetActive(false);
        offers.Lb_Time = Child(offers.btn_bonus, "Lb_Time").AddComponent<Text>();
        // The sale popup's prefab: a template under an inactive holder, so that only its copies run.
        var prefabs = Child(offer, "prefabs");
        prefabs.SetActive(false);
        var sale = Child(prefabs, "Sale");
        Child(sale, "bg");
        offerScript.SalePrefab = sale.AddComponent<Sale>();
        offerScript.SalePrefab.Lb_time = Child(sale, "Lb_time").AddComponent<Text>();

        new GameObject("LoadingOrder").AddComponent<LoadingOrder>();
        new GameObject("SplashScene").AddComponent<SplashScene>();
    }

    /// <summary>A MessagePanel with the two texts its prefab wires (Content, ButtonText).</summary>
    public static MessagePanel Panel(GameObject go)
    {
        var panel = go.AddComponent<MessagePanel>();
        panel.Content = Child(go, "Content").AddComponent<Text>().gameObject.AddComponent<Language.LanguageText>();
        panel.ButtonText = Child(go, "ButtonText").AddComponent<Text>().gameObject.AddComponent<Language.LanguageText>();
        return panel;
    }

    /// <summary>The parts of the festival panel that FestivalScript finds, and its title pictures.</summary>
    static void FestivalPanel(FestivalScript script)
    {
        var title = Resources.Load<Sprite>("Textures/Festival/title");
        script.sp_title = script.sp_reporttitle = new[] { title, title };
        var root = script.gameObject;
        foreach (var path in new[] { "bg/title", "bg/im_count/im", "bg/content/item", "report/title", "report/logo" })
            Part(root, path).AddComponent<Image>();
        foreach (var path in new[] { "bg/im_count/count", "bg/content", "bg/rdmcontent", "bg/info/timeleft", "report/content" })
            Part(root, path).AddComponent<Text>();
        for (int i = 0; i < FestivalScript.Count; i++)
        {
            Part(root, "bg/border/item" + i + "/img").AddComponent<Image>();
            Part(root, "bg/border/item" + i + "/count").AddComponent<Text>();
            Part(root, "bg/border/puzzle" + i).AddComponent<Image>();
        }
        for (int i = 0; i < FestivalScript.topCount; i++)
        {
            Part(root, "bg/reward" + i + "/item").AddComponent<Image>();
            Part(root, "bg/reward" + i + "/count").AddComponent<Text>();
        }
    }

    /// <summary>The child at a path such as "a/b", made where it is missing.</summary>
    public static GameObject Part(GameObject root, string path)
    {
        foreach (var name in path.Split('/'))
        {
            var t = root.transform.Find(name);
            root = t != null ? t.gameObject : Child(root, name);
        }
        return root;
    }

    public static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }
}

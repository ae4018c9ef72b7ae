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
        Child(social, "Canvas").AddComponent<SocialPanel>();
        social.AddComponent<SocialManager>();

        var festival = new GameObject("FestivalConfigManager");
        Child(Child(festival, "Canvas"), "panel").AddComponent<MessagePanel>();
        // The festival panel is a prefab part shown only when a festival is on: it starts hidden.
        var panel = Child(festival, "cvs_Festival");
        panel.SetActive(false);
        panel.AddComponent<FestivalScript>();
        festival.AddComponent<FestivalConfigManager>();

        var iap = new GameObject("IAPInterface");
        Child(Child(iap, "Canvas"), "panel").AddComponent<MessagePanel>();
        iap.AddComponent<IAPInterface>();

        var offer = new GameObject("OfferConfigManager");
        Child(offer, "cvs_Offer");
        offer.AddComponent<OfferConfigManager>();

        new GameObject("LoadingOrder").AddComponent<LoadingOrder>();
        new GameObject("SplashScene").AddComponent<SplashScene>();
    }

    public static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }
}

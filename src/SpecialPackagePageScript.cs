/*
 * Shows a randomly chosen special package with its icon, localized text and diamond price next to
 * a native ad, and sells it for diamonds. Buying hands the package to PlayScene and closes the
 * page. Without enough diamonds, it opens the shop or switches it to the gems tab instead. While
 * the page exists, the back key acts as its close button.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SpecialPackagePageScript : MonoBehaviour
{
    private string key;
    private SpecialPackage package;
    public NativeAdScript nativeAdScript;
    private bool buy;

    private void Start()
    {
        package = SpecialPackageManager.GetInstance().RandomPackage();
        if (!string.IsNullOrEmpty(package.Icon))
            transform.Find("bg/Icon").GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/Special/" + package.Icon);

        // Only the language name Chinese gets Text_cn; every other language shows Text.
        if (CurrentLanguage.Language == "Chinese")
            transform.Find("bg/Text").GetComponent<Text>().text = package.Text_cn;
        else
            transform.Find("bg/Text").GetComponent<Text>().text = package.Text;

        transform.Find("bg/btn_Buy/Price").GetComponent<Text>().text = package.Price.ToString();

        nativeAdScript.gameObject.SetActive(true);
        nativeAdScript.LoadAd();

        nativeAdScript.NativeAdCoverFinished += NativeAdCoverFinished;

        key = BackKeyManager.Init.ReceiveDelegateArgsFunc(null, BackKeyPressed);
    }

    private void NativeAdCoverFinished()
    {
        // Once the ad cover finishes, the ad slides to local y -183 on unscaled time.
        nativeAdScript.transform.DOLocalMoveY(-183, 0.5f).SetUpdate(true);
    }

    private bool BackKeyPressed(string key)
    {
        OnClick(0);
        return false;
    }

    private void OnDestroy()
    {
        BackKeyManager.Init.RescindDelegate(key);
    }

    public void OnClick(int index)
    {
        switch (index)
        {
            case 0:
                // Once the package is bought, close and back do nothing.
                if (!buy) Destroy(gameObject);
                break;
            case 1:
                if (GameDataManager.GameData.PlayerDiamond >= package.Price)
                {
                    buy = true;
                    GameDataManager.Init.DiamondChange(-package.Price, "SpecialPackage");
                    var playScene = GameObject.Find("Main Camera").GetComponent<PlayScene>();
                    // The coroutine runs on PlayScene, so it keeps going after this page is
                    // destroyed on the next line.
                    playScene.StartCoroutine(playScene.OpenSpecialPackage(package));
                    Destroy(gameObject);
                }
                else
                {
                    VB.Init.MallType = MallType.Gems;
                    var shopScene = FindObjectOfType<ShopScene>();
                    // If the shop scene is already loaded, only its tab changes instead of a
                    // second copy loading.
                    if (shopScene == null)
                        SceneManager.LoadScene("ShopScene", LoadSceneMode.Additive);
                    else
                    {
                        shopScene.ChangeTab();
                    }
                }
                break;
        }
    }

    private void Update()
    {
    }
}

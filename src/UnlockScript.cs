/*
 * Shows an unlock popup: Start swaps in the Chinese title sprite when needed, scales the parts in
 * with staggered tweens and registers a back-key handler that OnDestroy removes. Onclick(0) closes
 * the popup. Onclick(1) saves data and goes through "LoadingScene" to the scene for machineType.
 * Update spins the light image every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class UnlockScript : MonoBehaviour
{

    /// <summary>
    /// Not set in the inspector, so code must set it before Start, which reads it to pick the icon;
    /// Onclick(1) reads it to pick the scene.
    /// </summary>
    [HideInInspector]
    public MachineType machineType;

    public Sprite TitleCN;
    public Sprite sp_Garden;

    GameObject im_light;
    /// <summary>
    /// Rotation angle in degrees, raised by one per frame, so the spin speed follows the frame rate
    /// (60 fps gives 60 degrees per second).
    /// </summary>
    int ro_z = 0;

    void Start()
    {
        Image im = transform.Find("title").GetComponent<Image>();
        if (CurrentLanguage.Language == "Chinese")
        {
            im.sprite = TitleCN;
        }

        im_light = transform.Find("im_light").gameObject;

        GameObject im_icon = transform.Find("im_icon").gameObject;
        // SetUpdate(true) runs the tweens on unscaled time, so they play even when Time.timeScale
        // is zero. The icon starts at once, the title after 0.25s and the text and buttons after
        // 0.5s.
        im_icon.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack).SetUpdate(true);

        im.transform.DOScale(1, 0.3f).SetDelay(0.25f).SetEase(Ease.OutBack).SetUpdate(true);

        GameObject text_goto = transform.Find("text_goto").gameObject;
        text_goto.transform.DOScale(1, 0.3f).SetDelay(0.5f).SetEase(Ease.OutBack).SetUpdate(true);

        GameObject btn_later = transform.Find("btn_later").gameObject;
        btn_later.transform.DOScale(1, 0.3f).SetDelay(0.5f).SetEase(Ease.OutBack).SetUpdate(true);

        GameObject btn_ok = transform.Find("btn_ok").gameObject;
        btn_ok.transform.DOScale(1, 0.3f).SetDelay(0.5f).SetEase(Ease.OutBack).SetUpdate(true);

        if (machineType == MachineType.Courtyard)
        {
        }
        else if (machineType == MachineType.Garden)
        {
            Image icon = im_icon.GetComponent<Image>();
            icon.sprite = sp_Garden;
            icon.SetNativeSize();
        }

        // Registered under "Unlock", the same key that OnDestroy rescinds.
        BackKeyManager.Init.ReceiveDelegateArgsFunc("Unlock", BackKeyPressed, true, 0f);

    }

    private bool BackKeyPressed(string key)
    {
        // The back key acts the same as button 0.
        Onclick(0);
        return false;
    }

    void OnDestroy()
    {

        BackKeyManager.Init.RescindDelegate("Unlock");

    }

    public void Onclick(int index)
    {
        switch (index)
        {
            case 0:

                // Before the popup destroys itself, re-enables the Animator on a sibling
                // "btn_scene" if one exists.
                Transform btn_scene = this.transform.parent.Find("btn_scene");
                if (btn_scene != null)
                {
                    var btn_scene_animator = btn_scene.GetComponent<Animator>();
                    btn_scene_animator.enabled = true;
                }
                Destroy(gameObject);

                break;
            case 1:

                if (machineType == MachineType.Courtyard)
                {

                    GameDataManager.Init.SaveData(true);
                    VB.Init.LoadName = "CourtyardScene";
                    // LoadScene finishes on a later frame, so the values set after this call are
                    // in place before the loading scene runs.
                    SceneManager.LoadScene("LoadingScene");
                    VB.Init.CurrentMachine = MachineType.Courtyard;
                    SpecialManager.GetInstance().LoadConfig();


                }
                else if (machineType == MachineType.Garden)
                {
                    GameDataManager.Init.SaveData(true);
                    VB.Init.LoadName = "GardenScene";
                    SceneManager.LoadScene("LoadingScene");
                    VB.Init.CurrentMachine = MachineType.Garden;
                    SpecialManager.GetInstance().LoadConfig();

                }

                break;
        }
    }

    void Update()
    {
        im_light.transform.rotation = Quaternion.AngleAxis(ro_z, Vector3.forward);
        ro_z++;

    }

}

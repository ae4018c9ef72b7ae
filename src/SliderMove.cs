/*
 * Moves a pusher back and forth along z, pausing at each end, with its position and direction kept
 * in the shared GameDataManager.GameData.SliderInfo. SliderInfo.OutLength sets how far out it
 * travels. A length below VB.Init.SilderPushDistance marks a long push, which lasts a counted
 * number of strokes and blinks the tuibanguang child every 0.2 seconds.
 */
using UnityEngine;

public class SliderMove : MonoBehaviour
{
    private GameObject guang;

    private float deltaTime;

    private float deltaGuangTime;

    private bool delayGuang;

    public int Speed = 16;

    public float BackZ = 72f;

    public float StayTime = 0.5f;

    private void Start()
    {
        guang = transform.Find("tuibanguang").gameObject;
        guang.SetActive(false);

        // A saved out length is kept only when it equals the configured LongPushMax; any other
        // value is reset to the normal push distance.
        if (GameDataManager.GameData.SliderInfo.OutLength != XmlConfigManager.Init._XmlConfig.Common.LongPushMax)
        {
            GameDataManager.GameData.SliderInfo.OutLength = VB.Init.SilderPushDistance;
        }

        // A zero saved position means none was stored yet, so the pusher starts at the back end,
        // heading out.
        if (GameDataManager.GameData.SliderInfo.Position == Vector3.zero)
        {
            GameDataManager.GameData.SliderInfo.Out = true;
            GameDataManager.GameData.SliderInfo.Back = false;
            transform.position = new Vector3(0, 5, BackZ);
        }
        else
        {
            transform.position = GameDataManager.GameData.SliderInfo.Position;
        }
    }

    private void Update()
    {
        deltaTime += Time.deltaTime;
        // deltaTime is cleared at the back end and set to 0.2 at the out end, so with StayTime 0.5
        // the pusher waits 0.5 s at the back and 0.3 s out front.
        if (deltaTime < StayTime) return;

        if (GameDataManager.GameData.SliderInfo.LongPush || delayGuang)
        {
            deltaGuangTime += Time.deltaTime;
            if (deltaGuangTime > 0.2f)
            {
                if (guang.activeSelf)
                    guang.SetActive(false);
                else
                    guang.SetActive(true);

                deltaGuangTime = 0f;
            }
        }

        GameDataManager.GameData.SliderInfo.Position = transform.position;

        if (GameDataManager.GameData.SliderInfo.Out)
        {
            // Each direction moves Speed units per second along the pusher's local z, while the
            // end checks below compare world z.
            transform.Translate(new Vector3(0, 0, Speed * Time.deltaTime));
        }

        if (GameDataManager.GameData.SliderInfo.Back)
        {
            transform.Translate(new Vector3(0, 0, -Speed * Time.deltaTime));
        }

        if (GameDataManager.GameData.SliderInfo.Out)
        {
            if (transform.position.z <= GameDataManager.GameData.SliderInfo.OutLength)
            {
                deltaTime = 0.2f;
                    GameDataManager.GameData.SliderInfo.Out = false;
                    GameDataManager.GameData.SliderInfo.Back = true;
                    // A long push: each stroke decrements Count, and the stroke that finds it at
                    // zero ends the long push and restores the normal length, so Count 2 gives
                    // three long strokes.
                    if (GameDataManager.GameData.SliderInfo.OutLength < VB.Init.SilderPushDistance)
                    {
                        // delayGuang keeps the glow blinking on the way back even after LongPush
                        // is cleared.
                        delayGuang = true;

                        if (GameDataManager.GameData.SliderInfo.Count == 0)
                        {
                            GameDataManager.GameData.SliderInfo.LongPush = false;
                            GameDataManager.GameData.SliderInfo.OutLength = VB.Init.SilderPushDistance;
                        }
                        else
                        {
                            GameDataManager.GameData.SliderInfo.Count--;
                        }
                    }

            }
        }

        if (GameDataManager.GameData.SliderInfo.Back)
        {
            if (transform.position.z >= BackZ)
            {
                deltaTime = 0;
                deltaGuangTime = 0;
                delayGuang = false;
                guang.SetActive(false);
                GameDataManager.GameData.SliderInfo.Out = true;
                GameDataManager.GameData.SliderInfo.Back = false;

                // The long-push sound plays as each new long stroke starts.
                if (GameDataManager.GameData.SliderInfo.LongPush)
                {
                    AudioManager.Init.PlayOneShot(Resources.Load<AudioClip>("Audios/long_push"));
                }
            }
        }
    }
}

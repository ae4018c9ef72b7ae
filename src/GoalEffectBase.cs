/*
 * Flies a reward icon from where it was spawned to the matching HUD counter, with a particle copy
 * trailing it, and then credits the reward. Start uses RewardType to pick the sprite, the scale
 * and the target, and builds the waypoints. It then runs a shine spin and an in-place jump,
 * followed by the path flight. Update keeps the spawned particle over the icon on every frame.
 * When the flight ends, the pending amount stored under Key is applied through GameDataManager and
 * the icon destroys itself, and OnDestroy removes the particle. RewardType, Count, Key and
 * PathTime must be set before Start runs.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class GoalEffectBase : MonoBehaviour
{
    //上层粒子主角所在canvas里的位置
    public Transform trans_Particle;
    public Sprite sp_coins;
    public Sprite sp_gems;
    public Sprite sp_xp;
    public Sprite sp_wall;
    public Sprite sp_push;
    public Sprite sp_spider;
    public Sprite sp_xp2;
    public Sprite sp_slot;
    public Sprite sp_gift;
    [HideInInspector]
    public LevelRewardType RewardType;
    [HideInInspector]
    public int Count;
    [HideInInspector]
    public string Key;
    //特效canvas下的摄像机
    private GameObject particleCamera;
    private GameObject mainCamera;
    private PlayScene playScene;
    private Transform trans_p;
    private RectTransform rect;
    private Vector3 worldPos;

    //时间
    [HideInInspector]
    public float PathTime;

    void Start()
    {
        // Scene objects are found by exact name; if one is absent or inactive, Find gives null and
        // the next dereference throws.
        particleCamera = GameObject.Find("Particle Camera");
        mainCamera = GameObject.Find("Main Camera");
        playScene = mainCamera.GetComponent<PlayScene>();

        rect = GetComponent<RectTransform>();
        // Values under 0.1, including the default 0, become 1.5 seconds; 0.05 becomes 1.5, while
        // 0.8 stays 0.8.
        PathTime = PathTime < 0.1f ? 1.5f : PathTime;

        Vector3[] path = null;
        Vector3 targetPos;
        // An x of exactly 0 counts as the left side.
        bool isLeft = transform.localPosition.x <= 0f;
        // The first waypoint dips 80 toward the centre and 60 down; a start of (-200, 100) gives
        // (-120, 40).
        Vector3 dipOffset = isLeft ? new Vector3(80f, -60f) : new Vector3(-80f, -60f);
        // The third waypoint swings out to x = ±80 on the start's side, at half the vertical
        // distance to the target.
        float swingX = isLeft ? -80 : 80;

        Text lb_count = transform.Find("lb_count").GetComponent<Text>();
        lb_count.text = Count.ToString();

        Image im_goal = transform.Find("im_goal").GetComponent<Image>();
        Transform wallTrans = null;
        Transform pushTrans = null;
        Transform spiderTrans = null;
        Transform slotlargerTrans = null;
        Transform giftTrans = null;
        switch (RewardType)
        {
            case LevelRewardType.Coin:
                im_goal.sprite = sp_coins;
                im_goal.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
                targetPos = GameObject.Find("go_Coin").transform.localPosition;
                // Coin adds a waypoint 50 up and 50 right of the target, so the icon comes in from
                // there. Start (-200, 100) with target (300, 500) gives (-200,100), (-120,40),
                // (-80,300), (350,550), (300,500).
                path = new[] { transform.localPosition, transform.localPosition + dipOffset, new Vector3(swingX, transform.localPosition.y + (targetPos.y - transform.localPosition.y) / 2, 0f), targetPos + new Vector3(50f, 50f), targetPos };
                break;
            case LevelRewardType.Diamond:
                im_goal.sprite = sp_gems;
                im_goal.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
                targetPos = GameObject.Find("go_Diamond").transform.localPosition;
                path = new[] { transform.localPosition, transform.localPosition + dipOffset, new Vector3(swingX, transform.localPosition.y + (targetPos.y - transform.localPosition.y) / 2, 0f), targetPos - new Vector3(50f, 0f) };
                break;
            case LevelRewardType.Xp:
                im_goal.sprite = sp_xp;
                im_goal.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
                targetPos = GameObject.Find("go_Level").transform.localPosition;
                path = new[] { transform.localPosition, transform.localPosition + dipOffset, new Vector3(swingX, transform.localPosition.y + (targetPos.y - transform.localPosition.y) / 2, 0f), targetPos };
                break;
            case LevelRewardType.Wall:
                im_goal.sprite = sp_wall;
                im_goal.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                wallTrans = GameObject.Find("go_Wall").transform;
                // The go_Wall local position is added to its parent's, so the target is in the
                // same space as this icon's local position, one level above the container.
                targetPos = wallTrans.localPosition + wallTrans.parent.localPosition;
                path = new[] { transform.localPosition, transform.localPosition + dipOffset, new Vector3(swingX, transform.localPosition.y + (targetPos.y - transform.localPosition.y) / 2, 0f), targetPos };
                break;
            case LevelRewardType.Push:
                im_goal.sprite = sp_push;
                im_goal.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                pushTrans = GameObject.Find("go_Push").transform;
                targetPos = pushTrans.localPosition + pushTrans.parent.localPosition;
                path = new[] { transform.localPosition, transform.localPosition + dipOffset, new Vector3(swingX, transform.localPosition.y + (targetPos.y - transform.localPosition.y) / 2, 0f), targetPos };
                break;
            case LevelRewardType.Spider:
                im_goal.sprite = sp_spider;
                im_goal.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                spiderTrans = GameObject.Find("go_Spider").transform;
                targetPos = spiderTrans.localPosition + spiderTrans.parent.localPosition;
                path = new[] { transform.localPosition, transform.localPosition + dipOffset, new Vector3(swingX, transform.localPosition.y + (targetPos.y - transform.localPosition.y) / 2, 0f), targetPos };
                break;
            case LevelRewardType.SlotLarger:
                im_goal.sprite = sp_slot;
                im_goal.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                slotlargerTrans = GameObject.Find("go_Slot").transform;
                targetPos = slotlargerTrans.localPosition + slotlargerTrans.parent.localPosition;
                path = new[] { transform.localPosition, transform.localPosition + dipOffset, new Vector3(swingX, transform.localPosition.y + (targetPos.y - transform.localPosition.y) / 2, 0f), targetPos };
                break;
            case LevelRewardType.XpDouble:
                im_goal.sprite = sp_xp2;
                im_goal.transform.localScale = new Vector3(1f, 1f, 1f);
                targetPos = GameObject.Find("go_Level").transform.localPosition;
                // The path ends 65 left of and 30 above the level counter, and the label gets a
                // suffix, so a Count of 10 shows "10min".
                path = new[] { transform.localPosition, transform.localPosition + dipOffset, new Vector3(swingX, transform.localPosition.y + (targetPos.y - transform.localPosition.y) / 2, 0f), targetPos - new Vector3(65f, -30f) };
                lb_count.text += "min";
                break;
            case LevelRewardType.Gift:
                im_goal.sprite = sp_gift;
                im_goal.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
                giftTrans = GameObject.Find("go_GiftBox").transform;
                // Gift aims 5 units above the box and uses its own two-bend path instead of the
                // dip and swing.
                targetPos = giftTrans.localPosition + giftTrans.parent.localPosition + new Vector3(0f, 5f, 0f);
                float distanceX = targetPos.x - transform.localPosition.x;
                float bendX1 = 0f, bendX2 = 0f;
                // A target less than 100 to the right, or any target to the left, bends out 100
                // left of the start and then comes in 80 left of the target.
                if (distanceX < 100)
                {
                    bendX1 = transform.localPosition.x - 100;
                    bendX2 = targetPos.x - 80;
                }
                else
                {
                    bendX1 = transform.localPosition.x;
                    // Otherwise the first bend stays at the start x and the second lies 60% of the
                    // way across; start x 0 and target x 300 give bends at 0 and 180. The heights
                    // are 40% and 80% of the vertical distance.
                    bendX2 = transform.localPosition.x + distanceX * 0.6f;
                }
                path = new[] { transform.localPosition, new Vector3(bendX1, transform.localPosition.y + (targetPos.y - transform.localPosition.y) * 0.4f, 0f), new Vector3(bendX2, transform.localPosition.y + (targetPos.y - transform.localPosition.y) * 0.8f, 0f), targetPos };
                lb_count.gameObject.SetActive(false);
                break;
            default:
                break;
        }

        // Resizes the image to the chosen sprite's pixel size; the localScale set above still
        // multiplies it.
        im_goal.SetNativeSize();

        // The rect's position is projected through the particle camera at its near clip plane, so
        // the particle lands in front of that camera.
        worldPos = particleCamera.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(rect.position.x, rect.position.y, particleCamera.GetComponent<Camera>().nearClipPlane));
        trans_p = Instantiate(trans_Particle);
        trans_p.position = worldPos;

        // The shine makes one full turn in 1.5 s at constant speed and is hidden when the turn
        // finishes.
        Transform shine = transform.Find("shine");

        //飞行动画
        shine.DOLocalRotate(new Vector3(0, 0, 360), 1.5f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).OnComplete(() =>
        {
            shine.gameObject.SetActive(false);
        });
        // Three 10-unit hops in place over 1.5 s. The path flight starts only when they end, so
        // the credit comes about 1.5 s + PathTime after Start.
        transform.DOLocalJump(transform.localPosition, 10f, 3, 1.5f).SetEase(Ease.Linear).OnComplete(() =>
       {
           // The CatmullRom curve passes through every waypoint, sampled at resolution 10 per
           // segment.
           transform.DOLocalPath(path, PathTime, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.InOutQuad).OnComplete(() =>
           {
               switch (RewardType)
               {
                   case LevelRewardType.Coin:
                       // The amount is credited only if Key has an entry. The entry is then zeroed
                       // rather than removed, so another credit under the same Key adds 0.
                       if (VB.Init.AddCoins.ContainsKey(Key))
                       {
                           GameDataManager.Init.CoinChange(VB.Init.AddCoins[Key], Key);
                           VB.Init.AddCoins[Key] = 0;
                       }
                       break;
                   case LevelRewardType.Diamond:
                       if (VB.Init.AddDiamonds.ContainsKey(Key))
                       {
                           GameDataManager.Init.DiamondChange(VB.Init.AddDiamonds[Key], Key);
                           VB.Init.AddDiamonds[Key] = 0;
                       }
                       break;
                   case LevelRewardType.Xp:
                       if (VB.Init.AddExp.ContainsKey(Key))
                       {
                           GameDataManager.Init.ExpChange(VB.Init.AddExp[Key], Key);
                           VB.Init.AddExp[Key] = 0;
                       }
                       //播放升级特效动画
                       playScene.ProductLevelUpEffect();
                       break;
                   case LevelRewardType.Wall:
                       if (VB.Init.AddWall.ContainsKey(Key))
                       {
                           GameDataManager.Init.ItemChange("Wall", VB.Init.AddWall[Key], Key);
                           VB.Init.AddWall[Key] = 0;
                       }
                       // wallTrans was set in Start and captured by this callback; the prop's
                       // state is changed after the credit.
                       wallTrans.GetComponent<PropsBase>().ChangeState(false);
                       break;
                   case LevelRewardType.Push:
                       if (VB.Init.AddPush.ContainsKey(Key))
                       {
                           GameDataManager.Init.ItemChange("Push", VB.Init.AddPush[Key], Key);
                           VB.Init.AddPush[Key] = 0;
                       }
                       pushTrans.GetComponent<PropsBase>().ChangeState(false);
                       break;
                   case LevelRewardType.Spider:
                       if (VB.Init.AddSpider.ContainsKey(Key))
                       {
                           GameDataManager.Init.ItemChange("Spider", VB.Init.AddSpider[Key], Key);
                           VB.Init.AddSpider[Key] = 0;
                       }
                       break;
                   case LevelRewardType.SlotLarger:
                       if (VB.Init.AddSlotLarger.ContainsKey(Key))
                       {
                           GameDataManager.Init.ItemChange("SlotLarger", VB.Init.AddSlotLarger[Key], Key);
                           VB.Init.AddSlotLarger[Key] = 0;
                       }
                       slotlargerTrans.GetComponent<PropsBase>().ChangeState(false);
                       break;
                   case LevelRewardType.XpDouble:
                       break;
                   case LevelRewardType.Gift:
                       // PlayerGift gains Count and is clamped to [0, GiftBoxMax], and the full
                       // Count is then taken from the player asset. With PlayerGift 4, Count 3 and
                       // max 5, the result is 5 and the asset still drops by 3.
                       if (VB.Init.HasPlayerAsset(Key, 8))
                       {
                           GameDataManager.GameData.PlayerGift += Count;
                           GameDataManager.GameData.PlayerGift = Mathf.Clamp(GameDataManager.GameData.PlayerGift, 0, XmlConfigManager.Init._XmlConfig.Common.GiftBoxMax);
                           VB.Init.PlayerAssetChange(Key, -Count, 8);
                       }
                       giftTrans.GetComponent<PropsBase>().ChangeState(false);
                       break;
                   default:
                       break;
               }

               // Destroying the icon triggers OnDestroy, which removes the particle clone.
               Destroy(gameObject);
           });
       });

    }

    void Update()
    {
        // Re-projected on every frame because the jump and path tweens keep moving the icon;
        // Update first runs after Start, so rect and trans_p are set by then.
        worldPos = particleCamera.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(rect.position.x, rect.position.y, particleCamera.GetComponent<Camera>().nearClipPlane));

        trans_p.position = worldPos;
    }

    void OnDestroy()
    {
        // trans_p is null if Start never ran, and a destroyed Unity object also compares equal to
        // null.
        if (trans_p != null)
        {
            Destroy(trans_p.gameObject);
        }
    }
}

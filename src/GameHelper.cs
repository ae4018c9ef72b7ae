/*
 * A lazily created singleton, reached through Init, that gathers game-wide utilities. Device
 * actions go through the Android Java bridge in JavaCall, or through PackageManager for feedback
 * and rating, and Feedback fills a form with version, data and device details. The rest are
 * stateless helpers: button sprite toggling, localized messages picked by index with
 * VB.Init.IfZh_CN choosing Chinese or English, small vector math, animator state checks, a
 * realtime wait, sprite creation, a UI raycast test and MD5 hashing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityUtilities;
using Object = UnityEngine.Object;

public class GameHelper
{
	private static GameHelper init;
	
    private GameHelper() {}

	public static GameHelper Init
    {
		get
        {
			if (init == null)
            {
				init = new GameHelper();
            }
			return init;
		}
	}
    public void OpenMoregameURL()
    {
        Application.OpenURL("http://www.studio.example/moregames/?b=1642");
    }
    /// <summary>
    /// Java调用方法名，传入的参数
    /// </summary>
    public void JavaCall(string methodName, params object[] args)
    {
        // Only Android reaches the Java bridge.
        if (Application.platform != RuntimePlatform.Android) { return; }
        // The current activity is fetched from the Unity player class, and both Java references
        // are disposed when the using blocks end.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                if (jo == null)
                {
                    Debug.LogError("获得不到Java对象");
                    return;
                }
                jo.Call(methodName, args);
            }
        }
    }

    public void Feedback()
    {
        string ver = "Android";
        // The leading blank lines leave room for the user's own text above the info block.
        // Placeholder {11} inserts ver, so the phone line reads as the platform name, a dash, then
        // the phone info.
        string content = string.Format("\n\n\n\n\n\n\n\n\n------{0}-------" +
            "\n{1} : {2} \n{3} : {4} \n{5} : {11} - {6}\n{7} : {8} \n{9} : {10} \n",
            "PLEASE DO NOT DELETE THE FOLLOWING",
            "Version",
            PackageManager.GetAppVersion(),
            "Data ID",
            GameDataManager.GameData.DataID,
            "Phone",
            VB.Init.PhoneInfo,
            "Region",
            VB.Init.Country, // Area
            "Language",
            VB.Init.Language,
            ver
        );
        PackageManager.ContactUs("support@studio.example", "Coin Mania: Garden Dozer - Support", content);
    }
    /// <summary>
    /// 评论方法
    /// </summary>
    public void Review()
    {
        PackageManager.RateUs(string.Empty);
    }

    public void Vibrate()
    {
        // The 100 is passed as an int argument to the activity's Vibrate method.
        JavaCall("Vibrate", 100);
    }

    public SpriteState GetPressedSprite(Sprite sprite)
    {
        SpriteState state = new SpriteState();
        state.pressedSprite = sprite;
        return state;
    }

    public void SetToggleButton(Button btn, Sprite nor, Sprite nor_on, Sprite prs, Sprite prs_on, bool isopen)
    {
        // An open toggle shows nor, with nor_on when pressed; a closed one shows prs, with prs_on
        // when pressed.
        if (isopen)
        {
            btn.image.sprite = nor;
            btn.spriteState = GetPressedSprite(nor_on);
        }
        else
        {
            btn.image.sprite = prs;
            btn.spriteState = GetPressedSprite(prs_on);
        }
    }

    /// <summary>
    /// 检查一个游戏对象是否有效【为null或为非激活状态则无效】。
    /// </summary>
    public bool IsValid(GameObject go)
    {
        return go != null && go.activeSelf;
    }

    public string GetText(int index, params object[] formats)
    {
        string text = string.Empty;

        // An unknown index gives an empty string. Case 3 needs two format arguments, and cases 4
        // and 6 need one; fewer throw IndexOutOfRangeException.
        switch (index)
        {
            case 0:
                text = VB.Init.IfZh_CN ? "信息" : "Information";
                break;
            case 1:
                text = VB.Init.IfZh_CN ? "购买体力个数不能超过当前最大体力上限。" : "Top to the current maximum energy limit.";
                break;
            case 2:
                text = VB.Init.IfZh_CN ? "恭喜！" : "Congratulations!";
                break;
            case 3:
                text = VB.Init.IfZh_CN ? string.Format("您已经得到了 {0} 个{1}。", formats[0], formats[1]) : string.Format("You have got {0} {1}.", formats[0], formats[1]);
                break;
            case 4:
                text = VB.Init.IfZh_CN ? string.Format("你保存了{0}块拼图！", formats[0]) : string.Format("You have saved {0} jigsaws!", formats[0]);
                break;
            case 5:
                text = VB.Init.IfZh_CN ? string.Format("你已经得到了双倍红心！") : string.Format("You have got double hearts!");
                break;
            case 6:
                text = VB.Init.IfZh_CN ? string.Format("您已经解锁了{0}场景！", formats[0]) : string.Format("You have unlocked the {0} scene!", formats[0]);
                break;
            case 7:
                text = VB.Init.IfZh_CN ? "你已成功购买限时超值大礼包，获得了3红心，3提示，3吸铁石，3抢位，同时体力上限值升级1点。" : "You have bought a super gift package, get 3 hearts,3 hints,3 magnets ,3 snatch and upgrade 1 energy bonus.";
                break;
            case 8:
                text = VB.Init.IfZh_CN ? "任务列表将在本局游戏结束后刷新。" : "Missions will be refreshed after the current game ends.";
                break;
            default:
                break;
        }
        return text;
    }
    /// <summary>
    /// 效果等同于Vecotr3乘以矩阵
    /// </summary>
    public Vector3 VectorMultiply(Vector3 orig, Vector3 factor)
    {
        return new Vector3(orig.x * factor.x, orig.y * factor.y, orig.z * factor.z);
    }

    public Vector2 ToVector2(Vector3 vector)
    {
        return new Vector2(vector.x, vector.y);
    }

    public Vector2 Clamp(Vector2 value1, Vector2 min, Vector2 max)
    {
        Vector2 value;
        float x = value1.x;
        // Max is applied before min, so when min exceeds max on an axis the result is min.
        // Example: (5, -2) with min (0, 0) and max (3, 3) gives (3, 0).
        x = (x > max.x) ? max.x : x;
        x = (x < min.x) ? min.x : x;
        float y = value1.y;
        y = (y > max.y) ? max.y : y;
        y = (y < min.y) ? min.y : y;
        value.x = x;
        value.y = y;
        return value;
    }
    /// <summary>
    /// 根据动画状态名判断一个动画是否为最后一帧(count=1)
    /// </summary>
    public bool IsLastFrame(string stateName, Animator am, int count = 1)
    {
        // Only layer 0 is checked. normalizedTime counts completed loops, so count 2 means the
        // state has played through twice.
        AnimatorStateInfo info = am.GetCurrentAnimatorStateInfo(0);
        return info.IsName(stateName) && info.normalizedTime >= count;
    }
    /// <summary>
    /// 根据动画状态名判断是否在播放相应动画
    /// </summary>
    public bool IsAnimatorClip(string stateName, Animator am)
    {
        return am.GetCurrentAnimatorStateInfo(0).IsName(stateName);
    }
    /// <summary>
    /// 等待真实时间（忽略Time.timeScale）
    /// </summary>
    public IEnumerator WaitForRealSeconds(float time)
    {
        float start = Time.realtimeSinceStartup;
        // This must run as a coroutine. It yields one frame at a time until the real time has
        // passed, so it also works while Time.timeScale is zero.
        while (Time.realtimeSinceStartup < start + time)
        {
            yield return null;
        }
    }

    public Sprite CreateSprite(Texture2D texture)
    {
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }

    public Sprite CreateSprite(Object obj)
    {
        // A non-texture object becomes null here, and the overload then throws
        // NullReferenceException when it reads the width.
        return CreateSprite(obj as Texture2D);
    }
    /// <summary>
    /// 不受Unity暂停影响的时间。如果时间大于 0.05f，返回 0.05f。
    /// </summary>
    public float UnscaleDeltaTime()
    {
        // The cap keeps a single long frame from producing a time step above 0.05 seconds.
        if (Time.unscaledDeltaTime > 0.05f)
        {
            return 0.05f;
        }
        return Time.unscaledDeltaTime;
    }

    public bool IsPointerOverUIObject(Canvas canvas, Vector2 screenPosition)
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = screenPosition;
        // The canvas must carry a GraphicRaycaster and an EventSystem must be current. Any UI
        // graphic hit at the point counts.
        GraphicRaycaster uiRaycaster = canvas.gameObject.GetComponent<GraphicRaycaster>();
        List<RaycastResult> results = new List<RaycastResult>();
        uiRaycaster.Raycast(eventDataCurrentPosition, results);
        return results.Count > 0;
    }

    /// <summary>
    /// 计算字节数组的MD5哈希
    /// </summary>
    /// <param name="bytesToSave"></param>
    /// <returns></returns>
    public byte[] GetMD5(byte[] bytesToSave)
    {
        using (MD5 md5 = MD5.Create())
        {
            // Returns the 16-byte digest, and the using block disposes the hasher.
            return md5.ComputeHash(bytesToSave);
        }
    }
}

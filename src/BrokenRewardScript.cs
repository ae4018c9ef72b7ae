/*
 * Reward popup whose button 0, also fired by the back key, queues a 100-coin effect in
 * VB.Init.EffectInfo and closes. The back key handler is registered and withdrawn under the class
 * name.
 */
using UnityEngine;
using UnityEngine.UI;

public class BrokenRewardScript : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        transform.localScale = Vector3.one;
        BackKeyManager.Init.ReceiveDelegateArgsFunc(GetType().ToString(), BackKeyPressed);
    }

    /// <summary>
    /// 系统返回键事件处理
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    bool BackKeyPressed(string key)
    {
        OnClick(0);
        return false;
    }
    void OnDestroy()
    {
        BackKeyManager.Init.RescindDelegate(GetType().ToString());
    }

    public void OnClick(int index)
    {
        AudioManager.Init.PlayBtnClick();
        switch (index)
        {
            case 0:
                VB.Init.EffectInfo.Add(new EffectInfo { Name = "Coin", Count = 100, Type = TaskRewardType.Coin });
                Destroy(this.gameObject);
                break;
            // Other indexes only play the click sound.
            default:
                break;

        }
    }
}

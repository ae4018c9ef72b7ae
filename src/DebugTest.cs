using UnityEngine;

/// <summary>
/// 调试项目使用，须挂载GameStart对象上
/// </summary>
public class DebugTest : MonoBehaviour
{
    public static DebugTest Instance;
    /// <summary>
    /// 控制拉杆是否为中奖动画用 【只在Unity中有效】
    /// </summary>
    [Tooltip("【只在Unity中有效】不中奖请勾选")]
    public bool SlotNotReward;
    /// <summary>
    /// 是否启用金币和钻石值倍数输出
    /// </summary>
    [Tooltip("发布的时候一定要改为false")]
    public bool ShowCollectRate;

    public bool fpsShow;

    void Awake()
    {
        // The last DebugTest to wake becomes Instance. FpsShow reads fpsShow through it, so one
        // must exist.
        Instance = this;
    }
}

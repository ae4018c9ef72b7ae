/*
 * Sizes a UI panel inside its parent canvas and rescales listed UI elements and joint anchors.
 * Start sorts the aspect once into the shared Config.ScaleType, guarded by Config.IsCalcScale. It
 * can also set the CanvasScaler reference resolution to the screen size, and it multiplies every
 * non-null entry of the three arrays by Config.SizeFactor. Update then watches the parent's size
 * and, on any change, resizes this panel and raises CanvasChanged.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class CanvasHelper : MonoBehaviour
{
    public bool IsSetScaler;
    public RectTransform[] RectTrans;
    public RectTransform[] RectScale;
    public HingeJoint[] HingeJoints;
    /// <summary>
    /// 窗体比例：形状比例。
    /// </summary>
    public float widthFactor;
    public float heightFactor;
    public RectTransform ChildTransform;
    /// <summary>
    /// 画布尺寸改变后执行。
    /// </summary>
    public Action CanvasChanged;

    float canvas_height;
    float canvas_width;
    float canvas_calc_width;
    RectTransform rectTransform;
    RectTransform parentTransform;

    void Awake()
    {

    }

    void Start()
    {
        if (!Config.IsCalcScale)
        {
            Config.ScreenWidthS = Screen.width;
            Config.ScreenHeightS = Screen.height;
            //计算系数，根据宽高比判断是少走任务1还是少走任务二
            if (Math.Abs(Config.WidthAspect - Config.HeightAspect) < 0.01f)
            {
                Config.ScaleType = ScaleType.None;
            }
            else if (Config.WidthAspect > Config.HeightAspect)
            {
                Config.ScaleType = ScaleType.CalcWidth;
            }
            else
            {
                Config.ScaleType = ScaleType.CalcHeight;
            }
            Config.IsCalcScale = true;
        }

        if (IsSetScaler)
        {
            CanvasScaler scaler = GetComponent<CanvasScaler>();
            scaler.referenceResolution = new Vector2(Config.ScreenWidthS, Config.ScreenHeightS);
        }

        // All three arrays must be assigned, even if empty, since their Length is read; null
        // entries are skipped.
        for (int i = 0; i < RectTrans.Length; i++)
        {
            if (RectTrans[i] != null)
            {
                RectTrans[i].sizeDelta *= Config.SizeFactor;
            }
        }
        for (int i = 0; i < RectScale.Length; i++)
        {
            if (RectScale[i] != null)
            {
                RectScale[i].localScale *= Config.SizeFactor;
            }
        }
        for (int i = 0; i < HingeJoints.Length; i++)
        {
            if (HingeJoints[i] != null)
            {
                HingeJoints[i].anchor *= Config.SizeFactor;
            }
        }

        rectTransform = GetComponent<RectTransform>();
        parentTransform = transform.parent.GetComponent<RectTransform>();
    }


    private void Update()
    {
        //检测画布变化
        if (new Vector2(canvas_width, canvas_height) != parentTransform.sizeDelta)
        {
            canvas_width = parentTransform.sizeDelta.x;
            canvas_height = parentTransform.sizeDelta.y;
            //比例变化
            if (canvas_width > canvas_height)
            {
                //希望的宽除希望的高，当仅有子设置 Config.WidthAspect大于画布比例时必要用到
                canvas_calc_width = canvas_height * (widthFactor / heightFactor);
            }
            else
            {
                canvas_calc_width = canvas_width;
            }
            // Example: a 1920x1080 parent with widthFactor 9 and heightFactor 16 gives a
            // 607.5x1080 panel, while a portrait 1080x1920 parent gives 1080x1920.
            rectTransform.sizeDelta = new Vector2(canvas_calc_width, canvas_height);

            if (CanvasChanged != null)
            {
                CanvasChanged();
            }
        }
    }
}

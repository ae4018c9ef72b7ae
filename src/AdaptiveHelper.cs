/*
 * Adapts one object's UI size, anchored position or scale to the screen's aspect ratio, with a
 * flag for each of these. Init sorts the aspect once into the shared Config.SizeType, guarded by
 * Config.IsCalcSize, so every instance after the first reuses that result and the screen size
 * stored then. Each enabled flag then multiplies the x axis by a Config factor when the screen is
 * wider than normal, or divides the y axis when it is narrower. The scale branches record the
 * final scale in LocalScale.
 */
using UnityEngine;

public class AdaptiveHelper : MonoBehaviour {
    public bool IsSetSize;
    public bool IsSetPosition;
    public bool IsSetScale;
    /// <summary>
    /// 设置据摄像机50个单位的3D物体缩放
    /// </summary>
    public bool IsSetWith3DObject;

    /// <summary>
    /// Holds the scale left after Init when IsSetScale or IsSetWith3DObject is on; otherwise it
    /// stays at the zero vector.
    /// </summary>
    public Vector3 LocalScale
    {
        get;
        set;
    }
    public Vector3 Position =  Vector3.zero;

    void Start()
    {
        Init();
    }

    /// <summary>
    /// Runs from Start. Each further call applies the factors again on top of the already changed
    /// values, so a second call compounds them.
    /// </summary>
    public void Init()
    {
        //计算系数
        if (!Config.IsCalcSize)
        {
            Config.ScreenWidthS = Screen.width;
            Config.ScreenHeightS = Screen.height;
            //根据宽高比判断是少走任务1还是少走任务二
            if (Config.CurrentAspect == Config.NormalAspect)
            {
                // This is an exact float equality, so an aspect only slightly off NormalAspect
                // still falls into one of the two scaling branches.
                Config.SizeType = SizeType.None;
            }
            else if (Config.CurrentAspect > Config.NormalAspect)
            {
                Config.SizeType = SizeType.CalcWidth;
            }
            else
            {
                Config.SizeType = SizeType.CalcHeight;
            }
            Config.IsCalcSize = true;
        }

        if (IsSetSize)
        {
            RectTransform rectTransform = GetComponent<RectTransform>();
            Vector2 currentSize = rectTransform.sizeDelta;
            switch (Config.SizeType)
            {
                case SizeType.None:
                    break;
                case SizeType.CalcWidth:
                    rectTransform.sizeDelta = new Vector2(currentSize.x * Config.SizeFactor, currentSize.y);
                    break;
                case SizeType.CalcHeight:
                    // Example with SizeFactor 1.25: a sizeDelta of (200, 100) becomes (250, 100)
                    // for CalcWidth and (200, 80) for CalcHeight.
                    rectTransform.sizeDelta = new Vector2(currentSize.x, currentSize.y / Config.SizeFactor);
                    break;
                default:
                    break;
            }
        }
        if (IsSetPosition)
        {
            RectTransform rectTransform = GetComponent<RectTransform>();
            Vector2 currentPos = rectTransform.anchoredPosition;
            switch (Config.SizeType)
            {
                case SizeType.None:
                    break;
                case SizeType.CalcWidth:
                    rectTransform.anchoredPosition = new Vector2(currentPos.x * Config.SizeFactor, currentPos.y);
                    break;
                case SizeType.CalcHeight:
                    rectTransform.anchoredPosition = new Vector2(currentPos.x, currentPos.y / Config.SizeFactor);
                    break;
                default:
                    break;
            }
        }
        if (IsSetScale)
        {
            // currentScale drops z, so z is read again from transform.localScale when the new
            // vector is built.
            Vector2 currentScale = transform.localScale;
            switch (Config.SizeType)
            {
                case SizeType.None:
                    break;
                case SizeType.CalcWidth:
                    transform.localScale = new Vector3(currentScale.x * Config.ScaleFactor, currentScale.y, transform.localScale.z);
                    break;
                case SizeType.CalcHeight:
                    transform.localScale = new Vector3(currentScale.x, currentScale.y / Config.ScaleFactor, transform.localScale.z);
                    break;
                default:
                    break;
            }
            LocalScale = transform.localScale;
        }
        if (IsSetWith3DObject)
        {
            Vector2 currentScale = transform.localScale;
            switch (Config.SizeType)
            {
                case SizeType.None:
                    break;
                case SizeType.CalcWidth:
                    break;
                case SizeType.CalcHeight:
                    // Only a narrower-than-normal screen changes this scale. It divides x and y
                    // together by ScaleFactor, which keeps the object's proportions.
                    transform.localScale = new Vector3(currentScale.x / Config.ScaleFactor, currentScale.y / Config.ScaleFactor, transform.localScale.z);
                    break;
                default:
                    break;
            }
            LocalScale = transform.localScale;
        }
    }
}

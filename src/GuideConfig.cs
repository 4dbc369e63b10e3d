/*
 * Marks a guide step's target; its own RectTransform is the area left uncovered.
 */
using UnityEngine;

public class GuideConfig : MonoBehaviour
{
    // 引导步骤要镂空的矩形区域
    public RectTransform MaskRect
    {
        get
        {
            return GetComponent<RectTransform>();
        }
    }
}

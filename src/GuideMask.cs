/*
 * Runs the tutorial inside a level. It dims the screen except for a circular hole over the current
 * step's target, shows that step's explanation panel, and advances on taps. Start picks the step
 * arrays for the player's level and shows step 0. Update redraws the hole every frame and watches
 * for clicks. IsRaycastLocationValid records in DataMgr.touchGuideMaskArea whether a touch missed
 * the hole, and Update reads that flag before advancing. Finishing the last step pops the guide
 * panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class GuideMask : MonoBehaviour, ICanvasRaycastFilter //将可见区域周围遮挡的镂空区域
{
    public GameObject[] Lv_1_StepPanels; //各步骤说明
    public GuideConfig[] Lv_1_StepRects; //各步骤要把握住的矩形区域

	public GameObject[] Lv_2_StepPanels; //各步骤说明
	public GuideConfig[] Lv_2_StepRects; //各步骤要把握住的矩形区域

	public GameObject[] Lv_3_StepPanels; //各步骤说明
	public GuideConfig[] Lv_3_StepRects; //各步骤要把握住的矩形区域
    
	public GameObject[] Lv_4_StepPanels; //各步骤说明
	public GuideConfig[] Lv_4_StepRects; //各步骤要把握住的矩形区域

	public GameObject[] Lv_5_StepPanels; //各步骤说明
	public GuideConfig[] Lv_5_StepRects; //各步骤要把握住的矩形区域

    public MutiRect m_mutiRect;

    private bool isGuiding; //是否处于引导状态
    private int m_GuideIndex; //当前引导步骤

    private GuideConfig[] curStepRects = null; // 当前关卡要把握住的矩形区域
    private GameObject[] curStepPanels = null; //当前关卡各步骤说明

	int level = 0;
    // Use this for initialization
    void Start()
    {
        //遮罩初始为空
        m_mutiRect.gameObject.SetActive(false);


		// Only levels 1 to 5 assign the step arrays; the rest of the class reads them as set here.
		level = MonoSingleton<DataMgr>.Instance.userinfo.level;
		if (level == 1) {
			curStepRects = Lv_1_StepRects;
			curStepPanels = Lv_1_StepPanels;
		} else if (level == 2) {
			curStepRects = Lv_2_StepRects;
			curStepPanels = Lv_2_StepPanels;
		} else if (level == 3) {
			curStepRects = Lv_3_StepRects;
			curStepPanels = Lv_3_StepPanels;
		} else if (level == 4) {
			curStepRects = Lv_4_StepRects;
			curStepPanels = Lv_4_StepPanels;
		} else if (level == 5) {
			curStepRects = Lv_5_StepRects;
			curStepPanels = Lv_5_StepPanels;
		}

        StartGuide();
        RefreshUI();
    }
    //镂空区域
    List<RectTransform> GetMaskRect()
    {
        List<RectTransform> tmplist = new List<RectTransform>();

        // An index past the last step gives an empty list. Update then hides the mask, and every
        // raycast passes through.
        if (curStepRects.Length > m_GuideIndex && m_GuideIndex >= 0)
        {
            tmplist.Add(curStepRects[m_GuideIndex].MaskRect);
        }

        return tmplist;
    }

    void Update()
    {
        List<RectTransform> mask = GetMaskRect();  //获取镂空区域
        if (mask.Count > 0)
        {
            //计算镂空遮罩位置
            m_mutiRect.gameObject.SetActive(true);
            m_mutiRect.enabled = false;
            m_mutiRect.Clear();
            for (int i = 0; i < mask.Count; i++)
            {
                RectTransform rt = mask[i];

                var anchorSize_x = GetComponent<RectTransform>().rect.width;
                var anchorSize_y = GetComponent<RectTransform>().rect.height;

                Rect rect = new Rect();

				if (level == 1) {
					if (m_GuideIndex == 0) {
						// On level 1, the hole's RectTransform is moved every frame onto scene
						// objects found by name, so it follows them. Other levels use the rect
						// where it was placed.
						rt.transform.position = GameObject.Find("CubPrefab").transform.position;
					} else if (m_GuideIndex == 1) {
						rt.transform.position = GameObject.Find("RescuePocket").transform.position;
					} else if (m_GuideIndex == 2) {
						rt.transform.position = GameObject.Find("Arrows").transform.position;					
					}
				}
                // Converts the rect to fractions of this object's size. Example: anchorMin.x 0.5
                // and offsetMin.x -100 on a parent 1000 wide give x 0.4. A rect 200 wide gives
                // width 0.2, so the centre x is 0.5.
                rect.x = rt.anchorMin.x + (rt.offsetMin.x / anchorSize_x);
                rect.y = rt.anchorMin.y + (rt.offsetMin.y / anchorSize_y);
                rect.width = rt.rect.width / anchorSize_x;
                rect.height = rt.rect.height / anchorSize_y;

				if (level == 1) {
					if (m_GuideIndex == 0) {
						// Each of level 1's three steps passes its own size to AddCircle; other
						// levels pass 0.04.
						m_mutiRect.AddCircle(rect.center, 0.03f);
					} else if (m_GuideIndex == 1) {
						m_mutiRect.AddCircle(rect.center, 0.085f);
					} else if (m_GuideIndex == 2) {
						m_mutiRect.AddCircle(rect.center, 0.07f);
					}
				} else {
					m_mutiRect.AddCircle(rect.center, 0.04f);
				}

                m_mutiRect.enabled = true;
            }
        }
        else
        {
            m_mutiRect.gameObject.SetActive(false);
            m_mutiRect.enabled = false;
            m_mutiRect.Clear();
        }

        // A click advances only while the flag is false, which IsRaycastLocationValid sets when a
        // touch lands inside the hole. The current step's GuideStep must also allow advancing.
        if (Input.GetMouseButtonDown(0) && !MonoSingleton<DataMgr>.Instance.touchGuideMaskArea)
        {
            if (curStepPanels[m_GuideIndex].GetComponent<GuideStep>().nextStep)
            {
                NextStep();
            }
        }
    }

    public void StartGuide()
    {
        isGuiding = true;
        m_GuideIndex = 0;
    }

    /// <summary>
    /// Returns false when the point is inside the hole, so the touch reaches the UI below. Returns
    /// true elsewhere, so the mask takes it. The shared flag is set to match.
    /// </summary>
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        bool valid = false;


		List<RectTransform> mask = GetMaskRect(); //获取镂空区域
		for (int i = 0; i < mask.Count; i++)
		{
			if (RectTransformUtility.RectangleContainsScreenPoint(mask[i], sp, eventCamera))
			{
				MonoSingleton<DataMgr>.Instance.touchGuideMaskArea = false;

				valid = false;
				break;


			}
			else
			{
				MonoSingleton<DataMgr>.Instance.touchGuideMaskArea = true;
				valid = true;
			}
		}

        return valid;
    }

    public void RefreshUI()
    {
        // Only the current step's panel is active; once the index passes the last step, none are.
        for (int i = 0; i < curStepPanels.Length; i++)
        {
            if (i == m_GuideIndex)
            {
                curStepPanels[i].SetActive(true);
            }
            else
            {
                curStepPanels[i].SetActive(false);
            }
        }
    }

    public void NextStep()
    {
        StartCoroutine(_NextStep());
    }

    public IEnumerator _NextStep()
    {
        // The step advances 0.2 seconds after the press; a second press in that time advances
        // nothing more.
        int pressedIndex = m_GuideIndex;
        yield return new WaitForSeconds(.2f);
        if (pressedIndex != m_GuideIndex)
        {
            yield break;
        }
        curStepPanels[m_GuideIndex].SetActive(false);
        m_GuideIndex++;
        // 引导完成时取消当前面板
        if (m_GuideIndex >= curStepPanels.Length)
        {
            // After the last step the guide panel pops and the flag is cleared. On level 1,
            // control then passes to DrawLine's guided draw.
            MonoSingleton<UIMgr>.Instance.PopPanel();
            MonoSingleton<DataMgr>.Instance.touchGuideMaskArea = false;

            if (level == 1)
            {
                DrawLine.Instance.GuideDraw();
            }
        }

        RefreshUI();
    }
}

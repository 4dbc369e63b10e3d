/*
 * Manages panels as a stack. PushPanel pauses the current top panel and enters the new one;
 * PopPanel exits the top panel and resumes the one beneath it. Panels are instantiated from
 * prefabs on first use, keyed by name, and reused afterwards. The class also restarts the game by
 * loading the game scene in the background and activating it after a delay. It also plays the
 * coin-collect animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using UnityEngine.SceneManagement;
using LTGUI;

public class UIMgr : MonoSingleton<UIMgr>
{
    //UI预制
    public GameObject[] panelPrefebs;

    private Transform canvasTransform;
    public Transform canvasTransformTop;
    private Dictionary<string, GameObject> prefebDict;
    private Dictionary<string, BasePanel> panelDict;
    private Stack<BasePanel> panelStack;

    public GameObject netloadingPanel;
	public GameObject collectCoin;

    private AsyncOperation operation;


    // Use this for initialization
    void Start()
    {
        canvasTransform = transform;
        prefebDict = new Dictionary<string, GameObject>();
        panelDict = new Dictionary<string, BasePanel>();

        for (int i = 0; i < panelPrefebs.Length; i++)
        {
            // Keys are prefab names, so PushPanel's string must match a prefab name exactly. A
            // duplicate name makes Dictionary.Add throw.
            prefebDict.Add(panelPrefebs[i].name, panelPrefebs[i]);
        }

        // This is the first panel pushed, so it sits at the bottom of the stack.
        MonoSingleton<UIMgr>.Instance.PushPanel("BubbleEndExplosion");
        // 预加载广告
        MonoSingleton<ADMgr>.Instance.Load(MonoSingleton<DataMgr>.Instance.GetAdIdByAdIndex(Constants.AD_INDEX_LOSE, ADType.TP_BANER));

    }


    public void ShowNetloadingPanel()
    {
        netloadingPanel.SetActive(true);
    }

    public void HideNetloadingPanel()
    {
        netloadingPanel.SetActive(false);
    }

	public void RestartGame(float loadingTime = 2.0f)
    {
        // Pushed on every call, before the IsRestart check.
        MonoSingleton<UIMgr>.Instance.PushPanel("BubbleStratExplosion");

		// While IsRestart is set, a call only clears the flag and returns, without starting a
		// second load.
		if (MonoSingleton<DataMgr> .Instance.IsRestart)
		{
			MonoSingleton<DataMgr> .Instance.IsRestart = false;
			return;
		}

		StartCoroutine(__AsyncLoading());
		// Activation waits for __EnterGame, which Invoke calls by name loadingTime seconds later
		// (2 by default), however quickly the load itself finishes.
		Invoke("__EnterGame", loadingTime);

		MonoSingleton<DataMgr> .Instance.IsRestart = true;
	}

    private void __EnterGame()
    {
		MonoSingleton<DataMgr> .Instance.IsRestart = false;
        // StartCoroutine runs __AsyncLoading up to its first yield at once, so operation is
        // already assigned by the time this delayed call runs.
        operation.allowSceneActivation = true;
    }

	/// <summary>
	/// 异步加载 游戏
	/// </summary>
	/// <returns>The loading.</returns>
	private IEnumerator __AsyncLoading()
	{
		//锁死场景在加载完游戏进度达到90%的时候，阻止加载到100%;
		operation = SceneManager.LoadSceneAsync("RaccoonRescue/Scenes/game");
		operation.allowSceneActivation = false;
		yield return operation;
	}




    /// <summary>
    /// 把页面 page 放到 游戏页面栈  栈顶
    /// </summary>
    /// <param name="panelType"></param>
    public void PushPanel(string panelType, System.Action f1 = null)
    {
        Debug.Log("UIMgr PushPanel " + panelType);
        if (panelStack == null)
        {
            panelStack = new Stack<BasePanel>();
        }


        // Pushing a panel whose name is already on top does nothing. The test uses Contains
        // because instantiated objects carry Unity's "(Clone)" suffix.
        if (panelStack.Count > 0)
        {
            BasePanel topPanel = panelStack.Peek();
            if (topPanel.gameObject.name.Contains(panelType))
            {
                return;
            }

            // The covered panel is paused, not exited; PopPanel later gives it OnResume.
            topPanel.OnPause();
        }

        BasePanel panel = GetPanel(panelType);
        // OnEnter runs before the push, so during a panel's OnEnter the stack top is still the
        // panel beneath it.
        panel.OnEnter(f1);
        panelStack.Push(panel);
    }

    /// <summary>
    /// 显示 游戏页面栈最顶上的页面
    /// </summary>
    public void PopPanel()
    {
        Debug.Log("UIMgr PopPanel ...");
        if (panelStack == null)
        {
            panelStack = new Stack<BasePanel>();
        }

        // Popping an empty stack does nothing.
        if (panelStack.Count <= 0)
        {
            return;
        }

        //关闭栈顶页面的显示
        BasePanel topPanel = panelStack.Pop();
        topPanel.OnExit();

        if (panelStack.Count <= 0)
        {
            return;
        }

        BasePanel topPanel2 = panelStack.Peek();
        topPanel2.OnResume();
    }

    /// <summary>
    /// Returns 1 only when the top panel's object is active; deeper panels are never counted.
    /// </summary>
    public int PopupCount()
    {
        if (panelStack == null || panelStack.Count == 0)
        {
            return 0;
        }

        if (panelStack.Peek().gameObject.activeSelf)
        {
            return 1;
        }

        return 0;
    }



    public void ShowCollectCoinAni(System.Action callback = null)
    {
        StartCoroutine(_ShowCollectCoinAni(callback));
    }

    // 显示硬币飞行动画
    public IEnumerator _ShowCollectCoinAni(System.Action callback = null)
    {
        // The coin object shows for a fixed 1.5 seconds and is hidden before the callback runs.
        // Congratulation restarts the game from that callback.
        collectCoin.SetActive(true);
        SoundBase.Instance.GetComponent<AudioSource>().PlayOneShot(SoundBase.Instance.collectCoin);

        yield return new WaitForSeconds(1.5f);

        collectCoin.SetActive(false);

        if (callback != null)
        {
            callback();
        }
    }



    //根据页面类型名 ，拿到 页面操作类     页面(根据页面类型名)
    private BasePanel GetPanel(string panelType)
    {
        // Instances are cached and reused, so a panel keeps its state between pushes.
        BasePanel panel = panelDict.TryGet(panelType);

        if (panel == null)
        {
            Debug.Log(panelType + " panel is null ...");

            GameObject tmPrefab = prefebDict.TryGet(panelType);
            if (tmPrefab != null)
            {
				GameObject instPanel; 
				//把Qingkong的广告UI放在最上层，防止广告播放时,操作游戏区域
				if (panelType.Contains("CymelinAd"))
				{
					instPanel = Instantiate(tmPrefab, canvasTransformTop);
				} else {
					instPanel = Instantiate(tmPrefab, canvasTransform);
				}
				// Cached under the requested name rather than the instance name, so the next
				// GetPanel call finds it.
				panelDict.Add(panelType, instPanel.GetComponent<BasePanel>());
                return instPanel.GetComponent<BasePanel>();
            }
            Debug.Log("prefeb " + panelType + " is null");
            return null;
        }

        return panel;
    }
}

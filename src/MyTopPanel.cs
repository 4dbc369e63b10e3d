/*
 * Keeps the top bar in step with the user data held by DataMgr: cash, level, energy, avatar and a
 * timed red pocket box. Start registers for the user-info change event, and each such event reruns
 * RefreshUI. RefreshUI picks one of two cash displays and, in the second, one of three box states.
 * While the box counts down, Update ticks the remaining time every frame and calls RefreshUI again
 * near zero so the box can move to its claimable state. OnDestroy removes the registration made in
 * Start.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MyTopPanel : MonoBehaviour, EventObserver {
    public Text cashVal;
    public Text levelVal;
    public Text energyVal;
    public Image energyBar;
    public Image avatar;

    /// <summary>
    /// Cached in Start; nothing else in this class reads it.
    /// </summary>
    RectTransform rt;

    public GameObject btn_tx;//提现按钮
    public GameObject img_coin;

	public GameObject box_BgTimeVal;//宝箱的背景
	public Text box_TimeVal;//宝箱时间
	public Image box_TimesOut;//宝箱已领取状态
	public GameObject box_BtnGet;//宝箱领取状态
	public Image box_Open;
	/// <summary>
	/// Seconds left before the box can be claimed. Only ShowBoxTiming sets it, and Update only
	/// counts down while it is above zero.
	/// </summary>
	float box_cdTime;//宝箱cd时间

	void Start () {
        rt = GetComponent<RectTransform>();
        
        EventManager.Register(this, EventID.EVENT_CHANG_USER_INFO);

        if (MonoSingleton<DataMgr>.Instance.userinfo.headimgurl != "")
        {
            // The avatar download runs as a coroutine, so RefreshUI below fills the text fields
            // before the image arrives.
            StartCoroutine(SetAvatarImage(MonoSingleton<DataMgr>.Instance.userinfo.headimgurl));
        }

        RefreshUI();
    }

	#region 宝箱
	public void OpenBox()
	{
        // The panel is pushed only from the success callback; the box display itself changes only
        // when RefreshUI next runs.
        MonoSingleton<NetWorkMgr>.Instance.getTimeRedPocketAwards(() =>
        {
            MonoSingleton<UIMgr>.Instance.PushPanel("CongratulationDrop", null);

        });
	}

	void ShowBoxGet()
	{
		box_BgTimeVal.SetActive (false);
		box_Open.gameObject.SetActive (true);
		box_BtnGet.SetActive (true);
		box_TimesOut.gameObject.SetActive (false);
	}

	void ShowBoxTimesOut()
	{
		box_BgTimeVal.SetActive (false);
		box_Open.gameObject.SetActive (true);
		box_BtnGet.SetActive (false);
		box_TimesOut.gameObject.SetActive (true);
	}

	void ShowBoxTiming()
	{
		box_BgTimeVal.SetActive (true);
		box_Open.gameObject.SetActive (true);
		box_BtnGet.SetActive (false);
		box_TimesOut.gameObject.SetActive (false);

        int t = (int)Utils.ConvertDateTimeToLong(System.DateTime.Now);
        // Time elapsed since red_pocket_time is taken from a 180 second wait, treated as seconds
        // by the Update countdown: 50 elapsed leaves 130, shown as 02:10.
        box_cdTime = 180 - (t - MonoSingleton<DataMgr>.Instance.userinfo.red_pocket_time);
        box_TimeVal.text = Mathf.Floor(box_cdTime / 60).ToString("00") + ":" + Mathf.Floor(box_cdTime % 60).ToString("00");
	}

	void Update()
	{
		if (box_cdTime > 0) {
			box_cdTime -= Time.deltaTime;
			box_TimeVal.text = Mathf.Floor (box_cdTime / 60).ToString ("00") + ":" + Mathf.Floor (box_cdTime % 60).ToString ("00");
            // Once the countdown is at or below 0.1, RefreshUI re-decides the box state from the
            // clock.
            if (box_cdTime <= 0.1f)
            {
                RefreshUI();
            }
		}
	}

	void HideBox(){
		box_BgTimeVal.SetActive (false);
		box_Open.gameObject.SetActive (false);
		box_BtnGet.SetActive (false);
		box_TimesOut.gameObject.SetActive (false);
        
    }

	#endregion

	void RefreshUI()
    {
        if (MonoSingleton<DataMgr>.Instance.TxSign == "1")
        {
            // In this mode cash is shown as coin times 100, so 1.5 becomes 150, and the withdraw
            // button and the box are hidden.
            cashVal.text = "<b>" + (MonoSingleton<DataMgr>.Instance.userinfo.coin * 100).ToString("G15") + "</b>";
            btn_tx.SetActive(false);
            img_coin.SetActive(true);

			HideBox ();
        }
        else
        {
            cashVal.text = "<b>" + MonoSingleton<DataMgr>.Instance.userinfo.coin.ToString("f2") + "元</b>";
            btn_tx.SetActive(true);
            img_coin.SetActive(false);
            
            int t = (int)Utils.ConvertDateTimeToLong(System.DateTime.Now);
            // A limit count of 30 or more wins over the timer. Otherwise, fewer than 180 seconds
            // since the last claim means the box is still counting down.
            if (MonoSingleton<DataMgr>.Instance.userinfo.time_red_pocket_limit >= 30){
            	ShowBoxTimesOut();
			}else if((t - MonoSingleton<DataMgr>.Instance.userinfo.red_pocket_time) < 180)
            {
            	ShowBoxTiming();
			}else{
                ShowBoxGet();
			}
        }
		
        levelVal.text = "<b>" + MonoSingleton<DataMgr>.Instance.userinfo.level.ToString() + "</b>";

        energyVal.text = "<b>" + MonoSingleton<DataMgr>.Instance.userinfo.hp + "/5</b>";

        // Energy is out of 5, so an hp of 3 fills the bar to 0.6.
        energyBar.fillAmount = ((float)MonoSingleton<DataMgr>.Instance.userinfo.hp) / 5;
    }

    #region EventObserver Implementation
    public void HandleEvent(EventData resp)
    {
        RefreshUI();
    }
    #endregion

    #region Unity lifecycle
    void OnDestroy()
    {
        EventManager.Remove(this);
    }
    #endregion

    IEnumerator SetAvatarImage(string url)
    {
        using WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            Texture2D texture = www.texture;
            // The sprite spans the whole downloaded texture with a bottom-left pivot. On a
            // download error the avatar keeps its current sprite.
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
            avatar.sprite = sprite;
        }

    }

    public void ShowHomepage()
    {
        MonoSingleton<UIMgr>.Instance.PushPanel("Homepage", null);
        SoundBase.Instance.GetComponent<AudioSource>().PlayOneShot(SoundBase.Instance.PanelOpen);
    }

    public void ShowEnergyPanel()
    {
    }

    public void ShowMoney()
    {
        MonoSingleton<UIMgr>.Instance.PushPanel("Homepage", null);
        SoundBase.Instance.GetComponent<AudioSource>().PlayOneShot(SoundBase.Instance.PanelOpen);
    }
}

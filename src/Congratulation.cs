/*
 * Shows the reward result with the gained amount and the current balance, and plays a sound on
 * entry. On close it either hands control to the callback given on entry or pops itself, plays the
 * coin animation and restarts the game. The shop button pops this panel, removes the TT_FEED ad
 * and pushes MoneyShop once getConfigData calls back.
 */
using UnityEngine;
using UnityEngine.UI;

public class Congratulation : BasePanel
{
    public Text cashVal;
    public Text leftCashVal;

    private System.Action closeCallback;

    public override void OnEnter(System.Action f1 = null)
    {
        base.OnEnter();

		// diffCoin is set by DataMgr.setDiffCoin. The "f2" format keeps two decimals, so 1.5 shows
		// as 1.50.
		cashVal.text = MonoSingleton<DataMgr>.Instance.diffCoin.ToString("f2");
		leftCashVal.text = "当前余额：" + MonoSingleton<DataMgr>.Instance.userinfo.coin.ToString("f2") + "元";
        // Stored so that ClosePanel and the later MoneyShop push can hand control back to whoever
        // opened this panel.
        closeCallback = f1;

        //播放音乐
        SoundBase.Instance.GetComponent<AudioSource>().PlayOneShot(SoundBase.Instance.congratulation);
    }

    public void ShowMoneyShoop()
    {
        MonoSingleton<UIMgr>.Instance.PopPanel();
        MonoSingleton<ADMgr>.Instance.Destory(ADType.TT_FEED);
        MonoSingleton<NetWorkMgr>.Instance.getConfigData(delegate ()
        {
            // The stored callback is passed on, so closing the shop can return to the same caller.
            MonoSingleton<UIMgr>.Instance.PushPanel("MoneyShop", closeCallback);

            // 音效
            SoundBase.Instance.GetComponent<AudioSource>().PlayOneShot(SoundBase.Instance.PanelOpen);
        }, 7);
    }

    public void ClosePanel()
    {
        if (closeCallback != null)
        {
            // If a callback was supplied, this method neither pops the panel nor restarts the
            // game.
            closeCallback();
            return;
        }
        MonoSingleton<UIMgr>.Instance.PopPanel();
        // 音效
        SoundBase.Instance.GetComponent<AudioSource>().PlayOneShot(SoundBase.Instance.PanelHide);

        MonoSingleton<UIMgr>.Instance.ShowCollectCoinAni(delegate ()
        {
            MonoSingleton<UIMgr>.Instance.RestartGame();
        });
    }
}

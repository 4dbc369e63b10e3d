/*
 * Claim panel for a pending red-pocket reward, either dropped or timed. On entry it shows
 * whichever of DataMgr's two amounts is non-zero, checking the drop amount first. It also preloads
 * that reward's video ad and hides the close button for three seconds. Receive plays the video and
 * then reports the claim. Every close path clears both amounts.
 */
using UnityEngine;
using LTGUI;
using UnityEngine.UI;

/// <summary>
/// 掉落红包 领取奖励页面
/// </summary>
public class CongratulationDrop : BasePanel
{
    public Text cashVal;
    public Text leftCashVal;
    public GameObject btnClose; //延迟时间后激活关闭按钮

    private System.Action closeCallback;

    private float closeDelayTime = 2.0f;

    public override void OnEnter(System.Action f1 = null)
    {
        base.OnEnter();
        // OnEnter resets the countdown to 3 seconds each time the panel is shown, which replaces
        // the 2.0 initializer. Update counts it down and then shows btnClose.
        closeDelayTime = 3.0f;
        btnClose.SetActive(false);

        //是掉落红包
        if (MonoSingleton<DataMgr>.Instance.dropRedPocketCoin != 0)
        {
            // The amounts are stored as ints and divided by 10000 for display, so 12345 shows as
            // 1.23. If both amounts are 0, cashVal keeps its old text and no ad is loaded.
            cashVal.text = (MonoSingleton<DataMgr>.Instance.dropRedPocketCoin / 10000f).ToString("f2");
            MonoSingleton<ADMgr>.Instance.Load(MonoSingleton<DataMgr>.Instance.GetAdIdByAdIndex(Constants.AD_INDEX_DROP_RED_POCKET, ADType.TT_VIDEO));
        }
        else if (MonoSingleton<DataMgr>.Instance.timeRedPocketCoin != 0)
        {
            cashVal.text = (MonoSingleton<DataMgr>.Instance.timeRedPocketCoin / 10000f).ToString("f2");
            MonoSingleton<ADMgr>.Instance.Load(MonoSingleton<DataMgr>.Instance.GetAdIdByAdIndex(Constants.AD_INDEX_TIME_RED_POCKET, ADType.TT_VIDEO));
        }

        leftCashVal.text = "当前余额：" + MonoSingleton<DataMgr>.Instance.userinfo.coin.ToString("f2") + "元";
        closeCallback = f1;

        //播放音乐
        SoundBase.Instance.GetComponent<AudioSource>().PlayOneShot(SoundBase.Instance.congratulation);
    }

    private void Update()
    {
        // The guard stops the countdown once it reaches zero, so SetActive(true) runs once per
        // showing.
        if (closeDelayTime > 0)
        {
            closeDelayTime -= Time.deltaTime;

            if (closeDelayTime <= 0)
            {
                btnClose.SetActive(true);
            }
        }
    }

    //领取
    public void Receive()
    {
        // Uses the same drop-before-timed order as OnEnter, so the video shown matches the one
        // preloaded there. If both amounts are 0, the call does nothing.
        if (MonoSingleton<DataMgr>.Instance.dropRedPocketCoin != 0)
        {
            MonoSingleton<ADMgr>.Instance.Show(
                ADType.TT_VIDEO,
                () =>
                {
                    MonoSingleton<NetWorkMgr>.Instance.receiveRedPocket(
                        MonoSingleton<DataMgr>.Instance.dropRedPocketCoin,
                         3,
                        () =>
                            {
                                MonoSingleton<LTToastManager>.Instance.ShowToast("领取成功");
                                // Only the drop path marks DropRedPocket as received; the timed
                                // path skips this step.
                                MonoSingleton<DropRedPocket>.Instance.MarkHasReceive();
                                // Passing true makes ClosePanel play the coin animation when no
                                // callback was supplied.
                                ClosePanel(true);
                            }
                    );
                },
                 () =>
                {
                    // The second Show delegate only reloads the same slot's video ad.
                    MonoSingleton<ADMgr>.Instance.Load(MonoSingleton<DataMgr>.Instance.GetAdIdByAdIndex(Constants.AD_INDEX_DROP_RED_POCKET, ADType.TT_VIDEO));
                }
            );
        }
        else if (MonoSingleton<DataMgr>.Instance.timeRedPocketCoin != 0)
        {
            MonoSingleton<ADMgr>.Instance.Show(
                ADType.TT_VIDEO,
                () =>
                {
                    MonoSingleton<NetWorkMgr>.Instance.receiveRedPocket(MonoSingleton<DataMgr>.Instance.timeRedPocketCoin, 2,
                         () =>
                         {
                             MonoSingleton<LTToastManager>.Instance.ShowToast("领取成功");
                             ClosePanel(true);
                         }
                    );
                },
                 () =>
                {
                    MonoSingleton<ADMgr>.Instance.Load(MonoSingleton<DataMgr>.Instance.GetAdIdByAdIndex(Constants.AD_INDEX_TIME_RED_POCKET, ADType.TT_VIDEO));
                }
            );
        }
    }

    public void ClosePanel(bool isReceive = false)
    {
        // Preloads the AD_INDEX_LOSE banner whether or not anything was claimed.
        MonoSingleton<ADMgr>.Instance.Load(MonoSingleton<DataMgr>.Instance.GetAdIdByAdIndex(Constants.AD_INDEX_LOSE, ADType.TP_BANER));
        // Both amounts are cleared before the callback branch, so they reset on every close path.
        // A later Receive then finds nothing to claim.
        MonoSingleton<DataMgr>.Instance.timeRedPocketCoin = 0;
        MonoSingleton<DataMgr>.Instance.dropRedPocketCoin = 0;
        if (closeCallback != null)
        {
            closeCallback();
            return;
        }

        MonoSingleton<UIMgr>.Instance.PopPanel();
        // 音效
        SoundBase.Instance.GetComponent<AudioSource>().PlayOneShot(SoundBase.Instance.PanelHide);

        if (isReceive)
        {
            // The coin animation plays only after a successful claim, never from the plain close
            // button.
            MonoSingleton<UIMgr>.Instance.ShowCollectCoinAni();
        }
    }
}

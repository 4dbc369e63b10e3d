/*
 * A new-user red pocket panel. On entry it loads a feed ad. Opening the envelope asks the server
 * for the reward, then chains the congratulation panel and the coin animation.
 */
using UnityEngine;

public class NoviceRedpocket : BasePanel
{
    /// <summary>
    /// Loads the feed ad for AD_INDEX_WIN as the envelope opens.
    /// </summary>
    public override void OnEnter(System.Action f1 = null)
    {
        // The f1 callback is not passed on; the base always receives null.
        base.OnEnter(null);
        //显示新手红包广告
        MonoSingleton<ADMgr>.Instance.Load(MonoSingleton<DataMgr>.Instance.GetAdIdByAdIndex(Constants.AD_INDEX_WIN, ADType.TT_FEED));
    }

    public void OpenRedpocket()
    {
        MonoSingleton<NetWorkMgr>.Instance.newUserRedPocket(() => {
            MonoSingleton<UIMgr>.Instance.PopPanel();
            MonoSingleton<UIMgr>.Instance.PushPanel("Congratulation", () => {
                MonoSingleton<UIMgr>.Instance.PopPanel();
                SoundBase.Instance.GetComponent<AudioSource>().PlayOneShot(SoundBase.Instance.PanelHide);

                // Level 1 players get the guide panel only after the coin animation ends.
                MonoSingleton<UIMgr>.Instance.ShowCollectCoinAni(() => {
                    if (MonoSingleton<DataMgr>.Instance.userinfo.level == 1)
                    {
                        MonoSingleton<UIMgr>.Instance.PushPanel("GuidePanel2", null);
                    }
                });
            });
        });
    }
}

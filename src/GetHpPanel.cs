/*
 * Out-of-hp panel with a countdown until hp resets and a video-ad option to restore hp. While hp
 * is 0 or less, Update recomputes the remaining time every frame from userinfo.reset_hp_time. Once
 * the window has passed, the panel pops itself and requests fresh user details. RestoreHP follows
 * GetEnergyPanel but passes 2 to saveHp.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LTGUI;


public class GetHpPanel : BasePanel
{
    public Text time;

    private bool refreshUserDetail = false;

    void OnEnable()
    {
        GetComponent<Animation>().Play();
        // Reset on each showing so the expiry handling can run again.
        refreshUserDetail = false;
        MonoSingleton<ADMgr>.Instance.Load(MonoSingleton<DataMgr>.Instance.GetAdIdByAdIndex(Constants.AD_INDEX_HP, ADType.TT_VIDEO));
    }

    void Update()
    {
        if (MonoSingleton<DataMgr>.Instance.userinfo.hp <= 0)
        {
            // Elapsed time since reset_hp_time in the converter's units. The display treats it as
            // seconds, so 1200 gives a 20:00 window.
            int curTime = (int)(Utils.ConvertDateTimeToLong(System.DateTime.Now) - MonoSingleton<DataMgr>.Instance.userinfo.reset_hp_time);
            if (curTime < 1200)
            {
                int leftTime = 1200 - curTime;
                // Example: 75 elapsed leaves 1125, shown as 18:45. leftTime / 60 is already
                // integer division before Floor.
                time.text = "<b>" + Mathf.Floor(leftTime / 60).ToString("00") + ":" + (leftTime % 60).ToString("00") + "</b>";
            }
            else
            {
                // The flag keeps the pop and user refresh from repeating every frame once the
                // window has passed, until the panel is shown again.
                if (!refreshUserDetail)
                {
                    MonoSingleton<UIMgr>.Instance.PopPanel();
                    MonoSingleton<NetWorkMgr>.Instance.userDetail(null);

                    time.text = "<b>00:00</b>";
                    refreshUserDetail = true;
                }
            }
        }
    }

    public void RestoreHP()
    {
        MonoSingleton<ADMgr>.Instance.Show(ADType.TT_VIDEO,
            delegate ()
            {
                MonoSingleton<NetWorkMgr>.Instance.saveHp(delegate ()
                {
                    MonoSingleton<UIMgr>.Instance.PopPanel();
                }, 2);
            }, delegate () { MonoSingleton<ADMgr>.Instance.Load(MonoSingleton<DataMgr>.Instance.GetAdIdByAdIndex(Constants.AD_INDEX_HP, ADType.TT_VIDEO)); });
    }

    public void ClosePanel()
    {
        MonoSingleton<UIMgr>.Instance.PopPanel();
        // 音效
        SoundBase.Instance.GetComponent<AudioSource>().PlayOneShot(SoundBase.Instance.PanelHide);
    }
}

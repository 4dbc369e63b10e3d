using System;
using UnityEngine;

public class QKADMgr : MonoSingleton<QKADMgr>
{

    /// <summary>
    /// The completion callback is empty, so nothing here shows whether the load worked.
    /// </summary>
    public void LoadRewardVideoAD(string adId)
    {
        NetWorkMgr.Instance.GetCymelinAd(adId, () =>
        {

        });
    }

    /// <summary>
    /// Opens the CymelinAd panel only when ad info exists and both the click count and the expose
    /// count are still under their limits. Otherwise it calls the fail callback, which moves ADMgr
    /// on to the next channel.
    /// </summary>
    public void ShowRewardVideoAD(Action sb = null, Action fb = null)
    {
        Debug.Log("click_count:" + DataMgr.Instance.GetQkAdClickCount() + ",click_limit:" + DataMgr.Instance.cymelinLimitInfo.click_limit);
        Debug.Log("expose_count:" + DataMgr.Instance.GetQkAdExposeCount() + ",expose_limit:" + DataMgr.Instance.cymelinLimitInfo.expo_limit);


        // cymelinLimitInfo is read both in the logs above and in this test without a null check,
        // unlike cymelinAdInfo.
        if (DataMgr.Instance.cymelinAdInfo != null &&
            DataMgr.Instance.GetQkAdClickCount() < DataMgr.Instance.cymelinLimitInfo.click_limit &&
            DataMgr.Instance.GetQkAdExposeCount() < DataMgr.Instance.cymelinLimitInfo.expo_limit)
        {
            UIMgr.Instance.PushPanel("CymelinAd", sb);
        }
        else
        {
            if (fb != null)
            {
                fb();
            }
        }
    }
}

/*
 * Controls a singleton red-pocket popup that starts hidden and reappears only while every gate in
 * Show passes. Opening it requests the awards, then shows a congratulation panel and hides itself.
 */
using DG.Tweening;
using Quavivo;
using UnityEngine;

// 获取dou红包
public class DropRedPocket : MonoSingleton<DropRedPocket>
{
    private bool isReceive;
    private RectTransform rt;

    private void Start()
    {
        isReceive = false;
        rt = transform.GetComponent<RectTransform>();
        Hide();
    }

    public void Show()
    {
        // Any failed gate hides the popup instead: already received, a win in progress, the limit
        // counter at 30 or more, or TxSign equal to "1".
        if (!isReceive && !GameEvent.Instance.winStarted && MonoSingleton<DataMgr>.Instance.userinfo.achievement_red_pocket_limit < 30 && MonoSingleton<DataMgr>.Instance.TxSign != "1")
        {
            // The wobble plays only when the popup turns visible, so repeated calls don't restart
            // it.
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
                DOTween.Sequence()
                .Append(rt.DOScale(new Vector3(1.2f, 1.4f, 1.2f), 0.2f))
                .Append(rt.DOScale(new Vector3(1.4f, 1.2f, 1.2f), 0.2f))
                .Append(rt.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.2f));
            }
        }
        else
        {
            Hide();
        }
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void MarkHasReceive()
    {
        // Once set, every later Show call hides the popup.
        isReceive = true;
    }

    public void OpenRedPocket()
    {
        // The panel and Hide run only inside the award request's callback.
        MonoSingleton<NetWorkMgr>.Instance.getAchievementRedPocketAwards(() =>
        {
            MonoSingleton<UIMgr>.Instance.PushPanel("CongratulationDrop", null);
            Hide();
        });
    }
}

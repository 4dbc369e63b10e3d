/*
 * Confirms a purchased boost. Each time it is enabled it plays its animation and hides all six
 * tool icons. It then shows the description and icon that match DataMgr's boostType.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchasedPanel : BasePanel
{
    public Text txtDescribe;
    public Image imgtool1;
    public Image imgtool2;
    public Image imgtool3;
    public Image imgtool4;
    public Image imgtool5;
    public Image imgtool6;

    private void OnEnable()
    {
        GetComponent<Animation>().Play();
        HideAllTool();

		// Each boost type maps to one icon. No branch uses imgtool3, and an unlisted type leaves
		// every icon hidden and the text unchanged.
		if (MonoSingleton<DataMgr>.Instance.boostType == BoostType.ColorBallBoost)
		{

			txtDescribe.text = "获得两个万能的泡泡球";
            imgtool1.gameObject.SetActive(true);
        }
		else if (MonoSingleton<DataMgr>.Instance.boostType == BoostType.AimBoost)
		{
            txtDescribe.text = "可以精准打击泡泡球";
            imgtool2.gameObject.SetActive(true);
        }
		else if (MonoSingleton<DataMgr>.Instance.boostType == BoostType.Bomb)
		{

            txtDescribe.text = "获得两个超级炸弹";
            imgtool4.gameObject.SetActive(true);
        }
		else if (MonoSingleton<DataMgr>.Instance.boostType == BoostType.Split)
		{
            txtDescribe.text = "获得两个三连弹";
            imgtool5.gameObject.SetActive(true);
        }
		else if (MonoSingleton<DataMgr>.Instance.boostType == BoostType.Leaf)
		{
			
            txtDescribe.text = "获得两个树藤";
            imgtool6.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Called both on enable and on close, so no icon from an earlier boost stays visible.
    /// </summary>
    private void HideAllTool()
    {
        imgtool1.gameObject.SetActive(false);
        imgtool2.gameObject.SetActive(false);
        imgtool3.gameObject.SetActive(false);
        imgtool4.gameObject.SetActive(false);
        imgtool5.gameObject.SetActive(false);
        imgtool6.gameObject.SetActive(false);
    }
    public void OnClose()
    {
        HideAllTool();
        MonoSingleton<UIMgr>.Instance.PopPanel();
        SoundBase.Instance.GetComponent<AudioSource>().PlayOneShot(SoundBase.Instance.PanelHide);
    }

}

/*
 * Lists the user's withdrawal orders from DataMgr in pre-placed item objects and sizes the scroll
 * content to fit them. It refreshes and replays the panel animation each time it is enabled.
 */
using System.Collections.Generic;
using UnityEngine;



public class OrderDetail : BasePanel
{
    public RectTransform contentTransform;
    public GameObject[] orderDetailItems;  //单条订单

    void OnEnable()
    {
        RefreshUI();
        GetComponent<Animation>().Play();
    }

    void RefreshUI()
    {
        int minHeight = 1850;
        int concentHeight = 0;
        List<OrderDetailConfig> detailConfigs = MonoSingleton<DataMgr>.Instance.orderDetails;
        if (detailConfigs != null && detailConfigs.Count > 0)
        {
			// At most 30 orders are shown, and each one adds 250 to the content height.
			for (int i = 0; i < 30; i++) {
				if (i < detailConfigs.Count)
                {
					orderDetailItems [i].SetActive (true);
					orderDetailItems [i].GetComponent<OrderDetailItem> ().RefreshUI (detailConfigs [i]);
					concentHeight += 250;
				}
			}
			
        }
        else
        {
            concentHeight = 0;
        }
        // The height never drops below 1850: five orders give 1250, which is raised to 1850, while
        // ten orders give 2500.
        if(concentHeight < minHeight)
        {
            concentHeight = minHeight;
        }
        contentTransform.sizeDelta = new Vector2(1300, concentHeight);
    }

    public void OnClose() {
        MonoSingleton<UIMgr>.Instance.PopPanel();
        SoundBase.Instance.GetComponent<AudioSource>().PlayOneShot(SoundBase.Instance.PanelHide);
    }
}

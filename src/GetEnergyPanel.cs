/*
 * Shows the player's hp and lets them refill it by watching a video ad. Opening plays the panel
 * animation and preloads the AD_INDEX_HP video. After the ad, saveHp is sent, and the panel pops
 * when saveHp calls back.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LTGUI;

public class GetEnergyPanel : BasePanel
{
	public Text txtEnergy;

	void OnEnable()
	{
		GetComponent<Animation>().Play();
		MonoSingleton<ADMgr>.Instance.Load(MonoSingleton<DataMgr>.Instance.GetAdIdByAdIndex(Constants.AD_INDEX_HP, ADType.TT_VIDEO));

		txtEnergy.text = MonoSingleton<DataMgr>.Instance.userinfo.hp.ToString();
	}

	void Update()
	{
	}

	public void RestoreHP()
	{
        // The second Show delegate only reloads the AD_INDEX_HP video.
        MonoSingleton<ADMgr>.Instance.Show(ADType.TT_VIDEO,
           delegate ()
           {
               MonoSingleton<NetWorkMgr>.Instance.saveHp(delegate ()
               {
                   MonoSingleton<UIMgr>.Instance.PopPanel();
               }, 3);
           }, delegate () { MonoSingleton<ADMgr>.Instance.Load(MonoSingleton<DataMgr>.Instance.GetAdIdByAdIndex(Constants.AD_INDEX_HP, ADType.TT_VIDEO)); });
	}

	public void ClosePanel()
	{
		MonoSingleton<UIMgr>.Instance.PopPanel();
		// 音效
		SoundBase.Instance.GetComponent<AudioSource>().PlayOneShot(SoundBase.Instance.PanelHide);
	}
}

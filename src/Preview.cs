/*
 * A preview panel whose close button plays the hide sound and pops the panel.
 */
using UnityEngine;

public class Preview : BasePanel {
	void Start () {
	}

    public void OnClickClose() {
		SoundBase.Instance.GetComponent<AudioSource> ().PlayOneShot (SoundBase.Instance.PanelHide);
        MonoSingleton<UIMgr>.Instance.PopPanel();
	}
}

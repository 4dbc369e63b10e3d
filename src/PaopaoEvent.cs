/*
 * Animation event targets that play the bubble start and end sounds through the shared SoundBase
 * audio source.
 */
using UnityEngine;

public class PaopaoEvent : MonoBehaviour {
    public void PaopaoStartAnimatorEvent()
    {
        SoundBase.Instance.GetComponent<AudioSource>().PlayOneShot(SoundBase.Instance.paopaoStart);
    }

    public void PaopaoEndAnimatorEvent()
    {
        SoundBase.Instance.GetComponent<AudioSource>().PlayOneShot(SoundBase.Instance.paopaoEnd);
    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short message; once shown it hides itself after a while and goes back to LTToastManager's pool.
/// </summary>
public class LTToast : MonoBehaviour
{
    public Text txt;

    private float showTime = 2.0f;

    public void SetText(string str)
    {
        txt.text = str;
    }

    public void Show()
    {
        Invoke("Hide", showTime);
    }

    void Hide()
    {
        MonoSingleton<LTToastManager>.Instance.ReturnToast(this);
    }
}

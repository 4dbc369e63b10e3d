/*
 * Base class for UI panels that also act as event observers. The lifecycle hooks show or hide the
 * panel's GameObject, and subclasses override them to add behavior.
 */
using System.Collections.Generic;
using UnityEngine;

public class BasePanel : MonoBehaviour, EventObserver
{     
    public virtual void HandleEvent(EventData resp)
    {

    }

    public virtual void OnEnter(System.Action f1 = null)
    {
        this.gameObject.SetActive(true);
    }
    public virtual void OnPause()
    {
        // A panel whose name contains CymelinAd stays active when another panel covers it.
        if (this.gameObject.name.Contains("CymelinAd"))
        {
            return;
        }
        this.gameObject.SetActive(false);  
    }
    public virtual void OnResume()
    {
        // A RedPocketPanel becomes hidden on resume instead of shown again.
        if (this.gameObject.name.Contains("RedPocketPanel"))
        {
            this.gameObject.SetActive(false);
            return;
        }
        this.gameObject.SetActive(true);
    }    
    public virtual void OnExit()
    {
        this.gameObject.SetActive(false);
        // The panel is also removed from EventManager, so it stops receiving HandleEvent.
        EventManager.Remove(this);
    }

}

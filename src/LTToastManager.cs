/*
 * Keeps a queue of up to five inactive toasts so they can be reused. GetToast takes one from the
 * queue or instantiates the prefab under the canvas. ReturnToast hides a toast and queues it, or
 * destroys it when the queue is full. Start must run before any call, because it creates the
 * queue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LTToastManager : MonoSingleton<LTToastManager>
{
    private int _ToastPoolSize = 5;
    public Canvas _ShowCanvas;

    public GameObject _PreToast;
    Queue<LTToast> toastPool;

    void Start()
    {
        toastPool = new Queue<LTToast>();
    }

    public void ReturnToast(LTToast tempToast)
    {
        // Example: with five toasts already queued, a sixth returned toast is destroyed instead of
        // kept.
        if (toastPool.Count < _ToastPoolSize)
        {
            tempToast.gameObject.SetActive(false);
            toastPool.Enqueue(tempToast);
        }
        else
        {
            Destroy(tempToast.gameObject);
        }
    }


    public LTToast GetToast()
    {
        if (toastPool.Count > 0)
        {
            LTToast tempToast = toastPool.Dequeue();
            tempToast.gameObject.SetActive(true);
            return tempToast;
        }
        else
        {
            // A new toast is parented to the canvas, and the prefab must carry an LTToast
            // component.
            GameObject temObj = GameObject.Instantiate(_PreToast, _ShowCanvas.transform);
            return temObj.GetComponent<LTToast>();
        }
    }

    public LTToast ShowToast(string str)
    {
        LTToast temToast = GetToast();
        temToast.SetText(str);
        temToast.Show();
        return temToast;
    }
}

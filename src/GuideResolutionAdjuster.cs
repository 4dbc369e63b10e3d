/*
 * On level 1 only, moves this object to the position of the first entry whose cameraSize equals
 * the main camera's orthographic size. Without an exact match, or on other levels, the object
 * stays where it was placed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class GuideResolutionAdjuster : MonoBehaviour
{
    [SerializeField]
    public List<RatioPosElement> ratioList = new List<RatioPosElement>();

    private void Start()
    {
        //只有第一关时更改位置，其他关卡恢复原位置

        if (MonoSingleton<DataMgr>.Instance.userinfo.level == 1)
        {
            if (ratioList.Any(i => i.cameraSize == Camera.main.orthographicSize))
            {
                transform.position = ratioList.Where(i => i.cameraSize == Camera.main.orthographicSize).First().pos;
            }
        }
    }
}

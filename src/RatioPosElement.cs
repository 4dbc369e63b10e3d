using System;
using UnityEngine;

/// <summary>
/// Where an object stands for a camera size.
/// </summary>
[Serializable]
public class RatioPosElement
{
    public float cameraSize;
    public Vector3 pos;
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The dim layer's holes, circles in 0–1 fractions of the screen, kept for the renderer.
/// </summary>
public class MutiRect : MonoBehaviour
{
    public List<Vector2> centers = new List<Vector2>();
    public List<float> radii = new List<float>();

    public void Clear()
    {
        centers.Clear();
        radii.Clear();
    }

    public void AddCircle(Vector2 center, float radius)
    {
        centers.Add(center);
        radii.Add(radius);
    }
}

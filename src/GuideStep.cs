using UnityEngine;

/// <summary>
/// One step's explanation; nextStep tells whether a tap in the hole moves on to the next step.
/// </summary>
public class GuideStep : MonoBehaviour
{
    public bool nextStep;
}

// Stand-in for the bubble-shooter kit's classes that the game's scripts call: only those members.
// The kit's game play (shooting, the aiming line, levels) is not part of this code.
using UnityEngine;

public enum BoostType
{
    ColorBallBoost,
    AimBoost,
    Bomb,
    Split,
    Leaf
}

public enum GameState
{
    Tutorial = 1
}

public class SoundBase : MonoBehaviour
{
    public static SoundBase Instance;

    public AudioClip paopaoStart;
    public AudioClip paopaoEnd;
    public AudioClip PanelHide;
    public AudioClip PanelOpen;
    public AudioClip congratulation;
    public AudioClip collectCoin;

    void Awake()
    {
        Instance = this;
    }
}

public class GameEvent : MonoBehaviour
{
    public static GameEvent Instance;

    public GameState GameStatus;
    public bool winStarted;

    void Awake()
    {
        Instance = this;
    }
}

public class DrawLine : MonoBehaviour
{
    public static DrawLine Instance;

    void Awake()
    {
        Instance = this;
    }

    public void GuideDraw()
    {
        Debug.Log("DrawLine GuideDraw");
    }
}

/*
 * Lose panel whose only action restarts the game through UIMgr.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LTGUI;

public class GameLosePanel : BasePanel
{
    void OnEnable()
    {
    }

    public void RestartGame()
    {
        MonoSingleton<UIMgr>.Instance.RestartGame();
    }
}

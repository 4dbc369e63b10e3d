/*
 * Closes itself two seconds after being enabled, and switches level 1 players to the tutorial game
 * state.
 */
using UnityEngine;

public class PaopaoAnimator : BasePanel
{
    private void OnEnable()
    {
        Invoke("Hide", 2f);
    }

    void Hide(){
        MonoSingleton<UIMgr>.Instance.PopPanel();

        if(MonoSingleton<DataMgr>.Instance.userinfo.level == 1) {
            GameEvent.Instance.GameStatus = GameState.Tutorial;
        }
    }
}

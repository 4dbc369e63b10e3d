using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The loading scene's start: logs in with the identity the platform hands over (in the game the
/// WeChat login), loads the ad config and the qkad_limit config, then the game scene, whose UIMgr
/// needs the ad config.
/// </summary>
public class GameStart : MonoBehaviour
{
    public string openid;
    public string nickname;
    public string headimgurl;

    void Start()
    {
        MonoSingleton<DataMgr>.Instance.deviceId = SystemInfo.deviceUniqueIdentifier;
        MonoSingleton<DataMgr>.Instance.deviceMode = SystemInfo.deviceModel;
        MonoSingleton<NetWorkMgr>.Instance.ServerLogin(openid, nickname, headimgurl, "", MonoSingleton<DataMgr>.Instance.deviceId, MonoSingleton<DataMgr>.Instance.deviceMode, "", delegate ()
        {
            MonoSingleton<NetWorkMgr>.Instance.getAdConfig(delegate ()
            {
                MonoSingleton<NetWorkMgr>.Instance.getConfigData(delegate ()
                {
                    SceneManager.LoadScene("RaccoonRescue/Scenes/game");
                }, -1, "qkad_limit");
            });
        });
    }
}

/*
 * Builds the objects that the scenes and panel prefabs would hold, for the console host. Start
 * resets the engine and registers a builder that runs Game when GameScene loads. It then creates
 * the loading scene's managers and a GameStart holding the player's identity, and steps a frame
 * and settles. Game assembles the canvases with UIMgr and the panel prefabs from Panels, the ad,
 * sound and toast managers, the top bar and the objects the tutorial points at. Most objects come
 * from Obj, which hands each added script to Wire; Wire fills that script's null public object,
 * transform, component and clip fields with new children, and recurses into any game script it
 * adds.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part: builds the two scenes and the panel prefabs as the engine would load them.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// GameStart loads this same path as a literal; if the two differ, the builder never matches
    /// and Game never runs.
    /// </summary>
    public const string GameScene = "RaccoonRescue/Scenes/game";

    /// <summary>Starts the game afresh from the loading scene, logged in as the given player.</summary>
    public static void Start(string openid, string nickname, string headimgurl = "")
    {
        Engine.Reset();
        // The builder gets the loaded scene's name, and only GameScene builds anything here, so
        // the loading scene's objects come from the Build call below.
        SceneManager.builder = name =>
        {
            if (name == GameScene) Game();
        };
        Engine.Build(() =>
        {
            // DataMgr and NetWorkMgr are created before GameStart, whose Start reads both through
            // MonoSingleton Instance.
            Obj("DataMgr", null, typeof(DataMgr));
            Obj("NetWorkMgr", null, typeof(NetWorkMgr));
            GameStart start = Obj("GameStart", null, typeof(GameStart)).GetComponent<GameStart>();
            // Setting these after AddComponent is enough because GameStart reads them only in
            // Start.
            start.openid = openid;
            start.nickname = nickname;
            start.headimgurl = headimgurl;
        });
        // The frame lets GameStart's Start begin the login; its callbacks go on to the ad config,
        // the qkad_limit config and then loading GameScene.
        Engine.Frame();
        Engine.Settle();
    }

    static void Game()
    {
        GameObject canvas = Obj("UIMgr", null, typeof(Canvas));
        GameObject top = Obj("TopCanvas", null, typeof(Canvas));
        var ui = (UIMgr)canvas.AddComponent(typeof(UIMgr));
        // These are set before Wire(ui) because Wire keeps non-null fields, so canvasTransformTop
        // and panelPrefebs stay as given while UIMgr's other null object fields get new children.
        ui.canvasTransformTop = top.transform;
        ui.panelPrefebs = Panels();
        Wire(ui);
        // Wire just made both of these as children of the UIMgr object, and they start hidden.
        ui.netloadingPanel.SetActive(false);
        ui.collectCoin.SetActive(false);

        Obj("NetWorkMgr", null, typeof(NetWorkMgr));
        Obj("ADMgr", null, typeof(ADMgr));
        Obj("TTADMgr", null, typeof(TTADMgr));
        Obj("GDTAdMgr", null, typeof(GDTAdMgr));
        Obj("QKADMgr", null, typeof(QKADMgr));
        var toasts = (LTToastManager)new GameObject("LTToastManager").AddComponent(typeof(LTToastManager));
        toasts._ShowCanvas = top.GetComponent<Canvas>();
        toasts._PreToast = Engine.Prefab(Obj("Toast", null, typeof(LTToast)));
        Obj("SoundBase", null, typeof(SoundBase), typeof(AudioSource));
        Obj("GameEvent", null, typeof(GameEvent));
        Obj("DrawLine", null, typeof(DrawLine));
        MyTopPanel bar = Obj("MyTopPanel", canvas.transform, typeof(MyTopPanel)).GetComponent<MyTopPanel>();
        // Wire makes every field a direct child of its script's object, so box_TimeVal has to be
        // moved under box_BgTimeVal by hand.
        bar.box_TimeVal.transform.SetParent(bar.box_BgTimeVal.transform);
        Obj("label", bar.box_BtnGet.transform, typeof(Text)).GetComponent<Text>().text = "领取";
        Obj("label", bar.box_TimesOut.transform, typeof(Text)).GetComponent<Text>().text = "已领完";
        Obj("DropRedPocket", canvas.transform, typeof(DropRedPocket));
        Obj("Main Camera", null, typeof(Camera));

        // What the tutorial's holes follow.
        Obj("CubPrefab", null).transform.position = new Vector3(540, 700);
        Obj("RescuePocket", null).transform.position = new Vector3(540, 1500);
        GameObject arrows = Obj("Arrows", null, typeof(GuideResolutionAdjuster));
        arrows.transform.position = new Vector3(540, 300);
        arrows.GetComponent<GuideResolutionAdjuster>().ratioList.Add(new RatioPosElement { cameraSize = 5, pos = new Vector3(540, 360) });
        arrows.GetComponent<GuideResolutionAdjuster>().ratioList.Add(new RatioPosElement { cameraSize = 6, pos = new Vector3(540, 420) });
    }

    static GameObject[] Panels()
    {
        GameObject order = Obj("OrderDetail", null, typeof(OrderDetail));
        var rows = new GameObject[30];
        for (int i = 0; i < rows.Length; i++)
        {
            // Wire filled contentTransform when OrderDetail was added, so all 30 rows hang under
            // it, and each starts hidden.
            rows[i] = Obj("OrderDetailItem" + i, order.GetComponent<OrderDetail>().contentTransform, typeof(OrderDetailItem));
            rows[i].SetActive(false);
        }
        Set(order.GetComponent<OrderDetail>(), "orderDetailItems", rows);

        GameObject guide = Obj("GuidePanel2", null, typeof(BasePanel), typeof(GuideMask));
        for (int level = 1; level <= 5; level++)
        {
            // Level 1 has three steps and levels 2 to 5 have one each; step i pairs with rect i.
            var steps = new GameObject[level == 1 ? 3 : 1];
            var rects = new GuideConfig[steps.Length];
            for (int i = 0; i < steps.Length; i++)
            {
                steps[i] = Obj("Lv" + level + "Step" + i, guide.transform, typeof(GuideStep));
                steps[i].GetComponent<GuideStep>().nextStep = true;
                steps[i].SetActive(false);
                Obj("tip", steps[i].transform, typeof(Text)).GetComponent<Text>().text = "Lv" + level + " 第" + (i + 1) + "步";
                rects[i] = Obj("Lv" + level + "Rect" + i, guide.transform, typeof(GuideConfig)).GetComponent<GuideConfig>();
                rects[i].MaskRect.sizeDelta = new Vector2(200, 200);
                rects[i].transform.position = new Vector3(540, 960);
            }
            // Field names are built per level, so level 3 sets Lv_3_StepPanels and Lv_3_StepRects;
            // GuideMask needs ten such public fields.
            Set(guide.GetComponent<GuideMask>(), "Lv_" + level + "_StepPanels", steps);
            Set(guide.GetComponent<GuideMask>(), "Lv_" + level + "_StepRects", rects);
        }

        return new[]
        {
            Prefab(Obj("BubbleEndExplosion", null, typeof(PaopaoAnimator), typeof(PaopaoEvent))),
            Prefab(Obj("BubbleStratExplosion", null, typeof(bubbleStartExplosion))),
            Prefab(Obj("NoviceRedpocket", null, typeof(NoviceRedpocket))),
            Prefab(Obj("Congratulation", null, typeof(Congratulation))),
            Prefab(Obj("CongratulationDrop", null, typeof(CongratulationDrop))),
            Prefab(Obj("GetHpPanel", null, typeof(GetHpPanel))),
            Prefab(Obj("GetEnergyPanel", null, typeof(GetEnergyPanel))),
            Prefab(Obj("PurchasedPanel", null, typeof(PurchasedPanel))),
            Prefab(order),
            Prefab(Obj("Preview", null, typeof(Preview))),
            Prefab(Obj("GameLosePanel", null, typeof(GameLosePanel))),
            Prefab(guide),
            Prefab(Obj("CymelinAd", null, typeof(CymelinAd))),
            Prefab(Obj("MoneyShop", null, typeof(BasePanel))),
            Prefab(Obj("Homepage", null, typeof(BasePanel))),
        };
    }

    /// <summary>A full-screen panel prefab with its opening animation.</summary>
    static GameObject Prefab(GameObject g)
    {
        g.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
        g.AddComponent<Animation>();
        return Engine.Prefab(g);
    }

    static GameObject Obj(string name, Transform parent, params Type[] scripts)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent);
        // Wire runs on each script as soon as it is added; a component that Wire creates for a
        // field is itself added through Obj, so its own fields are filled in turn.
        foreach (Type t in scripts) Wire(g.AddComponent(t));
        return g;
    }

    /// <summary>
    /// Type.GetField with only a name finds public fields only; an unknown name gives null, and
    /// SetValue then throws NullReferenceException.
    /// </summary>
    static void Set(object target, string field, object value) => target.GetType().GetField(field).SetValue(target, value);

    /// <summary>
    /// Gives each unset public field of a game script what its prefab holds: a child object with
    /// the component the field names, a child object, or a sound clip.
    /// </summary>
    static void Wire(Component c)
    {
        // Components from the engine's own assembly are skipped, so only game scripts get their
        // fields filled; this also stops the recursion at engine types.
        if (c.GetType().Assembly == typeof(GameObject).Assembly) return;
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type t = f.FieldType;
            // A field that is already set, by an initializer or by hand as in Game, is kept.
            if (f.GetValue(c) != null) continue;
            if (t == typeof(AudioClip)) f.SetValue(c, new AudioClip { name = f.Name });
            else if (t == typeof(GameObject)) f.SetValue(c, Obj(f.Name, c.transform));
            else if (typeof(Transform).IsAssignableFrom(t)) f.SetValue(c, Obj(f.Name, c.transform).transform);
            else if (typeof(Component).IsAssignableFrom(t)) f.SetValue(c, Array.Find(Obj(f.Name, c.transform, t).GetComponents<Component>(), t.IsInstanceOfType));
        }
    }
}

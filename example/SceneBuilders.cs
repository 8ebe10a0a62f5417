// The scenes, built in code as the host's part: each builder creates the GameObjects the scene file would hold.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Registers one builder per scene name with SceneManager, so that loading a scene runs code that
/// makes its GameObjects. Every builder draws on the same helpers: Make creates a named object,
/// optionally parents it, and adds one component; Set writes a field by reflection, public or not;
/// MakeCanvas places a canvas at the middle of the screen. RegisterAll has to run before any scene
/// loads, which is why Program.Main calls it before loading "Boot".
/// </summary>
public static class SceneBuilders
{
    public static void RegisterAll()
    {
        SceneManager.RegisterSceneBuilder("Boot", Boot);
        SceneManager.RegisterSceneBuilder("DownloadScene", Download);
        SceneManager.RegisterSceneBuilder("Assets/Scenes/LoginScene.unity", Login);
        SceneManager.RegisterSceneBuilder("Assets/Scenes/Main.unity", MainScene);
        // Both paths lead to MainScene, so a load by either name builds the same objects.
        SceneManager.RegisterSceneBuilder("Scenes/Main", MainScene);
    }

    static T Make<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        // Passing false keeps the local values, so a new child sits at local zero under its parent
        // instead of keeping its world spot.
        if (parent != null) go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    // A serialized private field, as the scene file would set it.
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);

    static Canvas MakeCanvas(string name)
    {
        var canvas = Make<Canvas>(name);
        // On a 1920×1080 screen the canvas stands at (960, 540, 0). Pointer.ScreenPos reads UI
        // positions as screen points, so a child at local zero lands at the middle of the screen.
        canvas.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        return canvas;
    }

    static void Boot()
    {
        Make<EventSystem>("EventSystem");
        Make<LoadSceneTest>("LoadSceneTest");
        Make<UmengAndroidLifeCycleCallBack>("UmengAndroidLifeCycleCallBack");
    }

    static void Download()
    {
        Make<EventSystem>("EventSystem");
        var canvas = MakeCanvas("Canvas");
        var view = Make<DownloadScene>("DownloadScene", canvas.transform);
        ViewLoader.FillPlaceholders(view.gameObject);
    }

    // The persistent managers: GameManager, AudioManager with its two sources, and the UIMgr canvas.
    static void Login()
    {
        Make<EventSystem>("EventSystem");
        Make<GameManager>("GameManager");
        var audio = Make<AudioManager>("AudioManager");
        // The order of the Adds sets the indices: 0 is the looping BGAudio and 1 is EffectAudio.
        audio.AudioSources.Add(Make<AudioSource>("BGAudio", audio.transform));
        audio.AudioSources[0].loop = true;
        audio.AudioSources.Add(Make<AudioSource>("EffectAudio", audio.transform));

        var canvas = MakeCanvas("UIMgr");
        canvas.gameObject.AddComponent<DontDestory>();
        var ui = canvas.gameObject.AddComponent<UIMgr>();
        var uiCamera = Make<Camera>("UICamera", canvas.transform);
        uiCamera.orthographic = true;
        // It views the canvas, whose units are the screen's pixels.
        uiCamera.orthographicSize = Screen.height / 2f;
        // The camera is centred on the screen's middle, like the canvas, and stands 100 units in
        // front of its plane at z 0.
        uiCamera.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, -100);
        ui.UICamera = uiCamera;
        // Level1 to Level3 are added in that order, so index 0 holds Level1.
        for (int i = 1; i <= 3; i++) ui.UiLevelTransforms.Add(Make<RectTransform>("Level" + i, canvas.transform));
        ui.TextContent = Make<Text>("TextContent", canvas.transform);
        ui.LoadingGO = new GameObject("Loading");
        ui.LoadingGO.transform.SetParent(canvas.transform, false);
        ui.TextLoading = Make<Text>("TextLoading", ui.LoadingGO.transform);
        ui.MaskGO = new GameObject("Mask");
        ui.MaskGO.transform.SetParent(canvas.transform, false);
        ui.MaskGO.AddComponent<Image>();
        var notice = Make<NoticePanel>("NoticePanel", canvas.transform);
        ViewLoader.FillPlaceholders(notice.gameObject);
        // The private mNoticePanel field is set only after the notice panel's placeholders are
        // filled.
        Set(ui, "mNoticePanel", notice);
        // The whole canvas is filled once all of its children exist, and TextContent is hidden
        // only after that.
        ViewLoader.FillPlaceholders(canvas.gameObject);
        ui.TextContent.gameObject.SetActive(false);
    }

    // The town: camera rig, ground, scene manager, garbage mountain and the panels reached through their instance fields.
    static void MainScene()
    {
        Make<EventSystem>("EventSystem");
        var camera = Make<Camera>("Main Camera");
        camera.tag = "MainCamera";
        camera.gameObject.AddComponent<Cinemachine.CinemachineBrain>();
        var controller = Make<CameraController>("CameraController");
        controller.Target = new GameObject("Target").transform;
        controller.Target.SetParent(controller.transform, false);
        // The target (34, 0, -17) sits between the mountain at (34, 0, -22) and the building area
        // at (31, 0, -14).
        controller.Target.position = new Vector3(34, 0, -17);
        controller.Min = -100;
        controller.CinemachineFreeLook = Make<Cinemachine.CinemachineFreeLook>("FreeLook", controller.transform);
        controller.CinemachineFreeLook.Follow = controller.Target;
        controller.CinemachineFreeLook.LookAt = controller.Target;

        var ground = Make<BoxCollider>("Ground");
        // BoxTrigger ignores colliders on this layer, so the ground never marks a building cell as
        // taken.
        ground.gameObject.layer = LayerMask.NameToLayer("Ground");
        ground.size = new Vector3(200, 0.1f, 200);
        // A half-height of 0.05 under a centre at -0.05 puts the top face at y 0, and x and z span
        // -50 to 150. Rays cast at world "x,z" points on y 0 by Pointer.DragFrom and Drag
        // therefore land on it.
        ground.center = new Vector3(50, -0.05f, 50);

        var scene = Make<SceneMgr>("SceneMgr");
        scene.DumpPrefabList.Add(Resources.Load<GameObject>("Prefabs/Dump/GarbageDump"));
        ViewLoader.FillPlaceholders(scene.gameObject);
        scene.BuildingArea.transform.position = new Vector3(31, 0, -14);

        var mountain = Make<GarbageMountain>("GarbageMountain");
        mountain.transform.position = new Vector3(34, 0, -22);
        var box = mountain.gameObject.AddComponent<BoxCollider>();
        // The box is centred on the object's origin, so it spans x 32 to 36, y -2 to 2 and z -24
        // to -20, and a ray at world (34, -22) hits it.
        box.size = new Vector3(4, 4, 4);

        var canvas = MakeCanvas("Canvas");
        // The shortage popups, hidden until the game shows them.
        foreach (var popup in new[] { "LackGold", "LackingGoldPanel", "LackingGarbage" })
            Object.Instantiate(Resources.Load<GameObject>("Prefabs/Popups/" + popup), canvas.transform).name = popup;
    }
}

// The scenes, built in code as the host's part: each builder creates the GameObjects the scene file would hold.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class SceneBuilders
{
    public static void RegisterAll()
    {
        SceneManager.RegisterSceneBuilder("Boot", Boot);
        SceneManager.RegisterSceneBuilder("DownloadScene", Download);
    }

    static T Make<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    static Canvas MakeCanvas(string name)
    {
        var canvas = Make<Canvas>(name);
        canvas.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        return canvas;
    }

    static void Boot()
    {
        Make<EventSystem>("EventSystem");
        Make<LoadSceneTest>("LoadSceneTest");
    }

    static void Download()
    {
        Make<EventSystem>("EventSystem");
        var canvas = MakeCanvas("Canvas");
        var view = Make<DownloadScene>("DownloadScene", canvas.transform);
        ViewLoader.FillPlaceholders(view.gameObject);
    }
}

// The screen as text: active objects with their texts, sprites, control states and what their audio sources play;
// and where one object stands.
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Writes the active hierarchy as indented text, one line per object with the state of its
/// components appended, and reports where a single object stands. Tree walks either the subtree of
/// the object it is given or, for null, the active scene's roots followed by the DontDestroyOnLoad
/// roots. Node stops at an inactive object, which also skips everything beneath it.
/// </summary>
static class Screen2Text
{
    public static string Tree(GameObject from)
    {
        var sb = new StringBuilder();
        if (from != null) Node(from.transform, 0, sb);
        else
        {
            foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects()) Node(root.transform, 0, sb);
            // Objects kept with DontDestroyOnLoad belong to a scene of that name rather than the
            // active one, so their roots are picked out from all transforms by their scene name.
            foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null && t.gameObject.scene.name == "DontDestroyOnLoad"))
                Node(root, 0, sb);
        }
        return sb.ToString();
    }

    static void Node(Transform t, int depth, StringBuilder sb)
    {
        if (!t.gameObject.activeInHierarchy) return;
        // Each level of depth adds two spaces of indent: a grandchild starts four spaces in.
        sb.Append(' ', depth * 2).Append(t.name);
        foreach (var c in t.GetComponents<Component>())
        {
            switch (c)
            {
                // Escaping newlines keeps each object on one line: a text of A, newline, B prints
                // as "A\nB".
                case Text x when x.enabled: sb.Append(" \"").Append(x.text?.Replace("\n", "\\n")).Append('"'); break;
                case Toggle x: sb.Append(x.isOn ? " [on]" : " [off]"); break;
                case Button x: sb.Append(x.interactable ? " [button]" : " [button disabled]"); break;
                // "0.##" prints 0.5 as 0.5, 1 as 1 and 0.333 as 0.33.
                case Slider x: sb.Append(" [slider ").Append(x.value.ToString("0.##")).Append(']'); break;
                case InputField x: sb.Append(" [input \"").Append(x.text).Append("\"]"); break;
                case Image x when x.enabled && x.sprite != null: sb.Append(" <").Append(x.sprite.name).Append('>'); break;
                case AudioSource x when x.clip != null: sb.Append(x.isPlaying ? " (playing " : " (stopped ").Append(x.clip.name).Append(')'); break;
            }
        }
        sb.Append('\n');
        foreach (Transform child in t) Node(child, depth + 1, sb);
    }

    // World position, rotation and scale, the colour of its Graphic (or its renderer's material), its AudioSource's volume.
    public static string Where(GameObject go)
    {
        var t = go.transform;
        var sb = new StringBuilder(go.name).Append(" position ").Append(t.position.ToString("0.##")).Append(" rotation ").Append(t.eulerAngles.ToString("0.##"))
            .Append(" scale ").Append(t.lossyScale.ToString("0.##"));
        // The Graphic's colour wins; the renderer's material is read only when there is no
        // Graphic. With neither, no colour is written.
        var colour = go.GetComponent<Graphic>()?.color ?? go.GetComponent<Renderer>()?.material.color;
        if (colour != null) sb.Append(" colour ").Append(colour.Value.ToString("0.##"));
        var audio = go.GetComponent<AudioSource>();
        if (audio != null) sb.Append(" volume ").Append(audio.volume.ToString("0.##"));
        return sb.ToString();
    }
}

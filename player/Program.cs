/*
 * Builds the scene, runs one settling frame, then reads commands from standard input one line at a
 * time until the input ends or quit is typed, echoing each line before running it. Run picks the
 * action by the first word. Most actions find a UI component by its object path under the canvas
 * and call its events as a user would. Settle then steps frames until web requests have answered,
 * so the printed output shows their effects. A command that throws has its message printed, and
 * the loop goes on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// The start: does Unity's part and no more. Builds the scene, runs the player loop on the engine
/// clock, and takes typed commands on standard input, one a line (see Help).
/// </summary>
public static class Program
{
    /// <summary>
    /// Each frame advances engine time by this step, so `wait 1` runs about 30 frames.
    /// </summary>
    const float FrameTime = 1f / 30f;

    const string Help = @"commands:
  show                      the screen: active pages, their widgets, OnGUI labels
  click PATH                click a button (PATH: its object path, or the end of it;
                            PATH#N: the N-th of several with that path)
  type PATH TEXT            type into an input field and end the edit
  toggle PATH on|off        set a toggle
  drag PATH VALUE           drag a slider or scrollbar to VALUE (0..1)
  back                      press the back key
  link N                    open the N-th link of the web view shown
  open VIEWINDEX            open a page in the stack, as a caller does
  send OBJECT METHOD TEXT   what SendMessage does for a device plug-in's callback
  add CLASS                 add a component by class name on a new object
  wait SECONDS              advance engine time
  quit";

    public static int Main(string[] args)
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        SceneBuilder.Build();
        Settle();
        Console.WriteLine("ready; type help for the commands");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped without an echo, so command
            // scripts can carry comments.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            if (line == "quit") break;
            try
            {
                Console.Write(Run(line));
            }
            catch (Exception e)
            {
                // When a command throws, Settle is skipped for that command, and the next command
                // still runs.
                Console.WriteLine("error: " + e.Message);
            }
        }
        // One more frame, as Unity goes on running them: the last frame's log reaches outlog.txt.
        PlayerLoop.Frame(FrameTime);
        return 0;
    }

    /// <summary>Runs one command, then frames until no web request is pending; returns what it prints.</summary>
    public static string Run(string line)
    {
        // Splitting into at most two parts keeps the spaces in the rest. For example, "type
        // Login/name Li Lei" gives rest "Login/name Li Lei", and the second split keeps "Li Lei"
        // whole.
        string[] parts = line.Split(' ', 2);
        string rest = parts.Length > 1 ? parts[1].Trim() : "";
        string output = "";
        switch (parts[0])
        {
            case "help": output = Help + "\n"; break;
            case "show": output = Show(); break;
            case "click":
                Button button = Find<Button>(rest);
                // A button that is not interactable is still found, but clicking it does nothing
                // and reports nothing.
                if (button.interactable) button.onClick.Invoke();
                break;
            case "type":
                string[] t = rest.Split(' ', 2);
                InputField input = Find<InputField>(t[0]);
                input.text = t.Length > 1 ? t[1] : "";
                // Raising onEndEdit after setting the text mirrors a user finishing the edit, so
                // listeners see the new text.
                input.onEndEdit.Invoke(input.text);
                break;
            case "toggle":
                string[] g = rest.Split(' ');
                // Any word other than "on" turns the toggle off. A missing word throws and is
                // reported as an error.
                Find<Toggle>(g[0]).isOn = g[1] == "on";
                break;
            case "drag":
                string[] d = rest.Split(' ');
                float value = float.Parse(d[1], CultureInfo.InvariantCulture);
                GameObject target = FindObject(d[0], o => o.GetComponent<Slider>() != null || o.GetComponent<Scrollbar>() != null);
                if (target.GetComponent<Slider>() is Slider slider)
                {
                    // Pointer down, then value, then pointer up, so the slider's down, changed and
                    // up listeners run in a real drag's order. A scrollbar gets only the new
                    // value.
                    slider.onPointerDown.Invoke();
                    slider.value = value;
                    slider.onPointerUp.Invoke();
                }
                else target.GetComponent<Scrollbar>().value = value;
                break;
            // The back key goes to a shown web view first; Escape is pressed only when PressBack
            // returns false.
            case "back": if (!UniWebView.PressBack()) Input.PressKey(KeyCode.Escape); break;
            // Links are numbered from 1, as Show prints them, and always refer to the last shown
            // web view.
            case "link": UniWebView.ShownViews.Last().OpenLink(int.Parse(rest) - 1); break;
            case "open": View.OpenViewInStack((ViewIndex)Enum.Parse(typeof(ViewIndex), rest)); break;
            case "send":
                string[] s = rest.Split(' ', 3);
                // Matches the object's bare name, not its path; First throws when no object has
                // that name.
                GameObject receiver = PlayerLoop.SceneObjects().First(o => o.name == s[0]);
                receiver.SendMessage(s[1], s.Length > 2 ? s[2] : "");
                break;
            case "add":
                Type type = typeof(View).Assembly.GetType(rest) ?? throw new ArgumentException("no class " + rest);
                new GameObject(rest).AddComponent(type);
                break;
            case "wait":
                float seconds = float.Parse(rest, CultureInfo.InvariantCulture);
                // The 1e-4 margin stops float rounding from adding a frame. For `wait 0.1`, waited
                // takes 0, 0.033 and 0.067, so three frames run, then Settle adds one more.
                for (float waited = 0; waited < seconds - 1e-4f; waited += FrameTime) PlayerLoop.Frame(FrameTime);
                break;
            default: throw new ArgumentException("unknown command; type help");
        }
        Settle();
        return output;
    }

    /// <summary>One frame, then more until every web request has its answer and its callback ran.</summary>
    public static void Settle()
    {
        PlayerLoop.Frame(FrameTime);
        // Frames continue while requests are pending, or one finished in the last frame so its
        // callback gets a frame; the loop stops after 200 rounds.
        for (int i = 0; i < 200 && (UnityWebRequest.PendingCount > 0 || UnityWebRequest.FinishedLastFrame); i++)
        {
            UnityWebRequest.WaitForPending();
            PlayerLoop.Frame(FrameTime);
        }
    }

    static string PathOf(GameObject go)
    {
        string path = go.name;
        // The walk stops at the canvas, so a page's widgets get paths such as "Login/loginBtn".
        // Objects outside the canvas get their full path from the root.
        for (Transform t = go.transform.parent; t != null && t.gameObject != SceneBuilder.Canvas; t = t.parent) path = t.gameObject.name + "/" + path;
        return path;
    }

    /// <summary>The active object at the path; PATH#N takes the N-th of several (list items share names).</summary>
    static GameObject FindObject(string path, Func<GameObject, bool> has)
    {
        string[] p = path.Split('#');
        // A path matches whole or as a trailing segment after a slash. So "loginBtn" matches
        // "Login/loginBtn" but not "Login/xloginBtn".
        var found = PlayerLoop.SceneObjects().Where(o => o.activeInHierarchy && has(o) && (PathOf(o) == p[0] || PathOf(o).EndsWith("/" + p[0]))).ToList();
        // Without #N the last match is taken, since n defaults to the count. With no match, n is 0
        // and the check below throws.
        int n = p.Length > 1 ? int.Parse(p[1]) : found.Count;
        if (n < 1 || n > found.Count) throw new ArgumentException("nothing active at " + path);
        return found[n - 1];
    }

    static T Find<T>(string path) { return FindObject(path, o => o.GetComponent<T>() != null).GetComponent<T>(); }

    /// <summary>The active pages in drawing order, with each widget by its path, then OnGUI's labels.</summary>
    public static string Show()
    {
        var w = new StringWriter();
        w.WriteLine("screen " + Screen.orientation);
        foreach (Transform page in SceneBuilder.Canvas.transform)
        {
            if (!page.gameObject.activeInHierarchy) continue;
            w.WriteLine("[" + page.gameObject.name + "]");
            Describe(page, w);
        }
        foreach (UniWebView web in UniWebView.ShownViews)
        {
            w.WriteLine("[web view] " + web.Url);
            for (int i = 0; i < web.Links.Count; i++) w.WriteLine("  link " + (i + 1) + ": " + web.Links[i].text + " -> " + web.Links[i].href);
        }
        // Clearing first means only labels drawn during this DrawGUI call are listed.
        GUILayout.Labels.Clear();
        PlayerLoop.DrawGUI();
        foreach (string label in GUILayout.Labels) w.WriteLine("gui: " + label);
        return w.ToString();
    }

    static void Describe(Transform t, StringWriter w)
    {
        // Walks depth-first in child order. An inactive object hides its whole subtree.
        foreach (Transform c in t)
        {
            if (!c.gameObject.activeInHierarchy) continue;
            GameObject o = c.gameObject;
            var bits = new List<string>();
            if (o.GetComponent<Text>() is Text text) bits.Add("\"" + text.text + "\"");
            if (o.GetComponent<InputField>() is InputField input) bits.Add("input \"" + input.text + "\"");
            if (o.GetComponent<Toggle>() is Toggle toggle) bits.Add(toggle.isOn ? "[x]" : "[ ]");
            if (o.GetComponent<Slider>() is Slider slider) bits.Add("slider " + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
            if (o.GetComponent<Scrollbar>() is Scrollbar bar) bits.Add("scrollbar " + bar.value.ToString("0.##", CultureInfo.InvariantCulture));
            if (o.GetComponent<Image>() is Image image) bits.Add("image " + (image.sprite == null ? "none" : image.sprite.texture.name ?? "sprite") + (image.sprite == null ? "" : " " + image.sprite.texture.width + "x" + image.sprite.texture.height));
            if (o.GetComponent<Button>() != null) bits.Add("(button)");
            if (o.GetComponent<RenderHeads.Media.AVProVideo.MediaPlayer>() is RenderHeads.Media.AVProVideo.MediaPlayer video && video.VideoPath != null)
                bits.Add("video " + video.VideoPath + (video.IsPlaying() ? " playing " : " paused ") + (video.GetCurrentTimeMs() / 1000).ToString("0.0", CultureInfo.InvariantCulture) + "/" + (video.GetDurationMs() / 1000).ToString("0.0", CultureInfo.InvariantCulture) + " s");
            // Scale is printed only when it differs from one.
            if (c.localScale != Vector3.one) bits.Add("scale " + c.localScale);
            w.WriteLine("  " + PathOf(o) + (bits.Count > 0 ? " " + string.Join(" ", bits) : ""));
            Describe(c, w);
        }
    }
}

// Stand-in for the UniWebView plug-in: a plain web view. Load fetches the page through the engine's
// web requests (so COURSE_SERVER_URL points it at this machine) and keeps its address and links,
// which the player's screen shows; opening a link loads it, and a uniwebview://PATH?k=v address
// raises OnMessageReceived instead. The back key while it shows asks OnShouldClose, as on Android.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;

public class UniWebViewMessage
{
    public string Path { get; internal set; }
    public Dictionary<string, string> Args { get; internal set; } = new Dictionary<string, string>();
}

public class UniWebView : MonoBehaviour
{
    public delegate void MessageReceivedDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate bool ShouldCloseDelegate(UniWebView webView);
    public delegate void OrientationChangedDelegate(UniWebView webView, ScreenOrientation orientation);

    public event MessageReceivedDelegate OnMessageReceived;
    public event ShouldCloseDelegate OnShouldClose;
    public event OrientationChangedDelegate OnOrientationChanged;

    static readonly List<UniWebView> views = new List<UniWebView>();
    static bool hooked;

    UnityWebRequestAsyncOperation loading;
    ScreenOrientation orientation;

    public Rect Frame { get; set; }

    /// <summary>Whether the view is shown, the page's address and its links (text, address).</summary>
    public bool Shown { get; private set; }
    public string Url { get; private set; }
    public List<(string text, string href)> Links { get; } = new List<(string, string)>();

    /// <summary>The web views shown now, for the screen.</summary>
    public static IEnumerable<UniWebView> ShownViews { get { return views.Where(v => v != null && v.Shown); } }

    public void SetShowSpinnerWhileLoading(bool flag) { }

    public void Load(string url, bool skipEncoding = false)
    {
        if (!hooked) { hooked = true; PlayerLoop.AddFrameHook(Tick); }
        if (!views.Contains(this)) views.Add(this);
        Url = url;
        Links.Clear();
        loading = UnityWebRequest.Get(url).SendWebRequest();
    }

    public bool Show()
    {
        Shown = true;
        orientation = Screen.orientation;
        return true;
    }

    public bool Hide()
    {
        Shown = false;
        return true;
    }

    public void CleanCache() { }

    static void Tick()
    {
        foreach (UniWebView v in views.ToArray())
        {
            if (v == null) { views.Remove(v); continue; }
            if (v.loading != null && v.loading.isDone) v.Loaded();
            if (v.Shown && v.orientation != Screen.orientation)
            {
                v.orientation = Screen.orientation;
                v.OnOrientationChanged?.Invoke(v, v.orientation);
            }
        }
    }

    void Loaded()
    {
        UnityWebRequest request = loading.webRequest;
        loading = null;
        if (request.isNetworkError || request.isHttpError)
        {
            Links.Add(("(the page could not be loaded: " + request.error + ")", null));
            return;
        }
        foreach (Match m in Regex.Matches(request.downloadHandler.text, "<a[^>]*href=\"([^\"]*)\"[^>]*>(.*?)</a>", RegexOptions.Singleline))
            Links.Add((Regex.Replace(m.Groups[2].Value, "<[^>]+>", "").Trim(), System.Net.WebUtility.HtmlDecode(m.Groups[1].Value)));
    }

    /// <summary>Opens the page's link: loads it, or raises OnMessageReceived for a uniwebview:// address.</summary>
    public void OpenLink(int index)
    {
        string href = Links[index].href;
        if (href.StartsWith("uniwebview://"))
        {
            string[] parts = href.Substring("uniwebview://".Length).Split('?', 2);
            var message = new UniWebViewMessage { Path = parts[0].TrimEnd('/') };
            foreach (string pair in (parts.Length > 1 ? parts[1] : "").Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split('=', 2);
                message.Args[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : "";
            }
            OnMessageReceived?.Invoke(this, message);
        }
        else Load(new Uri(new Uri(Url), href).ToString());
    }

    /// <summary>Android's back key: a shown web view takes it, asks OnShouldClose and closes on true.</summary>
    public static bool PressBack()
    {
        UniWebView view = ShownViews.LastOrDefault();
        if (view == null) return false;
        bool close = view.OnShouldClose == null || view.OnShouldClose(view);
        if (close)
        {
            view.Hide();
            Destroy(view);
        }
        return true;
    }
}

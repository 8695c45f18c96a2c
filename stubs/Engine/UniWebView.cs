// Stand-in for the UniWebView plug-in: a plain web view with the members that WebControl and
// WebTest call.
using System;
using System.Collections.Generic;
using UnityEngine;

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

    public Rect Frame { get; set; }

    public void SetShowSpinnerWhileLoading(bool flag) { }

    public void Load(string url, bool skipEncoding = false) { throw new NotImplementedException("web view: the device issue"); }

    public bool Show() { throw new NotImplementedException("web view: the device issue"); }

    public bool Hide() { throw new NotImplementedException("web view: the device issue"); }

    public void CleanCache() { throw new NotImplementedException("web view: the device issue"); }
}

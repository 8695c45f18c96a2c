/*
 * Shows a full-screen UniWebView and tears it down again. ShowWeb creates the host GameObject
 * once, adds a UniWebView to it on each call, loads the URL and hooks the message, close and
 * orientation events. Page messages route to payment or close the view. Both close paths hide the
 * view, unhook handlers, clear the cache, destroy the component, run the stored callback and set
 * the screen to landscape-left.
 */
using UnityEngine;

public class WebControl : MonoBehaviour
{
    GameObject webObj;
    UniWebView webView;
    System.Action closedCallback;

    public void ShowWeb(string url, System.Action closed = null,bool isPortrait = false)
    {
        Debug.Log("url : " + url);
        if (webObj == null)
        {
            webObj = new GameObject("UniWebView");
        }
        // The host object is reused, but each call adds a new UniWebView component to it.
        webView = webObj.AddComponent<UniWebView>();

        if (isPortrait)
        {
            // Portrait is forced only on request; either close path sets LandscapeLeft regardless
            // of the previous orientation.
            Screen.orientation = ScreenOrientation.Portrait;
        }
        webView.SetShowSpinnerWhileLoading(false);
        webView.Frame = new Rect(0, 0, Screen.width, Screen.height);
        webView.Load(url);
        webView.Show();
        webView.OnMessageReceived += OnMessageReceived;
        webView.OnShouldClose += OnShouldClose;
        webView.OnOrientationChanged += OnOrientationChanged;
        closedCallback = closed;
    }

    public void CloseWeb()
    {
        if (webView != null)
        {
            webView.Hide();
            webView.OnMessageReceived -= OnMessageReceived;
            webView.OnShouldClose -= OnShouldClose;
            webView.CleanCache();
            Destroy(webView);
            webView = null;
            if (closedCallback != null)
            {
                closedCallback();
            }
            Screen.orientation = ScreenOrientation.LandscapeLeft;
        }

    }

    void OnPageFinished(UniWebView webView, int statusCode, string url)
    {

    }

    void OnMessageReceived(UniWebView webView, UniWebViewMessage message)
    {
        // The path picks the action, and Args supply orderRecId and paytype for the two payment
        // paths; unknown paths are ignored.
        switch (message.Path)
        {
            case "webCallU3d":
                PayManager.Instance.Pay(message.Args["orderRecId"], message.Args["paytype"]);
                break;
            case "WXPay":
                WXManager.Instance.WechatPay(message.Args["orderRecId"], message.Args["paytype"]);
                break;
            case "close":
                CloseWeb();
                break;
        }
    }

    void OnPageErrorReceived(UniWebView webView, int errorCode, string errorMessage)
    {

    }

    /// <summary>
    /// Runs the same teardown as CloseWeb, also unhooking the orientation handler, then returns
    /// true so UniWebView proceeds with closing.
    /// </summary>
    bool OnShouldClose(UniWebView webView)
    {
        webView.Hide();
        webView.OnMessageReceived -= OnMessageReceived;
        webView.OnShouldClose -= OnShouldClose;
        webView.OnOrientationChanged -= OnOrientationChanged;
        webView.CleanCache();
        Destroy(webView);
        webView = null;
        if (closedCallback != null)
        {
            closedCallback();
        }
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        return true;
    }

    void OnOrientationChanged(UniWebView webView, ScreenOrientation orientation)
    {
        // Resizes the view to fill the screen again after rotation.
        webView.Frame = new Rect(0, 0, Screen.width, Screen.height);
    }
}

/*
 * Opens a full-screen UniWebView on start and loads a fixed page URL. The view and its GameObject
 * are kept in static fields. When the view asks to close, the static reference is cleared and the
 * close is allowed.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class WebTest : MonoBehaviour
{
    static UniWebView webView;
    static GameObject webobj;

    // Use this for initialization
    void Start()
    {
        webView = new GameObject("UniWebView").AddComponent<UniWebView>();
        // The frame is the screen size at start, so it does not follow later resolution changes.
        webView.Frame = new Rect(0, 0, Screen.width, Screen.height);
        webView.Load("http://203.0.113.10:850/HTML/index.html?yuyan=fanti&userid=20190101000000exampleuserid", false);
        webView.Show();
        // Returning true lets the view close. The static field is cleared so that nothing keeps
        // using the closed view.
        webView.OnShouldClose += (view) =>
        {
            webView = null;
            return true;
        };
    }

    // Update is called once per frame
    void Update()
    {

    }


}

/*
 * Runs Unity web requests as coroutines, which must be driven by StartCoroutine for anything to be
 * sent. The JSON POST and the plain GET show the Wait view while the request is in flight and hand
 * the response text to an optional callback. The two image downloads show no wait view and deliver
 * a Sprite or PNG bytes instead. In every method a network or HTTP error is only logged and the
 * callback is skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.Text;
using LitJson;

public class HttpHelper
{
    public static IEnumerator SendRequest(object message, string url, Action<string> callback = null)
    {
        // LitJson turns the message object into the JSON body, which is sent as UTF-8 bytes.
        string json = JsonMapper.ToJson(message);
        Debug.Log("向服务端发送请求: " + json);
        byte[] data = Encoding.UTF8.GetBytes(json);
        UnityWebRequest request = new UnityWebRequest(url, UnityWebRequest.kHttpVerbPOST);
        request.uploadHandler = new UploadHandlerRaw(data);
        request.SetRequestHeader("Content-Type", "application/json;charset=utf-8");
        request.downloadHandler = new DownloadHandlerBuffer();

        View.OpenViewNoStack(ViewIndex.Wait);
        yield return request.SendWebRequest();
        // The wait view closes before the result is checked, so it also closes on failure and is
        // already gone when the callback runs.
        View.CloseViewNoStack(ViewIndex.Wait);
        if (request.isNetworkError || request.isHttpError)
        {
            Debug.Log("Error : " + request.error);
        }
        else
        {
            string result = request.downloadHandler.text;
            Debug.Log("Receive : " + result);
            if (callback != null)
            {
                callback(result);
            }
        }
        request.Dispose();
    }

    public static IEnumerator SendRequest(string url, Action<string> callback = null)
    {
        UnityWebRequest www = UnityWebRequest.Get(url);

        View.OpenViewNoStack(ViewIndex.Wait);
        yield return www.SendWebRequest();
        View.CloseViewNoStack(ViewIndex.Wait);
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            Debug.Log(www.downloadHandler.text);
            if (callback != null)
            {
                callback(www.downloadHandler.text);
            }
        }
        www.Dispose();
    }

    public static IEnumerator GetSprite(string url, Action<Sprite> callback = null)
    {
        UnityWebRequest request = new UnityWebRequest(url);
        // Passing true keeps the texture readable, which EncodeToPNG in GetTexture needs.
        DownloadHandlerTexture downloadHandlerTex = new DownloadHandlerTexture(true);
        request.downloadHandler = downloadHandlerTex;

        yield return request.SendWebRequest();
        if (request.isNetworkError || request.isHttpError)
        {
            Debug.Log(request.error);
        }
        else
        {
            // The sprite always takes the downloaded image's own size.
            Texture2D tex = downloadHandlerTex.texture;

            Sprite sp = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            if (callback != null)
            {
                callback(sp);
            }
        }
        request.Dispose();
    }

    public static IEnumerator GetTexture(string url, Action<byte[]> callback = null)
    {
        UnityWebRequest request = new UnityWebRequest(url);
        DownloadHandlerTexture downloadHandlerTex = new DownloadHandlerTexture(true);
        request.downloadHandler = downloadHandlerTex;

        yield return request.SendWebRequest();
        if (request.isNetworkError || request.isHttpError)
        {
            Debug.Log(request.error);
        }
        else
        {
            Texture2D tex = downloadHandlerTex.texture;
            byte[] bytes = tex.EncodeToPNG();
            // Only the PNG bytes leave this method, so the decoded texture is destroyed here.
            // GetSprite keeps its texture because the sprite still uses it.
            UnityEngine.Object.Destroy(tex);
            if (callback != null)
            {
                callback(bytes);
            }
        }
        request.Dispose();
    }
}

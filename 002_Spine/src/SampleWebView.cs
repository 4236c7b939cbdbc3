/*
 * Shows a web view inside configurable margins and loads a page into it. A Url starting with http
 * loads directly. Any other Url is treated as a local .html page: its .jpg and .js namesakes are
 * copied with it from streaming assets to persistent data, and then the page loads by file URL.
 * Nothing happens in the Windows editor.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;

public class SampleWebView : MonoBehaviour
{
    public WebViewObject webViewObject;
    /// <summary>
    /// SetMargins receives these in left, top, right, bottom order.
    /// </summary>
    public int left, right, top, bottom;
    public string Url = "https://hao.360.cn/?z1002";
	// Use this for initialization
	void Start ()
    {
    }
	
	// Update is called once per frame
	void Update ()
    {

	}

    public void OpenWeb(string uri)
    {
        Url = uri;
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            StartCoroutine(InitWebView());
        }
    }

    IEnumerator InitWebView()
    {
        print("InitWebView" + Url);
        webViewObject.Init(
            (msg) =>
            {
            },
            false,
            string.Empty,
            (msg) =>
            {
            },
            null,
            (msg) =>
            {
                // Sends the page's user agent back through Unity.call as a message prefixed with
                // ua=.
                webViewObject.EvaluateJS("Unity.call('ua=' + navigator.userAgent)");
            },
            true,
            (msg) =>
            {
            });
        webViewObject.SetMargins(left, top, right, bottom);
        webViewObject.SetVisibility(true);
        if (Url.StartsWith("http"))
        {
            webViewObject.LoadURL(Url.Replace(" ", "%20"));
        }
        else
        {
            // The .html entry must stay last. For page.html the loop copies page.jpg, then
            // page.js, then page.html, and only then loads the page and stops.
            string[] exts = { ".jpg", ".js", ".html" };
            foreach (var ext in exts)
            {
                var url = Url.Replace(".html", ext);
                var src = System.IO.Path.Combine(Application.streamingAssetsPath, url);
                var dst = System.IO.Path.Combine(Application.persistentDataPath, url);
                byte[] result = null;
                // A streaming-assets path with a scheme can't be read by File, so it is fetched
                // with WWW while the coroutine waits.
                if (src.Contains("://"))
                {  // for Android
                    var www = new WWW(src);
                    yield return www;
                    result = www.bytes;
                }
                else
                {
                    result = System.IO.File.ReadAllBytes(src);
                }
                System.IO.File.WriteAllBytes(dst, result);
                if (ext == ".html")
                {
                    webViewObject.LoadURL("file://" + dst.Replace(" ", "%20"));
                    break;
                }
            }
        }

        yield break;
    }

}

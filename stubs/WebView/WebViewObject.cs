// Stand-in for the device web view of unity-webview (WebViewObject), global namespace: no page is
// shown; it records what it was asked (url, margins, visibility, scripts) and answers as a browser
// would: LoadURL reports the page started and loaded. Scripts are recorded, not run.
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    public delegate void Callback(string msg);

    [System.NonSerialized] public string url;
    [System.NonSerialized] public int left, top, right, bottom;
    [System.NonSerialized] public bool visibility;
    [System.NonSerialized] public List<string> scripts = new List<string>();

    Callback onLoaded, onStarted;

    public void Init(Callback cb, bool transparent, string ua, Callback err, Callback httpErr, Callback ld, bool enableWKWebView, Callback started)
    {
        onLoaded = ld;
        onStarted = started;
    }

    public void SetMargins(int left, int top, int right, int bottom)
    {
        this.left = left;
        this.top = top;
        this.right = right;
        this.bottom = bottom;
    }

    public void SetVisibility(bool v) { visibility = v; }

    public void LoadURL(string url)
    {
        this.url = url;
        if (onStarted != null) onStarted(url);
        if (onLoaded != null) onLoaded(url);
    }

    public void EvaluateJS(string js) { scripts.Add(js); }
}

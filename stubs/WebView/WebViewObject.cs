// Stand-in for the device web view of unity-webview (WebViewObject), global namespace: no page is
// shown; it records what it was asked (url, margins, visibility, scripts) and answers as a browser
// would: LoadURL reports the page started and loaded, and a script calling Unity.call('...') hands
// its argument to the Init callback.
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    public delegate void Callback(string msg);

    [System.NonSerialized] public bool initialized;
    [System.NonSerialized] public string userAgent;
    [System.NonSerialized] public string url;
    [System.NonSerialized] public int left, top, right, bottom;
    [System.NonSerialized] public bool visibility;
    [System.NonSerialized] public List<string> scripts = new List<string>();

    Callback onCall, onLoaded, onStarted;

    public void Init(Callback cb, bool transparent, string ua, Callback err, Callback httpErr, Callback ld, bool enableWKWebView, Callback started)
    {
        initialized = true;
        userAgent = string.IsNullOrEmpty(ua) ? "Mozilla/5.0 (Linux; Android 10) AppleWebKit/537.36 (KHTML, like Gecko) Mobile Safari/537.36" : ua;
        onCall = cb;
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

    // Understands only Unity.call(...) whose argument joins quoted strings and navigator.userAgent with +.
    public void EvaluateJS(string js)
    {
        scripts.Add(js);
        const string call = "Unity.call(";
        int start = js.IndexOf(call), end = js.LastIndexOf(')');
        if (start < 0 || end < start || onCall == null) return;
        string message = "";
        foreach (string part in js.Substring(start + call.Length, end - start - call.Length).Split('+'))
        {
            string term = part.Trim();
            if (term == "navigator.userAgent") message += userAgent;
            else if (term.Length >= 2 && (term[0] == '\'' || term[0] == '"') && term[term.Length - 1] == term[0]) message += term.Substring(1, term.Length - 2);
            else return;
        }
        onCall(message);
    }
}

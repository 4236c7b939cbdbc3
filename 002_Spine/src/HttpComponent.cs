/*
 * Runs two request queues behind static entry points that use the instance stored by the latest
 * Awake. WWW requests run strictly one at a time: a coroutine waits for the download, hands the
 * bytes or null to the callback, then frees the slot and starts the next. Queued HTTPRequest
 * objects are started one per frame, and that coroutine waits only for the end of the frame, not
 * for the request to finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class HttpRequestData
{
	public string url;
	public WWWForm form;
	public HttpComponent.WWWCallback callback;
}

public class HttpComponent : MonoBehaviour {
	static HttpComponent _HttpManager;

	Queue<HttpRequestData> _queueWWW;
	HttpRequestData _requestData;

	Queue<HTTPRequest> _queueHttps;
	HTTPRequest _curHttp;

	void Awake()
	{
		_HttpManager = this;

		_queueWWW = new Queue<HttpRequestData>();
		_queueHttps = new Queue<HTTPRequest>();
	}

	public static void WWW(string url, WWWForm form, WWWCallback callback)
	{
		_HttpManager.AddWWW(url, form, callback);
	}

	public void AddWWW(string url, WWWForm form, WWWCallback callback)
	{
		HttpRequestData data = new HttpRequestData();

		data.url = url;
		data.form = form;
		data.callback = callback;
		_queueWWW.Enqueue(data);

		NextRequest();
	}

	void NextRequest()
	{
		// A non-null _requestData marks a running download, so new items just wait in the queue.
		if (_requestData != null)
			return;
		
		if (_queueWWW.Count == 0)
			return;

		_requestData = _queueWWW.Dequeue();
		StartCoroutine(DoHttp());
	}

	IEnumerator DoHttp()
	{
		WWW www = new WWW (_requestData.url, _requestData.form);

		yield return www;

		// On error a log line is written and the callback gets null.
		if (!string.IsNullOrEmpty (www.error)) {
			Debug.Log (_requestData.url + " | " + www.error);
			if (_requestData.callback != null)
				_requestData.callback(null);
		} else {
			if (_requestData.callback != null)
				_requestData.callback(www.bytes);
		}
		www.Dispose();

		// Must be cleared before NextRequest, which otherwise returns at once and stalls the
		// queue.
		_requestData = null;
		NextRequest();
	}

	//////////
	public static void Https(HTTPRequest http)
	{
		_HttpManager.AddHttps(http);
	}

	void AddHttps(HTTPRequest http)
	{
		_queueHttps.Enqueue(http);

		NextHttps();
	}

	void NextHttps()
	{
        if (_curHttp != null)
            return;
		
        if (_queueHttps.Count == 0)
            return;

        _curHttp = _queueHttps.Dequeue();
        StartCoroutine(DoHttps());
	}

    IEnumerator DoHttps()
    {
        _curHttp.Start();

		yield return new WaitForEndOfFrame();

        _curHttp = null;
        NextHttps();
    }

    public delegate void WWWCallback (byte[] v);
}

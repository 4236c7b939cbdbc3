using System;
using System.Collections;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// One GET request. Start sends it without waiting; the callback gets the answer on the game's
/// thread in a later frame: the status code and body, and the error when the request failed.
/// </summary>
public class HTTPRequest
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest request, HTTPResponse response);

    static readonly HttpClient client = new HttpClient();

    public string url;
    OnRequestFinishedDelegate callback;

    public HTTPRequest(string url, OnRequestFinishedDelegate callback)
    {
        this.url = url;
        this.callback = callback;
    }

    public void Start()
    {
        AppBoot.instance.StartCoroutine(Finish(Task.Run(Send)));
    }

    async Task<HTTPResponse> Send()
    {
        try
        {
            using (HttpResponseMessage message = await client.GetAsync(url))
            {
                HTTPResponse response = new HTTPResponse(await message.Content.ReadAsByteArrayAsync());
                response.StatusCode = (int)message.StatusCode;
                if (!message.IsSuccessStatusCode)
                    response.Error = response.StatusCode + " " + message.ReasonPhrase;
                return response;
            }
        }
        catch (Exception e)
        {
            HTTPResponse response = new HTTPResponse();
            response.Error = e.GetBaseException().Message;
            return response;
        }
    }

    IEnumerator Finish(Task<HTTPResponse> task)
    {
        while (!task.IsCompleted)
            yield return null;
        if (callback != null)
            callback(this, task.Result);
    }
}

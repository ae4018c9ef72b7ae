/*
 * Static HTTP helper that runs requests as coroutines on one Http component, added on first use to
 * the GameObject named "SocialManager". Each Download*Async call builds an HttpRequest holding its
 * callback, records it in a dictionary under its Id, and starts DoRequest by name. DoRequest waits
 * for the WWW, removes the record, and extracts text, a texture or bytes on success, or builds an
 * Exception from the error text. It then disposes the WWW and calls whichever callbacks are set
 * with (error, result).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class Http : MonoBehaviour 
{
    private static Http _current;
    private static Dictionary<string, HttpRequest> _requests;

    public static bool IsAbsoluteUri(string url)
    {
	   // Case-insensitive http/https prefix test; null gives false.
	   return (url == null) ? false : Regex.IsMatch(url.ToLower(), "^https?://");
    }    

    public static String CreateUrl(string url, Dictionary<string, string> queryParameters = null)
    {
        var uriBuilder = new UriBuilder(url);
        if (queryParameters != null && queryParameters.Count > 0)
        {
            uriBuilder.Query = string.Join("&", queryParameters.Select(x => x.Key + "=" + x.Value).ToArray());
        }
        return uriBuilder.Uri.AbsoluteUri;
    }

    private static void Initialize()
    {
        // Runs its setup only once. If no "SocialManager" object exists, Find returns null and
        // AddComponent throws.
        if (_current != null)
            return;
        GameObject go = GameObject.Find("SocialManager");
        _current = go.AddComponent<Http>();
        _requests = new Dictionary<string, HttpRequest>();

    }

    public static void DownloadStringAsync(string url, DownloadStringCompleted completed, byte[] postData = null,
                                           Dictionary<string, string> header = null)
    {
        Initialize();
        var request = new HttpRequest { Url = url, PostData = postData, Header = header, StringCompleted = completed };
        // Ids are fresh GUIDs, so entries don't overwrite each other.
        lock (_requests) _requests[request.Id] = request;
        // The coroutine is started by its string name, so it must stay named DoRequest.
        _current.StartCoroutine("DoRequest", request);
    }

    public static void DownloadImageAsync(string url, DownloadImageCompleted completed, byte[] postData = null,
                                          Dictionary<string, string> header = null)
    {
        Initialize();
        var request = new HttpRequest { Url = url, PostData = postData, Header = header, ImageCompleted = completed };
        lock (_requests) _requests[request.Id] = request;
        _current.StartCoroutine("DoRequest", request);
    }
    
    public static void DownloadByteAsync(string url, DownloadByteCompleted completed, byte[] postData = null,
												  Dictionary<string, string> header = null)
    {
	    Initialize();
	    var request = new HttpRequest { Url = url, PostData = postData, Header = header, ByteCompleted = completed };
	    lock (_requests) _requests[request.Id] = request;
	    _current.StartCoroutine("DoRequest", request);
    }

    /// <summary>
    /// An unknown id is ignored.
    /// </summary>
    public static void RemoveRequest(string id)
    {
        lock (_requests)
        {
            if (!_requests.ContainsKey(id))
                return;
            _requests.Remove(id);
        }
    }

    IEnumerator DoRequest(HttpRequest request)
    {
        request.Www = new WWW(request.Url, request.PostData, request.Header);
        yield return request.Www;
        // The record is dropped once the transfer ends, before the results are read or the
        // callbacks run.
        RemoveRequest(request.Id);
        Exception error = null;
        string content = null;
        Texture2D image = null;
	    byte[] bytes = null;
        if (string.IsNullOrEmpty(request.Www.error))
        {
            
            if (request.StringCompleted != null)
            {
                content = request.Www.text;
            }
            if (request.ImageCompleted != null)
            {
                // The 1x1 texture is resized by LoadImageIntoTexture to the downloaded image.
                image = new Texture2D(1, 1);
                request.Www.LoadImageIntoTexture(image);
            }
		    if (request.ByteCompleted != null)
		    {
			    bytes = request.Www.bytes;
		    }
        }
        else
        {
            error = new Exception(request.Www.error);
        }
        // Disposed before the callbacks run, so each result has already been copied out above.
        request.Www.Dispose();
		
        // On error, callbacks get a non-null error and a null result.
        if (request.StringCompleted != null)
        {
            request.StringCompleted.Invoke(error, content);
        }
        if (request.ImageCompleted != null)
        {
            request.ImageCompleted.Invoke(error, image);
        }
	    if (request.ByteCompleted != null)
	    {
		    request.ByteCompleted.Invoke(error, bytes);
	    }
    }
}

/*
 * Holds one request's URL, body, headers, callbacks and WWW for Http; the constructor assigns a
 * new GUID Id and the 30000 default Timeout.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class HttpRequest
{
    public const int DefaultTimeout = 30000;
    public string Id;
    public string Url;
    public byte[] PostData;
    public Dictionary<string, string> Header;
    public DownloadStringCompleted StringCompleted;
    public DownloadImageCompleted ImageCompleted;
	public DownloadByteCompleted ByteCompleted;
    public int Timeout;

    public WWW Www;

    public HttpRequest()
    {
        Id = Guid.NewGuid().ToString();
        Timeout = DefaultTimeout;
    }
}

using System;

// Http callback: error is null on success, then content holds the downloaded data.
public delegate void DownloadStringCompleted(Exception error, string content);

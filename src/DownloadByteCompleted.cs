using System;

// Http callback: error is null on success, then bytes holds the downloaded data.
public delegate void DownloadByteCompleted(Exception error, byte[] bytes);

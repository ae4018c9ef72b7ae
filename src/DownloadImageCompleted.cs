using System;
using UnityEngine;

// Http callback: error is null on success, then image holds the downloaded data.
public delegate void DownloadImageCompleted(Exception error, Texture2D image);

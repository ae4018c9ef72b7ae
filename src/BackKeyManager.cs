/*
 * Routes Escape (the back key) through a stack of registered handlers and ties Time.timeScale to
 * the top entry. Screens register with ReceiveDelegateArgsFunc and unregister by key with
 * RescindDelegate. Update passes each back press to handlers from the top down until one returns
 * false, unless a full-screen ad is showing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BackKeyManager : MonoBehaviour
{
    public delegate bool BackKeyPressed(string key);

    public static BackKeyManager Init;

    public bool BackKeyEnable = true;

    public class BackKeyDelegate
    {
        public BackKeyPressed Func;
        public string Key;
        public bool IsPop;
        public float TimeScale;
    }
    public List<BackKeyDelegate> Stack = new List<BackKeyDelegate>();

    private int identity;

    private void Awake()
    {
        if (Init == null)
        {
            DontDestroyOnLoad(gameObject);
            Init = this;
        }
        else if (Init != this)
        {
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    public string ReceiveDelegateArgsFunc(string key, BackKeyPressed func, bool ispop = false, float timeScale = 1f)
    {
        if (string.IsNullOrEmpty(key))
        {
            // An empty key gets a generated one, e.g. DefaultName0 and then DefaultName1.
            key = string.Format("DefaultName{0}", identity);
            identity++;
        }

        // A duplicate key returns at once without adding an entry or changing the time scale.
        if (GetDelegateFromKey(key) != null) { return key; }

        Stack.Add(new BackKeyDelegate
        {
            Key = key,
            Func = func,
            IsPop = ispop,
            TimeScale = timeScale
        });

        // The newest handler's time scale takes effect immediately.
        Time.timeScale = timeScale;

        return key;
    }

    public void RescindDelegate(string key)
    {
        if (string.IsNullOrEmpty(key)) { return; }

        // Searches from the top and removes only the last entry with this key.
        for (int i = Stack.Count - 1; i >= 0; --i)
        {
            if (Stack[i].Key == key)
            {
                Stack.RemoveAt(i);
                break;
            }
        }

        SetTimeScale();
    }

    public void SetTimeScale()
    {
        // The loop runs at most once; with an empty stack the time scale is left unchanged.
        var top = Stack.Count - 1;
        while (top >= 0)
        {
            Time.timeScale = Stack[top].TimeScale;
            break;
        }
    }

    public BackKeyDelegate GetDelegateFromKey(string key)
    {
        for (int i = 0; i < Stack.Count; ++i)
        {
            if (Stack[i].Key == key)
            {
                return Stack[i];
            }
        }

        // Null when no entry matches.
        return default(BackKeyDelegate);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape) && BackKeyEnable)
        {
            // While a full-screen ad is visible, the press goes to the ad controller instead of
            // any handler.
            if(ADController.Init.IsFullVisible)
            {
                ADController.Init.RefreshFullAd(10);
                return;
            }

            if (Stack.Count > 0)
            {
                for (int i = Stack.Count - 1; i >= 0; --i)
                {
                    // A handler returns true to let the press continue to the entry below and
                    // false to stop it; with [A, B], B returning true means A is called too.
                    if (!Stack[i].Func(Stack[i].Key))
                    {
                        break;
                    }
                }
            }
        }
    }
}

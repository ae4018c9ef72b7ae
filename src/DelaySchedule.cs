// 委托和事件_实现延迟调用
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One pending call: the realtime at which it was queued, the realtime at which it becomes due, and
/// the callback with its argument.
/// </summary>
public class ScheduleItem
{
    public float startTime;
    public float endTime;
    public Action<object> callback;
    public object parameter;
}

public class DelaySchedule : MonoBehaviour
{
    public static DelaySchedule Instance;

    private List<ScheduleItem> _items = new List<ScheduleItem>();
    
	void Awake ()
	{
	    // The newest instance wins, and an earlier one has its whole GameObject destroyed.
	    if (Instance == null)
	    {
            Instance = this;
	    }
	    else
	    {
	        Destroy(Instance.gameObject);
            Instance = this;
	    }
	}

    /// <summary>
    /// Delays use Time.realtimeSinceStartup, so they fire on schedule even while Time.timeScale is
    /// zero. A zero or negative delay fires on the next Update.
    /// </summary>
    public void StartSchedule(float delayTime, object args, Action<object> action)
    {
        ScheduleItem scheduleItem = new ScheduleItem
        {
            startTime = Time.realtimeSinceStartup,
            endTime = Time.realtimeSinceStartup + delayTime,
            callback = action,
            parameter = args
        };
        _items.Add(scheduleItem);
    }

    void Update()
    {
        for (int i = 0; _items != null && i < _items.Count; i++)
        {
            if (_items[i].endTime <= Time.realtimeSinceStartup)
            {
                // 调用委托字段
                if (_items[i].callback != null)
                {
                    _items[i].callback(_items[i].parameter);
                }
                _items.RemoveAt(i);
                // 0是因为for循环i++弥补了序号顺排
                i--;
            }
        }
    }
}

/*
 * Base for editor tools: an on/off refresh lifecycle plus an event table shared by every tool. A
 * tool stays inactive until SetActive(true). While active, BeforeRefresh resets it each frame, and
 * the first Refresh after that runs _Refresh once. Tools reach each other through the static table
 * instead of holding references. Each instance also records the handlers it added, so Clear
 * removes only its own.
 */
using System;
using System.Collections.Generic;

public abstract class ATool
{
    public bool IsActive => status != Status.None;


    public delegate object EventHandler(params object[] args);
    /// <summary>
    /// Shared by all tools: one multicast delegate per event type, built up by RegisterEvent
    /// through delegate addition.
    /// </summary>
    static readonly Dictionary<Enum, EventHandler> eventsList = new();


    public void InitOnce(params object[] args) => _InitOnce(args);

    /// <summary>
    /// 开始刷新前
    /// </summary>
    public void BeforeRefresh()
    {
        if (status == Status.None) return;
        status = Status.BeforeRefresh;
        _BeforeRefresh();
    }

    /// <summary>
    /// 刷新中
    /// </summary>
    public void Refresh()
    {
        // Skipping while Refreshing keeps _Refresh to one run per frame, even when an event
        // wrapped by LifecycleEventHandler has already triggered it.
        if (status == Status.None || status == Status.Refreshing) return;
        status = Status.Refreshing;
        _Refresh();
    }

    public void Clear()
    {
        SetActive(false);
        foreach (var eventType in events)
            TSingleton<EventManager>.Instance.RemoveEvent(eventType);
        foreach (var (eventType, handler) in ownHandlers)
        {
            if (!eventsList.TryGetValue(eventType, out var eventHadler)) continue;
            // Delegate subtraction takes out this tool's handler and leaves other tools' handlers
            // on the same type. An empty result is null, so the key is dropped.
            var rest = eventHadler - handler;
            if (rest == null) eventsList.Remove(eventType);
            else eventsList[eventType] = rest;
        }
        ownHandlers.Clear();
        events.Clear();
        _Clear();
    }

    public void SetActive(bool isActive)
    {
        // _OnEnable and _OnDisable fire only on a real change; activating an already active tool
        // just resets it to BeforeRefresh.
        if (status == Status.None && isActive) _OnEnable();
        else if (status != Status.None && !isActive) _OnDisable();
        status = isActive ? Status.BeforeRefresh : Status.None;
    }

    protected EventHandler LifecycleEventHandler(EventHandler handler)
    {
        // The wrapper ignores calls while the tool is off, and it brings the tool up to date for
        // this frame before the handler runs.
        return (args) =>
        {
            if (status == Status.None) return null;
            Refresh();
            return handler(args);
        };
    }

    protected void RegisterEvent(ToolEvent eventType, EventHandler handler)
    {
        if (eventsList.TryGetValue(eventType, out var eventHadler))
            eventsList[eventType] = eventHadler + handler;
        else eventsList.Add(eventType, handler);
        ownHandlers.Add((eventType, handler));
        if (!events.Contains(eventType)) events.Add(eventType);
    }

    protected void RemoveEvent(ToolEvent eventType)
    {
        // Removes the whole entry, so handlers that other tools added for this type go too.
        eventsList.Remove(eventType);
        ownHandlers.RemoveAll(h => h.eventType == eventType);
        events.Remove(eventType);
    }

    public static object DispatchEvent(ToolEvent eventType, params object[] args)
    {
        // Returns null both when nothing is registered and when several handlers are;
        // DispatchEvents gives one result per handler.
        if (!eventsList.TryGetValue(eventType, out var eventHadler) 
                || eventHadler.GetInvocationList().Length != 1)
            return null;
        return eventHadler(args);
    }

    public static object[] DispatchEvents(ToolEvent eventType, params object[] args)
    {
        if (!eventsList.TryGetValue(eventType, out var eventHadler)) return null;
        var eventHadlers = eventHadler.GetInvocationList();
        var results = new object[eventHadlers.Length];
        for (int i = 0; i < eventHadlers.Length; i++)
            results[i] = ((EventHandler)eventHadlers[i])(args);
        return results;
    }


    protected virtual void _InitOnce(params object[] args) { }

    protected virtual void _BeforeRefresh() { }
    protected virtual void _Refresh() { }
    protected virtual void _OnEnable() { }
    protected virtual void _OnDisable() { }
    protected virtual void _Clear() { }


    List<ToolEvent> events = new();
    readonly List<(ToolEvent eventType, EventHandler handler)> ownHandlers = new();

    Status status;

    enum Status
    {
        None,
        BeforeRefresh,
        Refreshing,
    }
}

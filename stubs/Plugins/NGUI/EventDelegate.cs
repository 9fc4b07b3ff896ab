// Stand-in for NGUI's EventDelegate (UI plug-in): a small replacement written for this project,
// not the real NGUI library. A delegate is a target and a method name (found by reflection,
// public or private, as scene wiring does) or a plain callback.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    private MonoBehaviour mTarget;
    private string mMethodName;
    private Callback mCallback;

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
    }

    public MonoBehaviour target { get { return mTarget; } }
    public string methodName { get { return mCallback != null ? mCallback.Method.Name : mMethodName; } }

    /// <summary>Runs the callback, or the named parameterless method on the target. False if there is nothing to run.</summary>
    public bool Execute()
    {
        if (mCallback != null)
        {
            mCallback();
            return true;
        }
        if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
        MethodInfo method = FindMethod(mTarget.GetType(), mMethodName);
        if (method == null) return false;
        method.Invoke(mTarget, null);
        return true;
    }

    private static MethodInfo FindMethod(Type type, string name)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (; type != null; type = type.BaseType)
        {
            foreach (MethodInfo m in type.GetMethods(flags))
            {
                if (m.Name == name && m.GetParameters().Length == 0) return m;
            }
        }
        return null;
    }

    /// <summary>Runs every delegate in the list; one removed by an earlier one while running is skipped.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate del in list.ToArray())
        {
            if (del != null && list.Contains(del)) del.Execute();
        }
    }

    /// <summary>Replaces the list's contents with the callback.</summary>
    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        EventDelegate del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }

    /// <summary>Adds the callback unless the list already holds it.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        foreach (EventDelegate del in list)
        {
            if (del != null && del.mCallback != null && del.mCallback.Equals(callback)) return del;
        }
        EventDelegate added = new EventDelegate(callback);
        list.Add(added);
        return added;
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return false;
        return list.RemoveAll(del => del != null && del.mCallback != null && del.mCallback.Equals(callback)) > 0;
    }
}

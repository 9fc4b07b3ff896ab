// Stand-in for NGUI's grid, table, spring panel and helpers (NGUITools, NGUIText, RealTime):
// a small replacement written for this project, not the real NGUI library. Nothing is drawn;
// layouts only set the children's local positions.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellHeight = 200f;
    /// <summary>The game names its cells so that name order is list order (e.g. "0_0003").</summary>
    public bool sortByName = true;

    /// <summary>Stacks the active children downwards, one cell height apart.</summary>
    public void Reposition()
    {
        List<Transform> children = NGUITools.ActiveChildren(transform, sortByName);
        for (int i = 0; i < children.Count; i++)
        {
            children[i].localPosition = new Vector3(0f, -i * cellHeight, children[i].localPosition.z);
        }
    }
}

public class UITable : MonoBehaviour
{
    public bool sortByName = true;

    /// <summary>Stacks the active children downwards, each below the previous one's widget height.</summary>
    public void Reposition()
    {
        float y = 0f;
        foreach (Transform child in NGUITools.ActiveChildren(transform, sortByName))
        {
            child.localPosition = new Vector3(0f, y, child.localPosition.z);
            UIWidget widget = child.GetComponent<UIWidget>();
            if (widget != null) y -= widget.height;
        }
    }
}

/// <summary>Moves a panel's local position towards a target over the frames that follow.</summary>
public class SpringPanel : MonoBehaviour
{
    public Vector3 target;
    public float strength = 10f;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }

    protected void Update()
    {
        Vector3 current = transform.localPosition;
        float step = 1f - (float)Math.Exp(-strength * Time.unscaledDeltaTime);
        Vector3 next = current + (target - current) * step;
        Vector3 left = target - next;
        if (Math.Abs(left.x) < 0.01f && Math.Abs(left.y) < 0.01f && Math.Abs(left.z) < 0.01f)
        {
            next = target;
            enabled = false;
        }
        transform.localPosition = next;
    }
}

public static class NGUITools
{
    /// <summary>Clones the prefab under the parent, keeping the prefab's name; local position zero, scale one.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
        go.name = prefab.name;
        if (parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localScale = new Vector3(1f, 1f, 1f);
        }
        return go;
    }

    /// <summary>Nothing is drawn or touched here, so no collider is needed: does nothing.</summary>
    public static void AddWidgetCollider(GameObject go)
    {
    }

    internal static List<Transform> ActiveChildren(Transform parent, bool sortByName)
    {
        List<Transform> list = new List<Transform>();
        foreach (Transform child in parent)
        {
            if (child.gameObject.activeSelf) list.Add(child);
        }
        if (sortByName) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        return list;
    }
}

public static class NGUIText
{
    private static readonly string[] Tags = { "-", "b", "/b", "i", "/i", "u", "/u", "s", "/s", "sub", "/sub", "sup", "/sup", "/url", "c", "/c" };

    /// <summary>Removes bracket markup: [rrggbb] and [rrggbbaa] colours, [-], [b] [i] [u] [s] [sub] [sup] [c] and their
    /// closing tags, [url=...] and [/url]. Other bracketed text stays.</summary>
    public static string StripSymbols(string text)
    {
        if (string.IsNullOrEmpty(text)) return text;
        StringBuilder sb = new StringBuilder(text.Length);
        int i = 0;
        while (i < text.Length)
        {
            if (text[i] == '[')
            {
                int close = text.IndexOf(']', i + 1);
                if (close > i && IsSymbol(text.Substring(i + 1, close - i - 1)))
                {
                    i = close + 1;
                    continue;
                }
            }
            sb.Append(text[i]);
            i++;
        }
        return sb.ToString();
    }

    private static bool IsSymbol(string inner)
    {
        string lower = inner.ToLowerInvariant();
        if (Array.IndexOf(Tags, lower) >= 0) return true;
        if (lower.StartsWith("url=")) return true;
        if (inner.Length != 6 && inner.Length != 8) return false;
        foreach (char c in inner)
        {
            if (!Uri.IsHexDigit(c)) return false;
        }
        return true;
    }
}

public static class RealTime
{
    /// <summary>Seconds since start, not scaled by Time.timeScale.</summary>
    public static float time { get { return Time.realtimeSinceStartup; } }
}

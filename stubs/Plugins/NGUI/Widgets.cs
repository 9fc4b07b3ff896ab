// Stand-in for NGUI's widgets, panel, input, toggle and button (UI plug-in): a small replacement
// written for this project, not the real NGUI library. Nothing is drawn: widgets hold their
// values (text, colour, alpha, depth, size, anchors) and the controls run their event lists.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    /// <summary>One side's anchor: the transform it follows and the pixel offset from it.</summary>
    public class AnchorPoint
    {
        public Transform target;
        public int absolute;
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint();
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint();
}

public class UIWidget : UIRect
{
    public Color color = new Color(1f, 1f, 1f, 1f);
    public int depth;
    public int width = 100;
    public int height = 100;

    /// <summary>The colour's alpha.</summary>
    public float alpha
    {
        get { return color.a; }
        set { Color c = color; c.a = value; color = c; }
    }
}

public class UIBasicSprite : UIWidget
{
    public float fillAmount = 1f;
}

public class UISprite : UIBasicSprite
{
}

public class UILabel : UIWidget
{
    public string text = "";
    public Color gradientTop = new Color(1f, 1f, 1f, 1f);
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f, 1f);
}

public class UIPanel : UIRect
{
    public float alpha = 1f;
    /// <summary>Width of the panel's clip region.</summary>
    public float width = 300f;
}

public class UIInput : MonoBehaviour
{
    public string value = "";
    public bool isSelected;
}

public class UIToggle : MonoBehaviour
{
    /// <summary>The toggle whose onChange is running.</summary>
    public static UIToggle current;

    public List<EventDelegate> onChange = new List<EventDelegate>();
    /// <summary>Toggles of one group other than 0 are radio buttons: one is on, turning it on turns the others off, and it cannot be turned off itself.</summary>
    public int group;
    private bool mValue;

    /// <summary>Setting a new value runs onChange with current set to this toggle.</summary>
    public bool value
    {
        get { return mValue; }
        set
        {
            if (mValue == value || (!value && group != 0)) return;
            if (value && group != 0)
            {
                foreach (UIToggle other in FindObjectsOfType<UIToggle>())
                {
                    if (other != this && other.group == group && other.mValue) other.Set(false);
                }
            }
            Set(value);
        }
    }

    private void Set(bool value)
    {
        mValue = value;
        UIToggle previous = current;
        current = this;
        try { EventDelegate.Execute(onChange); }
        finally { current = previous; }
    }

    /// <summary>On start the toggle tells its listeners its first value (DialogPrepareAttackItem skips that call).</summary>
    private void Start()
    {
        Set(mValue);
    }

    /// <summary>A click (or SendMessage("OnClick")) flips the value.</summary>
    private void OnClick()
    {
        if (enabled) value = !value;
    }
}

public class UIButton : MonoBehaviour
{
    /// <summary>The button whose onClick is running.</summary>
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    /// <summary>A click (or SendMessage("OnClick")) runs onClick.</summary>
    private void OnClick()
    {
        if (!enabled) return;
        UIButton previous = current;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = previous; }
    }
}

public class UIButtonScale : MonoBehaviour
{
    public float duration = 0.2f;
}

public class UIScrollView : MonoBehaviour
{
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

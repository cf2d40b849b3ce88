// Stand-in for NGUI, outside code that can't be had here: panels, widgets, labels, buttons and
// tweens, only the members that the menu calls, doing their work on the stand-in's objects. There
// are no frames, so a tween lands on its end value at once.
using System;
using UnityEngine;

public class UIRect : MonoBehaviour
{
    private float mAlpha = 1f;

    public float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Math.Clamp(value, 0f, 1f); }
    }
}

public class UIPanel : UIRect
{
}

public class UIWidget : UIRect
{
}

public class UISprite : UIWidget
{
    private float mFillAmount = 1f;

    /// <summary>
    /// Kept between 0 and 1, as NGUI keeps it.
    /// </summary>
    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Math.Clamp(value, 0f, 1f); }
    }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D;
}

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
}

public class TweenScale : MonoBehaviour
{
    public static void Begin(GameObject go, float duration, Vector3 scale)
    {
        go.transform.localScale = scale;
    }
}

public class TweenPosition : MonoBehaviour
{
    public static void Begin(GameObject go, float duration, Vector3 pos)
    {
        go.transform.localPosition = pos;
    }
}

public class TweenRotation : MonoBehaviour
{
    public static void Begin(GameObject go, float duration, Quaternion rot)
    {
        go.transform.localRotation = rot;
    }
}

// Stand-in for NGUI's widgets UIWidget, UIBasicSprite, UISprite, UI2DSprite and UILabel (plain, for running the game's scripts without the engine).
using System;
using UnityEngine;

/// <summary>
/// A widget holds what the code sets (colour, alpha, size, pivot) and draws nothing.
/// </summary>
public class UIWidget : MonoBehaviour
{
    public enum Pivot
    {
        Left,
        Center,
        Right,
    }

    private Color mColor = Color.white;
    private int mWidth = 100;
    private int mHeight = 100;
    private Pivot mPivot = Pivot.Center;

    /// <summary>Called when the width or height changes.</summary>
    public Action onChange;

    public Color color
    {
        get => mColor;
        set => mColor = value;
    }

    public float alpha
    {
        get => mColor.a;
        set
        {
            var c = mColor;
            c.a = value;
            mColor = c;
        }
    }

    public int width
    {
        get => mWidth;
        set
        {
            if (value < 0) value = 0;
            if (mWidth == value) return;
            mWidth = value;
            onChange?.Invoke();
        }
    }

    public int height
    {
        get => mHeight;
        set
        {
            if (value < 0) value = 0;
            if (mHeight == value) return;
            mHeight = value;
            onChange?.Invoke();
        }
    }

    public Pivot pivot
    {
        get => mPivot;
        set => mPivot = value;
    }
}

public class UIBasicSprite : UIWidget
{
    public enum Type
    {
        Simple,
        Filled,
    }

    public enum Flip
    {
        Nothing,
        Horizontally,
    }

    private Type mType = Type.Simple;
    private Flip mFlip = Flip.Nothing;
    private float mFillAmount = 1f;

    public Type type
    {
        get => mType;
        set => mType = value;
    }

    public Flip flip
    {
        get => mFlip;
        set => mFlip = value;
    }

    /// <summary>Fill of a filled sprite, 0 to 1.</summary>
    public float fillAmount
    {
        get => mFillAmount;
        set => mFillAmount = Mathf.Clamp01(value);
    }
}

/// <summary>A sprite from an atlas, by name.</summary>
public class UISprite : UIBasicSprite
{
    private string mSpriteName;

    public string spriteName
    {
        get => mSpriteName;
        set => mSpriteName = value;
    }

    /// <summary>
    /// The atlas entry of that name. Art is blank here, as a scene with blank art: every named
    /// sprite is there (a blank one), an empty name is not.
    /// </summary>
    public UISpriteData GetSprite(string name) => string.IsNullOrEmpty(name) ? null : new UISpriteData(name);
}

/// <summary>An atlas entry as UISprite.GetSprite hands it out (blank art: its name only).</summary>
public class UISpriteData
{
    public string name;

    public UISpriteData(string name)
    {
        this.name = name;
    }
}

/// <summary>A widget showing a Unity Sprite.</summary>
public class UI2DSprite : UIBasicSprite
{
    private Sprite mSprite;
    private Material mMaterial;

    public Sprite sprite2D
    {
        get => mSprite;
        set => mSprite = value;
    }

    public Material material
    {
        get => mMaterial;
        set => mMaterial = value;
    }
}

/// <summary>A text widget; it keeps the text and its settings and measures nothing.</summary>
public class UILabel : UIWidget
{
    public enum Overflow
    {
        ClampContent,
        ResizeFreely,
        ResizeHeight,
    }

    private string mText = "";
    private int mFontSize = 16;
    private NGUIText.Alignment mAlignment = NGUIText.Alignment.Left;
    private Color mEffectColor = Color.black;
    private Overflow mOverflow = Overflow.ClampContent;

    public string text
    {
        get => mText;
        set => mText = value ?? "";
    }

    public int fontSize
    {
        get => mFontSize;
        set => mFontSize = value;
    }

    public NGUIText.Alignment alignment
    {
        get => mAlignment;
        set => mAlignment = value;
    }

    public Color effectColor
    {
        get => mEffectColor;
        set => mEffectColor = value;
    }

    public Overflow overflowMethod
    {
        get => mOverflow;
        set => mOverflow = value;
    }
}

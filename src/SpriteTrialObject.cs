/*
 * A trial object drawn with two sprite renderers: the back one on this object and an optional
 * front one on a child named "Image". The sprite, color, disabled and greyout setters all end in
 * UpdateColors, which rebuilds the renderer colors from the stored _backColor and _frontColor
 * fields rather than reading the renderers. Activate and Disable toggle the disabled state, which
 * darkens the back sprite unless greyout is ignored. ResetTrialObject undoes fades, shrinking,
 * listeners, sprites and colors before passing on to the base reset.
 */
using QuateVia.adaptation;
using QuateVia.game;
using Prime31.GoKitLite;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SpriteTrialObject : TrialObject
{
    private SpriteRenderer m_frontSpriteRenderer;
    public SpriteRenderer m_backSpriteRenderer;
    private ItemFadeOut m_fader;
    private ItemHighlighter m_highlighter;
    private SpriteItemHighlighter m_spriteHighlighter;

    private Color _backColor;
    private Color _frontColor;
    private bool disabled;

    [Header("SpriteTrialObject")]
    public Sprite baseSprite;

    private bool _ignoreDisabledGreyout = false;

    public bool IgnoreDisabledGreyout {
        get {
            return _ignoreDisabledGreyout;
        }
        set {
            _ignoreDisabledGreyout = value;
            UpdateColors();
        }
    }

    public bool IsDisabled
    {
        get
        {
            return disabled;
        }
        set
        {
            disabled = value;
            // m_spriteHighlighter is only non-null when the highlighter is a
            // SpriteItemHighlighter. Mouse monitoring follows ItemState, not the new value.
            if (m_highlighter && m_spriteHighlighter != null) {
                m_spriteHighlighter.MonitorMouseEvents = ItemState == TrialItemState.ACTIVE;
                m_highlighter.enabled = !value;
            }
            UpdateColors();
        }
    }

    public override TrialItem Item
    {
        get { return base.Item; }
        set
        {
            base.Item = value;
            // A null item, or one with no image name, clears the front sprite, which also hides
            // its child object.
            Sprite sprite = null;
            // Load the trial specific image, if any ...
            if (value != null && !string.IsNullOrEmpty(value.Image))
            {
                sprite = QuateVia.ResourceList.Instance.GetSprite(value.Image);
            }
            FrontSprite = sprite;
        }
    }

    public Color BackSpriteColor
    {
        get { return _backColor; }
        set
        {
            _backColor = value;
            UpdateColors();
        }
    }

    public Color FrontSpriteColor
    {
        get { return _frontColor; }
        set {
            _frontColor = value;
            UpdateColors();
        }
    }

    public Sprite FrontSprite
    {
        get { return (m_frontSpriteRenderer != null) ? m_frontSpriteRenderer.sprite : null; }
        set
        {
            if (m_frontSpriteRenderer != null)
            {
                m_frontSpriteRenderer.sprite = value;
                // Only activate game object if there is a sprite ...
                m_frontSpriteRenderer.gameObject.SetActive(value != null);

                UpdateColors();
            }
        }
    }

    public Sprite BackSprite
    {
        get { return m_backSpriteRenderer.sprite; }
        set
        {
            if (m_backSpriteRenderer != null)
            {
                m_backSpriteRenderer.sprite = value;
                UpdateColors();
            }
        }
    }
    protected override void Awake()
    {
        base.Awake();
        m_backSpriteRenderer = GetComponent<SpriteRenderer>();
        m_fader = GetComponent<ItemFadeOut>();
        m_highlighter = GetComponent<ItemHighlighter>();
        m_spriteHighlighter = m_highlighter as SpriteItemHighlighter;

        // Without an "Image" child, FrontSprite reads null and its setter and the front color do
        // nothing.
        var imageTransform = transform.FindChild("Image");
        if (imageTransform != null)
            m_frontSpriteRenderer = imageTransform.GetComponent<SpriteRenderer>();

        // Seeding the stored colors from the renderers keeps their scene colors on the first
        // UpdateColors. A missing renderer gives clear.
        this._backColor = m_backSpriteRenderer != null ? m_backSpriteRenderer.color : Color.clear;
        this._frontColor = m_frontSpriteRenderer != null ? m_frontSpriteRenderer.color : Color.clear;
    }

    /// <summary>
    /// Little animation that shrinks the object away
    /// </summary>
    public override System.Collections.IEnumerator Fade()
    {
        // Shrinks the scale to zero over 1.0 with a Back ease-in. The loop then yields each frame
        // until the tween id is inactive, so a caller yielding on Fade resumes after the shrink
        // ends.
        var scaleTweenId = GoKitLite.instance.scaleTo(transform, 1.0f, Vector3.zero, false)
            .setEaseFunction(GoKitLiteEasing.Back.EaseIn).getId();

        while (GoKitLite.instance.isTweenActive(scaleTweenId))
        {
            yield return null;
        }
    }

    protected override void Disable()
    {
        IsDisabled = true;
        base.Disable();

    }

    private void UpdateColors()
    {
        if (m_backSpriteRenderer != null)
        {
            var c = _backColor;
            // Only the back color is greyed, and alpha is kept: white (1,1,1,1) becomes
            // (0.8,0.8,0.8,1).
            if (IsDisabled && !IgnoreDisabledGreyout)
            {
                // Disabled items just get a little bit of 'greyout' ...
                c = new Color(_backColor.r * 0.8f, _backColor.g * 0.8f, _backColor.b * 0.8f, _backColor.a);
            }

            m_backSpriteRenderer.color = c;
        }


        if (m_frontSpriteRenderer != null)
        {
            m_frontSpriteRenderer.color = _frontColor;
        }
    }

    protected override void Activate()
    {
        IsDisabled = false;
        base.Activate();
    }

    /// <summary>
    /// Resets the trial object.
    /// </summary>
	public override void ResetTrialObject()
    {
        m_backSpriteRenderer.enabled = true;
        if (m_fader != null)
        {
            m_fader.SetAlpha(1.0f);
            m_fader.enabled = false;
        }

        gameObject.StopPulseAnimation();
        // Restores the scale that Fade drives to zero.
        transform.localScale = Vector3.one;

        // Reset event listeners
        gameObject.RemoveEventListeners<MouseClickedEvent>();

        // Clearing Item runs the Item setter, which empties and hides the front sprite.
        Item = null;
        if (baseSprite != null)
            BackSprite = baseSprite;

        // These are written to the fields directly, so the back renderer shows white only after a
        // later setter calls UpdateColors.
        _backColor = Color.white;
        _ignoreDisabledGreyout = false;

        if (text != null)
        {
            // Keeps the text's RGB but forces full opacity, then empties the string.
            Color c = text.color;
            c.a = 1.0f;
            text.color = c;

            text.text = string.Empty;
        }

        base.ResetTrialObject();
    }
}

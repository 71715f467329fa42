/*
 * Shows one temple trial symbol as a flat sprite plus a clickable billboard copy that
 * UpdateBillboard turns to match a target's facing. SetSymbol puts the item's sprite on both
 * renderers, scales them to a fixed size and rescales the billboard collider to keep its hit area
 * constant. The Activate, Deactivate and Disable overrides toggle clickability, hover pulse, tint
 * and visibility, and ResetTrialObject clears sprites, tile, item and click listeners and hides
 * the object.
 */
using QuateVia.game;
using UnityEngine;

public class TempleTrialObject : TrialObject
{
    [SerializeField] private float symbolSizeUnits = 1.0f; // Approximately one game unit.
    [SerializeField] private float billboardSize = 1.0f;
    [SerializeField] private SpriteRenderer symbolRenderer;
    [SerializeField] private Transform symbolBillboard;
    [SerializeField] private SpriteRenderer symbolBillboardRenderer;
    [SerializeField] private Color activatedColor = Color.white;
    [SerializeField] private Color deactivatedColor = Color.white;

    /// <summary>
    /// Collider size read in Awake before SetSymbol rescales anything; SetSymbol always derives the
    /// new size from it, so repeated calls don't compound.
    /// </summary>
    private Vector3 colliderSize;
    private TempleTile tile;

    public Color BillboardColor
    {
        get
        {
            return symbolBillboardRenderer.color;
        }
        set
        {
            symbolBillboardRenderer.color = value;
        }
    }

    public TempleTile Tile
    {
        get
        {
            return tile;
        }
        set
        {
            tile = value;
            // Setting null leaves the position where it is, which ResetTrialObject relies on.
            if (tile != null) this.transform.position = tile.OriginalPos;
        }
    }

    public bool ShowSymbol
    {
        get
        {
            return symbolRenderer.gameObject.activeSelf;
        }
        set
        {
            symbolRenderer.gameObject.SetActive(value);
            symbolBillboard.gameObject.SetActive(value);
        }
    }

    public TempleGameItemDef ItemDef { get; set; }
    public void AddClickHandler(GameEventListener<MouseClickedEvent> listener)
    {
        symbolBillboard.gameObject.AddEventListener(listener);
    }

    public void RemoveClickHandlers()
    {
        symbolBillboard.gameObject.RemoveEventListeners<MouseClickedEvent>();
    }

    protected override void Awake()
    {
        base.Awake();

        colliderSize = symbolBillboard.GetComponent<BoxCollider>().size;
    }

    public void SetSymbol(TempleGameItemDef symbol)
    {
        this.ItemDef = symbol;

        symbolRenderer.sprite = symbol.sprite;
        symbolBillboardRenderer.sprite = symbol.sprite;

        // Fits the sprite's longer side to symbolSizeUnits: bounds of 2 by 4 with symbolSizeUnits
        // 1 give scale 0.25, so the symbol spans 1 unit high.
        float scale = symbolSizeUnits / Mathf.Max(symbol.sprite.bounds.size.x, symbol.sprite.bounds.size.y);
        symbolRenderer.transform.localScale = new Vector3(scale, scale, scale);
        symbolBillboard.localScale = new Vector3(scale * billboardSize, scale * billboardSize, scale * billboardSize);
        BoxCollider collider = symbolBillboard.GetComponent<BoxCollider>();
        // Dividing by the billboard's scale cancels it, so the collider's size after the
        // billboard's own scale stays equal to the captured size; with scale 0.25 and
        // billboardSize 1, the local size becomes four times colliderSize.
        collider.size = colliderSize * (1.0f / (scale * billboardSize));
        ShowSymbol = true;
    }

    public void UpdateBillboard(Transform target)
    {
        symbolBillboard.forward = target.forward;
    }

    protected override void Activate()
    {
        this.gameObject.SetActive(true);
        symbolBillboard.gameObject.SetClickable(true);
        symbolBillboard.GetComponent<HoverPulse>().enabled = true;
        BillboardColor = activatedColor;
        ShowSymbol = true;
    }

    /// <summary>
    /// Hides the symbols but leaves hover pulse and tint as they were, unlike Disable, which keeps
    /// them visible and switches to the deactivated color.
    /// </summary>
    protected override void Deactivate()
    {
        symbolBillboard.gameObject.SetClickable(false);
        ShowSymbol = false;
    }

    protected override void Disable()
    {
        symbolBillboard.gameObject.SetClickable(false);
        symbolBillboard.GetComponent<HoverPulse>().enabled = false;
        BillboardColor = deactivatedColor;
    }

    public override void ResetTrialObject()
    {
        base.ResetTrialObject();
        this.gameObject.SetActive(false);
        symbolRenderer.sprite = null;
        symbolBillboardRenderer.sprite = null;
        ShowSymbol = false;
        Tile = null;
        ItemDef = null;
        symbolBillboard.gameObject.RemoveEventListeners<MouseClickedEvent>();
    }

    public override bool IsFadeSupported()
    {
        return false;
    }
}

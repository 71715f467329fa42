using QuateVia.adaptation;
using UnityEngine;

/// <summary>
/// The object that shows one item of a trial. The item factory hands it out active and takes it
/// back with ResetTrialObject, to hand it out again.
/// </summary>
public class TrialObject : MonoBehaviour
{
    public virtual TrialItem Item { get; set; }

    protected virtual void Awake()
    {
    }

    /// <summary>Shows the item as the state asks.</summary>
    public void SetState(TrialItemState state)
    {
        if (state == TrialItemState.ACTIVE) Activate();
        else if (state == TrialItemState.INACTIVE) Deactivate();
        else Disable();
    }

    protected virtual void Activate()
    {
        gameObject.SetActive(true);
    }

    protected virtual void Deactivate()
    {
        gameObject.SetActive(false);
    }

    protected virtual void Disable()
    {
    }

    /// <summary>Forgets the item, ready to be handed out again.</summary>
    public virtual void ResetTrialObject()
    {
        Item = null;
    }

    /// <summary>Whether the object can fade out; none can by default.</summary>
    public virtual bool IsFadeSupported()
    {
        return false;
    }
}

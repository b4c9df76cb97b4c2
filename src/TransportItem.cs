using TMPro;

/// <summary>
/// Sits under a MulityChoiceItem and relays font changes to the nearest one found among its
/// parents.
/// </summary>
public class TransportItem : UIView
{
    private MulityChoiceItem parentItem;

    protected override void InitOnce()
    {
        // Looked up once; if the view is reparented later, changes still go to the old parent.
        parentItem = transform.GetComponentInParent<MulityChoiceItem>();
        base.InitOnce();
    }

    public void InTransportChange((string, TMP_FontAsset) newValue)
    {
        // The panel sends the options from its own InitOnce, before this (hidden, so never awakened)
        // view has run InitOnce; the parent is then looked up here.
        parentItem = parentItem ?? transform.GetComponentInParent<MulityChoiceItem>();
        parentItem.InTransportChange(newValue);
    }
}

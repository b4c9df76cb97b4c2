/*
 * Draws one enemy card, used both as a read-only entry in a catalog and as an editable entry in a
 * spawn queue. The owner passes a Package as the data packet. Init applies it to an EnemyIconVM
 * that drives the icon and count, and user actions are reported back through the package's
 * callbacks. Editable cards show a remove button on hover and a count input on click, and they can
 * be dragged sideways. While dragging, a placeholder holds the card's slot and the owner moves it;
 * on drop the card takes the placeholder's index and reports the old and new indices.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EnemyCard : UIView, IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Data packet supplied by the opening view; count is applied only when editable is true, and
    /// every callback may be null.
    /// </summary>
    public class Package
    {
        public int id;
        public int count = 1;
        public bool editable;
        public Action<UIView> removeCardCB;
        public Action clickCB;
        public Action<UIView, int> changeCountCB;
        public Action<UIView, Transform> dragCB;
        public Action<int, int> endDragCB;
    }

    private EnemyIconVM enemyIconVM;

    private GameObject num;
    private GameObject input;
    private GameObject removeBtn;

    private Package args;

    /// <summary>
    /// Set for the length of a drag so the click that ends a drag does not also open the count
    /// input.
    /// </summary>
    private bool isDraging = false;
    private Transform placeHolder;
    /// <summary>
    /// Sibling index the card had when the drag began, reported with the final index in endDragCB.
    /// </summary>
    private int oldIndex;

    protected override void InitOnce()
    {
        enemyIconVM = GetComponent<EnemyIconVM>();
        BindImageToValue("EnemyIcon/Image", enemyIconVM.Icon);
        this.BindTMPTextToValue("EnemyIcon/Image-Num/Text (TMP)", enemyIconVM.Count);
        this.TwoWayBindValueToInputField("InputField", enemyIconVM.Count);

        // Submitting hides the input again and passes the count from the two-way-bound view model,
        // not the raw string.
        BindEventToInputFieldSubmit("InputField", (str) =>
        {
            input.SetActive(false);
            args?.changeCountCB?.Invoke(this, enemyIconVM.Count.Value);
        });

        BindEventToButton("EditorButton-Remove", () =>
        {
            if (args == null) { return; }
            args.removeCardCB?.Invoke(this);
        });

        // An empty path binds the click to the card's own root.
        BindEventToButton("", () =>
        {
            if (isDraging || args == null) { return; }
            if (args.editable) 
            {
                input.SetActive(true);
            }
            args.clickCB?.Invoke();
        });

        num = GetUIComponent<GameObject>("EnemyIcon/Image-Num");
        input = GetUIComponent<GameObject>("InputField");
        removeBtn = GetUIComponent<GameObject>("EditorButton-Remove");
    }
    protected override void Init()
    {
        // Init casts Datapacket to Package, so every opener must pass a Package.
        args = (Package)Datapacket;

        enemyIconVM.UpdateIcon(args.id);

        // The count badge is shown only on editable cards; catalog cards have no count.
        num.SetActive(args.editable);
        input.SetActive(false);
        removeBtn.SetActive(false);
        if (args.editable) 
        {
            enemyIconVM.Count.Value = args.count;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (args != null && args.editable)
        {
            removeBtn.SetActive(true);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (args != null && args.editable)
        {
            removeBtn.SetActive(false);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (args == null || args.editable == false) { return; }

        isDraging = true;

        // The placeholder is inserted at the card's old index so the layout keeps the gap. The
        // card is then moved to its grandparent so it can follow the pointer without being laid
        // out by the list.
        oldIndex = transform.GetSiblingIndex();
        GameObject phGo = new GameObject("PlaceHolder");
        phGo.AddComponent<RectTransform>().sizeDelta = new Vector2(30, 20);
        placeHolder = phGo.transform;
        placeHolder.SetParent(transform.parent, false);
        placeHolder.SetSiblingIndex(oldIndex);

        transform.SetParent(transform.parent.parent);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (args == null || args.editable == false) { return; }

        Vector2 localPosition;
        // The pointer is converted into the grandparent's local space and only x is applied, so
        // the card moves along the row only.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent as RectTransform, eventData.position, UIManager.Instance.UICamera, out localPosition);
        (transform as RectTransform).SetAnchoredPositionX(localPosition.x);

        // The owner decides whether to move the placeholder, based on the card's new position.
        args.dragCB?.Invoke(this, placeHolder);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (args == null || args.editable == false) { return; }

        isDraging = false;

        // The card goes back into the placeholder's parent at the placeholder's index, which the
        // drag callback may have changed. The placeholder is then destroyed so only cards remain
        // as children.
        transform.SetParent(placeHolder.parent);

        int currentIndex = placeHolder.GetSiblingIndex();
        transform.SetSiblingIndex(currentIndex);

        Destroy(placeHolder.gameObject);

        args.endDragCB?.Invoke(oldIndex, currentIndex);
    }

}

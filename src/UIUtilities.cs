using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Small helpers shared by the views: pointer-over-UI tests, click detection, TMP fonts and gray
/// images.
/// </summary>
public static class UIUtilities
{
    /// <summary>
    /// True when a UI element under the current event system lies at the given screen position.
    /// Without an event system nothing counts as UI.
    /// </summary>
    public static bool IsPointerOverUIObject(Vector3 screenPos)
    {
        EventSystem eventSystem = EventSystem.current;
        if (eventSystem == null)
        {
            return false;
        }

        PointerEventData pointerData = new PointerEventData(eventSystem);
        pointerData.position = new Vector2(screenPos.x, screenPos.y);
        List<RaycastResult> results = new List<RaycastResult>();
        eventSystem.RaycastAll(pointerData, results);
        return results.Count > 0;
    }

    /// <summary>
    /// True on the frame the left mouse button goes down, unless the pointer is over UI, so a
    /// click on a button does not also reach the scene behind it.
    /// </summary>
    public static bool CheckClick()
    {
        return Input.GetMouseButtonDown(0) && !IsPointerOverUIObject(Input.mousePosition);
    }

    /// <summary>
    /// Switches the text to the given font; a null text or font leaves the text as it is.
    /// </summary>
    public static void UpdateTMPTextFont(TMP_Text text, TMP_FontAsset fontAsset)
    {
        if (text == null || fontAsset == null)
        {
            return;
        }
        if (text.font != fontAsset)
        {
            text.font = fontAsset;
        }
    }

    /// <summary>
    /// Tints the Image on the object gray, or back to white; the alpha is kept.
    /// </summary>
    public static void SetImageGray(GameObject imageObject, bool isGray)
    {
        if (imageObject == null)
        {
            return;
        }
        Image image = imageObject.GetComponent<Image>();
        if (image == null)
        {
            return;
        }
        Color color = isGray ? Color.gray : Color.white;
        color.a = image.color.a;
        image.color = color;
    }
}

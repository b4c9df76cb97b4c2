/*
 * The EventSystem calls each handler method here when a pointer acts on this object, and each one
 * invokes its matching UnityEvent. The pointer data is dropped, so listeners cannot tell which
 * button or position caused the event.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Passes the pointer events its object receives on to UnityEvents, so views can listen with
/// parameterless methods.
/// </summary>
public class PointerEventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    /// <summary>
    /// Each event is created here, so Invoke works even when no listener was wired up.
    /// </summary>
    public UnityEvent OnPointerEnterHandler = new UnityEvent();
    public UnityEvent OnPointerExitHandler = new UnityEvent();
    public UnityEvent OnPointerDownHandler = new UnityEvent();
    public UnityEvent OnPointerUpHandler = new UnityEvent();
    public UnityEvent OnClickHandler = new UnityEvent();

    public void OnPointerEnter(PointerEventData eventData)
    {
        OnPointerEnterHandler.Invoke();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        OnPointerExitHandler.Invoke();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        OnPointerDownHandler.Invoke();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        OnPointerUpHandler.Invoke();
    }

    /// <summary>
    /// The EventSystem sends this after the release, and only when the press and the release land
    /// on the same object.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        OnClickHandler.Invoke();
    }
}

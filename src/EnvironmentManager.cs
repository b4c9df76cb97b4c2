/*
 * Scene singleton that, on each frame where UIUtilities.CheckClick passes, casts a ray from the
 * main camera through the mouse onto the Interactive layer. It then calls Click on the IClickable
 * of whatever collider is hit.
 */
using UnityEngine;

public class EnvironmentManager : TSceneSingleton<EnvironmentManager>
{
    public void Init()
    {

    }

    public void Clear()
    {

    }

    private void Update()
    {
        UpdateClick();
    }

    private void UpdateClick()
    {
        if (!UIUtilities.CheckClick())
        {
            return;
        }
        Ray ray = TMonoSingleton<CameraController>.Instance.MainCamera.ScreenPointToRay(Input.mousePosition);
        // Shifts the layer index into a bit mask so that the raycast hits only that layer.
        int mask = 1 << LayerMask.NameToLayer("Interactive");
        RaycastHit hitObj;
        if (Physics.Raycast(ray, out hitObj, float.PositiveInfinity, mask))
        {
            // Looks only on the hit collider's own GameObject, not its parents.
            var clickable = hitObj.collider.GetComponent<IClickable>();
            clickable.Click();
        }
    }
}

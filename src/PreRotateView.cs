/*
 * Cycles the editor's pre-rotation angle in 90 degree steps and turns the Sign icon to match.
 */
using UnityEngine;
using LY;
public class PreRotateView : MonoBehaviour
{
    private Transform Sign;
    private void Awake()
    {
        Sign=GameFunction.GetGameObjectInChildrenByName(gameObject, "Sign").transform;
    }

    public void Btn_PreRotate()
    {
        //全局模式切换
        TSceneSingleton<TerrainEditManager>.Instance.PreRotateAngle += 90;
        // Wraps at a full turn, so the angle goes 0, 90, 180, 270 and back to 0; only exactly 360
        // is caught.
        if (TSceneSingleton<TerrainEditManager>.Instance.PreRotateAngle == 360)
        {
            TSceneSingleton<TerrainEditManager>.Instance.PreRotateAngle = 0;
        }
        Sign.Rotate(Vector3.forward, 90);
    }
}

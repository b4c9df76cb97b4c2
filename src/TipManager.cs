/*
 * Shows short floating messages. AddTip spawns a TipView prefab at StartPoint with the given text,
 * and a coroutine holds it, fades it while moving it toward EndPoint, then destroys it.
 */
using System.Collections; 
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LY;
public class TipManager : TSceneSingleton<TipManager>
{
    private GameObject TipView;
    private Transform startPoint;
    private Transform endPoint;
    protected override void Awake()
    {
        base.Awake();
        TipView = Resources.Load<GameObject>("Prefabs/TerrainEdit/UI/TipView");
        startPoint = GameFunction.GetGameObjectInChildrenByName(gameObject, "StartPoint").transform;
        endPoint = GameFunction.GetGameObjectInChildrenByName(gameObject, "EndPoint").transform;
    }
    public void AddTip(string text)
    {
        GameObject tip = GameObject.Instantiate(TipView);
        // Parented without keeping world position, then moved to the start point in world space.
        tip.transform.SetParent(transform, false);
        tip.transform.position= startPoint.position;
        tip.GetComponentInChildren<Text>().text = text;
        StartCoroutine( IE_Show(tip));
    }
    IEnumerator IE_Show(GameObject tip)
    {
        float Timer = 0;
        Text text = tip.GetComponentInChildren<Text>();
        Image img=tip.GetComponentInChildren<Image>();   
        Color originColor_text = text.color;
        Color originColor_Img = img.color;
        // Realtime waits and unscaled delta time keep tips running when Time.timeScale is 0; each
        // tip lives for a 0.3 s hold plus a 0.35 s fade.
        yield return new WaitForSecondsRealtime(0.3f);
        while (Timer < 0.35f)
        {
            Timer += Time.unscaledDeltaTime;
            // rate runs from 0 to 1, for example 0.5 at Timer 0.175; the last step may pass 1,
            // which Color.Lerp and Vector3.Lerp clamp.
            float  rate= Timer / 0.35f;
            text.color = Color.Lerp(originColor_text, GameFunction.Transparent,rate);
            img.color= Color.Lerp(originColor_Img, GameFunction.Transparent, rate);
            tip.transform.position = Vector3.Lerp(startPoint.position, endPoint.position, GameFunction.smoothLerp(rate));
            yield return null;
        }
        Destroy(tip);
    }
}

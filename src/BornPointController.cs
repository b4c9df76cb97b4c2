/*
 * Drives the look of a born point marker. Awake reads this level's BornPointParams and tints and
 * orients the child mesh. SetInActive scales the marker up and starts a looping alpha pulse. Stop
 * ends the pulse, tweens the shader offset down and plays an effect when done. Close scales the
 * marker to zero.
 */
using UnityEngine;
using EasyTweener;

public class BornPointController : MonoBehaviour
{
    private Material material;
    private Tween TransformTween;
    private Tween AlphaTween;
    private bool isActive;

    private float alpha;
    private BornPointParams ThisBornPointParams;
    private void Awake()
    {
        MeshRenderer meshRenderer= GetComponentInChildren<MeshRenderer>();
        material = meshRenderer.material;
        // The record key is the current level index plus one, so level index 0 reads record 1.
        ThisBornPointParams = TSingleton<CfgManager>.Instance.GetTable<BornPointParamsTable>().GetRecord(TMonoSingleton<LevelManager>.Instance.CurrentLevelIndex + 1);
        Vector3 BornPointColor = ThisBornPointParams.BornPointColor;
        // Points the mesh along the configured Forward with world up as the up axis.
        meshRenderer.transform.rotation = Quaternion.LookRotation(ThisBornPointParams.Forward, new Vector3(0, 1, 0));
        // The Vector3 is read as RGB, and the three-argument Color keeps alpha at 1.
        material.SetColor("_Color", new Color(BornPointColor.x, BornPointColor.y, BornPointColor.z));
    }

    public void SetInActive()
    {
        isActive = true;
        transform.DoScale(new Vector3(1, 1, 1), 0.1f);
        // This fallback looks on this object's own MeshRenderer, while Awake used a child's.
        if (material == null)
        {
            material = GetComponent<MeshRenderer>().material;
        }
        material.SetFloat("_Offset", ThisBornPointParams.FlyOffset);
        // The pulse starts from MinAlpha and tweens toward 1 over 1 second on the
        // BornPointPingpong curve.
        alpha = ThisBornPointParams.MinAlpha;
        AlphaTween = ValueTween.To(() => alpha, (v) =>
        {
            alpha = v;
            material.SetFloat("_Alpha", alpha);
        }, 1, 1, TweenMode.Custom).SetCustomCurve("BornPointPingpong").SetIsUnscaleTime(true).SetLoopTimes(-1);
    }

    public void Stop()
    {
        // Only SetInActive sets the flag and only Close clears it, so Stop does nothing after
        // Close or before any SetInActive.
        if (!isActive)
        {
            return;
        }
        // Starts the drop from the offset the shader holds now rather than the configured
        // FlyOffset.
        float position = material.GetFloat("_Offset");
        TransformTween?.Stop();
        AlphaTween?.StopImmediately();
        ValueTween.To(() => position, (v) =>
        {
            position = v;
            material.SetFloat("_Offset", position);
        }, 0.01f, 0.2f, TweenMode.Custom, onFinishedStop).SetCustomCurve("DropDown").SetIsUnscaleTime(false);
        // Leaves the marker fully opaque once the pulse has been stopped.
        material.SetFloat("_Alpha", 1);
    }
    public void Close()
    {
        isActive = false;
        transform.DoScale(new Vector3(0, 0, 0), 0.1f);
    }
    private void onFinishedStop()
    {
        TSceneSingleton<EffectManager>.Instance.Play(1020, transform.position, null);
    }
    private void Start()
    {
        
    }

    private void Update()
    {
    }
}

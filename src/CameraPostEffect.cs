using RealScene.Photography;
using UnityEngine;

/// <summary>
/// Brightness post effect of the interface camera. The material is made from briSatConShader, and
/// its _Brightness follows the brightness setting of DataArchive.
/// </summary>
public class CameraPostEffect : PostEffectsBase
{
    public Shader briSatConShader;

    private Material briSatConMaterial;

    /// <summary>
    /// Null while the shader is missing or unsupported.
    /// </summary>
    private Material material
    {
        get
        {
            briSatConMaterial = CheckShaderAndCreateMaterial(briSatConShader, briSatConMaterial);
            return briSatConMaterial;
        }
    }

    /// <summary>
    /// Starts from the current settings, as the other setting listeners do; BrightnessEvent keeps
    /// it current afterwards.
    /// </summary>
    protected override void OnStart()
    {
        SetBrightness(TSingleton<DataArchive>.Instance.SettingData.Brightness);
        TSingleton<EventManager>.Instance.AddEventListener<float, float>(DataArchiveEvent.BrightnessEvent, OnBrightnessChanged);
    }

    private void OnDestroy()
    {
        TSingleton<EventManager>.Instance.RemoveEventListener<float, float>(DataArchiveEvent.BrightnessEvent, OnBrightnessChanged);
    }

    private void OnBrightnessChanged(float oldValue, float newValue)
    {
        SetBrightness(newValue);
    }

    private void SetBrightness(float value)
    {
        if (material != null)
        {
            material.SetFloat("_Brightness", value);
        }
    }
}

/*
 * Particle effect built on EffectBase. Play restarts the particle system, FadeOut lets emitted
 * particles finish, and Stop clears them. Both FadeOut and Stop recycle through the base.
 */
using UnityEngine;

/// <summary>
/// 特效类型：粒子特效
/// </summary>
public class ParticleEffect : EffectBase
{
    private ParticleSystem PS;

    private void Awake()
    {
        PS = GetComponent<ParticleSystem>();
    }

    public override void Play()
    {
        base.Play();
        // Stopping first makes Play restart a system that may still be running.
        PS.Stop();
        PS.Play();
    }

    public override void FadeOut()
    {
        base.FadeOut();
        //粒子停止方法,所有已经发出的保留，不再发出新的
        PS.Stop(true, ParticleSystemStopBehavior.StopEmitting);
    }

    public override void Stop()
    {
        base.Stop();
        //粒子停止方法,所有粒子删除
        PS.Stop(true,ParticleSystemStopBehavior.StopEmittingAndClear);
    }
}

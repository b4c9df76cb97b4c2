/*
 * Binding script for the Treeman timeline. It runs on unscaled time, so it still plays when
 * Time.timeScale is 0. Set binds data[0], data[1] and data[2], as Animators, to the "Animation",
 * "Position" and "Camera" tracks.
 */
using UnityEngine;
using UnityEngine.Playables;

public class TreemanShow : ITimeline
{
    public DirectorUpdateMode UpdateMode => DirectorUpdateMode.UnscaledGameTime;

    public void Set(PlayableDirector playable, params object[] data)
    {
        if (playable == null || data == null || data.Length == 0)
        {
            return;
        }

        // An argument that is not an Animator becomes null through the as cast, so null is bound
        // to that track.
        Animator anim = data[0] as Animator;
        Animator pos = data[1] as Animator;
        Animator cam = data[2] as Animator;

        TimelineManager.SetBinding(playable, "Animation", anim);
        TimelineManager.SetBinding(playable, "Position", pos);
        TimelineManager.SetBinding(playable, "Camera", cam);
    }
}

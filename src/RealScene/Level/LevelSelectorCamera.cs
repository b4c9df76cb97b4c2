/*
 * A level selection camera mode. Init snaps the camera to a given transform's pose. While the mode
 * is enabled, a move-to-target event smoothly tweens the camera over one second to another
 * transform's position and rotation. The listener is removed on disable.
 */
using EasyTweener;
using RealScene.Photography;
using UnityEngine;
using UnityEngine.Events;

namespace RealScene.Level
{
    [System.Serializable]
    public class LevelSelectorCamera : CameraBase
    {
        [SerializeField]
        private AnimationCurve autoMoveCurve;
        [SerializeField]
        private float autonMoveTime;
        protected override void _OnEnable()
        {
            TSingleton<EventManager>.Instance.AddEventListener(CameraEvent.LevelSelectorCamera_MoveToTarget, (Transform args) =>
            {
                Transform targetOri = args;
                // Stops every coroutine on the controller so none keeps moving the camera during
                // the tween.
                TMonoSingleton<CameraController>.Instance.StopAllCoroutines();
                Self.transform.DoTranslate(targetOri.position, 1f, EasyTweener.TweenMode.Smooth, null);
                Self.transform.DoRotation(targetOri.rotation, 1f, EasyTweener.TweenMode.Smooth, (UnityAction)null);
                return true;
            });
        }

        protected override void _OnDisable()
        {
            TSingleton<EventManager>.Instance.RemoveEvent(CameraEvent.LevelSelectorCamera_MoveToTarget);
        }
        public override void Init(params object[] args)
        {
            // args[0] must be a Transform whose pose the camera copies before the base Init runs.
            Transform ori = (Transform)args[0];
            Self.transform.position = ori.position;
            Self.transform.rotation = ori.rotation;
            base.Init(args);
        }
    }
}

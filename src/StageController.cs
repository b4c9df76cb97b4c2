/*
 * Stages a close-up of one enemy. When a show starts, it disables the enemy's controller, saves
 * its pose, moves it to a display point under BlockRoot and switches to a focus camera. Once the
 * camera reports done, BlockRoot slides up and the enemy spins. When the show ends, the camera,
 * pose, BlockRoot position and controller are restored and the spin is stopped; the CameraDone
 * listener exists only between start and end of a show.
 */
using EasyTweener;
using UnityEngine;
using RealScene.Level;

public class StageController : MonoBehaviour
{
    /// <summary>
    /// Pose saved before the enemy is moved, so StageResume can put it back under its original
    /// parent.
    /// </summary>
    struct PositionPacket
    {
        public Vector3 pos;
        public Transform parent;
        public Quaternion rotation;
    }

    Vector3 CameraPosition;
    Quaternion CameraRotation;

    Vector3 EnemyPosition;
    Transform BlockRoot;
    Quaternion EnemyRotation;

    PositionPacket EnemyPacket;

    private Vector3 BlockRootTargetPosition;
    private Vector3 BlockRootNormalPosition;

    Transform PresentEnemy;
    EnemyController PresentEnemyController;

    private Tween EnemyTween;

    // Start is called before the first frame update
    void Start()
    {
        BlockRoot = transform.Find("BlockRoot");
        Transform enemyPositionTra = transform.Find("BlockRoot/EnemyPosition");
        Transform cameraTra = transform.Find("Camera");

        CameraPosition = cameraTra.position;
        CameraRotation = cameraTra.rotation;
        // The child camera only marks the focus pose: its position and rotation are cached and the
        // object is hidden.
        cameraTra.gameObject.SetActive(false);
        EnemyPosition = enemyPositionTra.position;
        EnemyRotation = enemyPositionTra.rotation;

        // A point 0.7 local units above BlockRoot's origin, converted to world space so the tween
        // target follows BlockRoot's rotation and scale.
        BlockRootTargetPosition = BlockRoot.TransformPoint(new Vector3(0, 0.7f, 0));
        BlockRootNormalPosition = BlockRoot.position;

        TSingleton<EventManager>.Instance.AddEventListener<EnemyController>(UIEvent.EnemyShowStart, StageShow);
        TSingleton<EventManager>.Instance.AddEventListener(UIEvent.EnemyShowEnd, StageResume);
    }

    private void StageShow(EnemyController controller)
    {
        PresentEnemyController = controller;
        PresentEnemy = PresentEnemyController.transform;
        controller.enabled = false;

        EnemyPacket = new PositionPacket
        {
            pos = PresentEnemy.position,
            parent = PresentEnemy.parent,
            rotation = PresentEnemy.rotation
        };

        PresentEnemy.position = EnemyPosition;
        PresentEnemy.rotation = EnemyRotation;
        PresentEnemy.parent = BlockRoot;

        TMonoSingleton<CameraController>.Instance.Init<FocusCamera>
            (CameraPosition, CameraRotation, 0.5f);
        TMonoSingleton<CameraController>.Instance.Use<FocusCamera>();

        // Added for each show and removed in StageResume, so the raise and spin happen once per
        // show.
        TSingleton<EventManager>.Instance.AddEventListener(
            UIEvent.EnemyShowCameraDone,
            CameraDone);
    }
    private void StageResume()
    {
        TMonoSingleton<CameraController>.Instance.Use<LevelCamera>();

        if (PresentEnemy != null)
        {
            PresentEnemy.position = EnemyPacket.pos;
            PresentEnemy.rotation = EnemyPacket.rotation;
            PresentEnemy.parent = EnemyPacket.parent;
        }

        BlockRoot.position = BlockRootNormalPosition;

        TSingleton<EventManager>.Instance.RemoveEventListener(
            UIEvent.EnemyShowCameraDone,
            CameraDone);
        PresentEnemyController.enabled = true;

        if (EnemyTween != null)
        {
            EnemyTween.Stop();
            EnemyTween = null;
        }
    }
    private void CameraDone()
    {

        BlockRoot.DoTranslate(BlockRootTargetPosition, 0.1f, TweenMode.Custom)
            .SetIsUnscaleTime(true)
            .SetCustomCurve("EnemyImageAppear");

        // A -360 degree turn about the Y axis over 20 seconds, with loop count -1 and unscaled
        // time; StageResume stops it.
        EnemyTween = PresentEnemy
            .DoRotation(-360, new Vector3(0, 1, 0), 20.0f)
            .SetLoopTimes(-1).SetIsUnscaleTime(true);
    }

    private void OnDisable()
    {
        TSingleton<EventManager>.Instance.RemoveEventListener<EnemyController>(UIEvent.EnemyShowStart, StageShow);
        TSingleton<EventManager>.Instance.RemoveEventListener(UIEvent.EnemyShowEnd, StageResume);
    }

    // Update is called once per frame
    void Update()
    {

    }
}

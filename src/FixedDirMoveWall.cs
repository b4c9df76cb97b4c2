/*
 * Turns a track wall's model to face its travel direction, recomputing the heading whenever the
 * base class picks a new target cell and rotating by the rounded yaw difference.
 */
using UnityEngine;

public class FixedDirMoveWall : MoveWallBase
{
    private Vector3 curDir;
    public override void Init()
    {
        base.Init();
        curDir = new Vector3(targetPos.x - curPos.x, 0, targetPos.y - curPos.y).normalized;
    }

    protected override void OnMoveNextTrack()
    {
        base.OnMoveNextTrack();
        ChangeDir();
    }

    private void ChangeDir()
    {
        var nextDir = new Vector3(targetPos.x - curPos.x, 0, targetPos.y - curPos.y).normalized;
        // Straight or reversing moves keep the current facing, so only the stored heading changes.
        if (nextDir == curDir || nextDir == -curDir) // 0 or 180
        {
            curDir = nextDir;
            return;
        }
        // Example: from (1,0,0) to (0,0,1) about Vector3.up the signed angle is -90, so the wall
        // turns -90 degrees.
        var angle = Mathf.RoundToInt(Vector3.SignedAngle(curDir, nextDir, Vector3.up));
        transform.Rotate(Vector3.up, angle);
        curDir = nextDir;
    }
}

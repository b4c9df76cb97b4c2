/// <summary>
/// Sources of a frame's movement; FrameMovement keys its totals by the int value.
/// </summary>
public enum MovementType
{
    Transform,
    Camera,
    Player,
    Wall
}

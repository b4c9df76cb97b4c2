/// <summary>
/// Camera modes of the level editor. Null is the default, meaning no mode was saved yet.
/// </summary>
public enum CameraMode
{
    Null,
    Restrictive,
    Free
}

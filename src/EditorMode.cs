/// <summary>
/// Modes of the level editor.
/// </summary>
public enum EditorMode
{
    Edit,
    Test
}

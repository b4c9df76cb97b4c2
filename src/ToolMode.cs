/// <summary>
/// Tools of the old terrain editor.
/// </summary>
public enum ToolMode
{
    Normal,
    Brush,
    Eraser,
    Select,
    EndPoint,
    DeleteLine,
    AddLine
}

/*
 * Builds one instance of each editing tool and keys them by ToolMode, so the same tool objects and
 * their markers are reused whenever a mode is switched.
 */
using System.Collections.Generic;

public class ToolManager : TSingleton<ToolManager>
{
    public Dictionary<ToolMode, EditToolBase> Dic_Tool = new Dictionary<ToolMode, EditToolBase>();

    ToolManager()
    {
        // Init runs only once, from the singleton's constructor. Calling it again makes
        // Dictionary.Add throw on the existing keys.
        Init();
    }

    public void Init()
    {
        Dic_Tool.Add(ToolMode.Normal, new NormalTool());
        Dic_Tool.Add(ToolMode.Brush, new BrushTool());
        Dic_Tool.Add(ToolMode.Eraser, new EraserTool());
        Dic_Tool.Add(ToolMode.Select, new SelectTool());
        Dic_Tool.Add(ToolMode.EndPoint, new EndPointTool());
        Dic_Tool.Add(ToolMode.DeleteLine, new DeleteLineTool());
        Dic_Tool.Add(ToolMode.AddLine, new AddLineTool());
    }
}

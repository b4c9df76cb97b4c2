/*
 * Draws grid hints in the editor: a tinted quad over the cell under the cursor and, on request,
 * LineRenderer lines outlining the map's cells. Each refresh asks CursorTool for the hovered
 * position and hides the quad when there is none. Otherwise it colours the quad valid unless a
 * tool answering GridTipsTool_CheckGridValid replies false. GridTipsArgs, passed as the first init
 * argument, supplies the colours, line material and width. The quad is built once in _InitOnce,
 * while lines are created under one root object only when DrawGrids is dispatched, and enable or
 * disable shows or hides them.
 */
using UnityEngine;

[System.Serializable]
public class GridTipsArgs
{
    public Material lineMaterial;
    [Header("网格设置")]
    public Color gridQuadColor_valid;
    public Color gridQuadColor_invalid;
    [Header("线框设置")]
    public float lineWidth = .03f;
}

public class GridTipsTool : ATool
{
    private GameObject lineRoot;
    private Transform gridQuad;
    private Material gridQuadMaterial;

    private GridTipsArgs args;

    protected override void _InitOnce(params object[] args)
    {
        this.args = (GridTipsArgs)args[0];

        GenerateGridTips();

        RegisterEvent(ToolEvent.GridTipsTool_DrawGrids, LifecycleEventHandler(DrawMapGrids));
    }

    protected override void _OnEnable()
    {
        lineRoot?.SetActive(true);
    }

    protected override void _OnDisable()
    {
        // _OnEnable does not show the quad again; the next _Refresh decides from the cursor
        // position.
        gridQuad.gameObject.SetActive(false);

        lineRoot?.SetActive(false);
    }

    protected override void _Refresh()
    {
        Vector3? gridPosition = (Vector3?)DispatchEvent(ToolEvent.CursorTool_GetCurrGridPosition);

        //更新网格提示
        bool gridQuadValid = gridPosition != null && ((Vector3)gridPosition).IsValid();
        gridQuad.gameObject.SetActive(gridQuadValid);
        if (gridQuadValid)
        {
            gridQuad.position = (Vector3)gridPosition;
            Color color = args.gridQuadColor_valid;
            // DispatchEvents collects every listener's reply. Null replies are skipped, so only an
            // explicit false turns the quad to the invalid colour; for example, replies {true,
            // null, false} give invalid.
            var response = DispatchEvents(ToolEvent.GridTipsTool_CheckGridValid);
            if (response != null)
            {
                foreach (bool? item in response)
                {
                    if (item != null && !(bool)item)
                    {
                        color = args.gridQuadColor_invalid;
                        break;
                    }
                }
            }
            // _Color is the tint property of the legacy transparent diffuse shader, so the
            // colour's alpha sets how see-through the quad is.
            gridQuadMaterial.SetColor("_Color", color);
        }
    }


    private object DrawMapGrids(params object[] args)
    {
        (int x, int z) = ((int x, int z))DispatchEvent(ToolEvent.MapTool_GetMapSize);
        // Corners sit around the world origin. With x = 2, z = 3 and half size h, p1 is (-3h, 0,
        // 2h) and p3 is (3h, 0, -2h).
        Vector3 p1 = new Vector3(-z, 0, x) * Grid.HalfSize;
        Vector3 p2 = new Vector3(z, 0, x) * Grid.HalfSize;
        Vector3 p3 = new Vector3(z, 0, -x) * Grid.HalfSize;
        Vector3 p4 = new Vector3(-z, 0, -x) * Grid.HalfSize;

        // The outline is one closed loop through the four corners in order.
        DrawLine(new Vector3[] { p1, p2, p3, p4 }, true);
        // Draws x - 1 inner lines parallel to p1–p2, stepped toward -Z, then z - 1 lines parallel
        // to p1–p4, stepped toward +X. Each dispatch adds new lines, and lines from earlier calls
        // remain under lineRoot.
        for (int i = 1; i < x; i++)
        {
            DrawLine(new Vector3[] { p1 + (Vector3.back * Grid.Size) * i, p2 + (Vector3.back * Grid.Size) * i }, false);
        }
        for (int i = 1; i < z; i++)
        {
            DrawLine(new Vector3[] { p1 + (Vector3.right * Grid.Size) * i, p4 + (Vector3.right * Grid.Size) * i }, false);
        }
        return null;
    }

    private void DrawLine(Vector3[] points, bool loop)
    {
        // Created lazily, so _OnEnable's and _OnDisable's null-conditionals cope with grids not
        // yet drawn.
        if (lineRoot == null)
        {
            lineRoot = new GameObject("LineRoot");
        }

        // Each line gets its own GameObject with one LineRenderer under the shared root, which the
        // enable and disable handlers toggle as a group.
        GameObject line = new GameObject("Line");
        line.transform.SetParent(lineRoot.transform);
        LineRenderer lineRenderer = line.AddComponent<LineRenderer>();
        lineRenderer.startWidth = lineRenderer.endWidth = args.lineWidth;
        lineRenderer.material = args.lineMaterial;
        lineRenderer.loop = loop;

        lineRenderer.positionCount = points.Length;
        lineRenderer.SetPositions(points);

    }
    private void GenerateGridTips()
    {
        gridQuad = new GameObject("Grid Quad").transform;

        // 添加 MeshRenderer 组件
        MeshRenderer quadRenderer = gridQuad.gameObject.AddComponent<MeshRenderer>();
        // Shader.Find looks the shader up by name, so it must be available at runtime; queue 3000
        // is Unity's transparent queue, drawn after opaque geometry.
        quadRenderer.sharedMaterial = new Material(Shader.Find("Legacy Shaders/Transparent/Diffuse"));
        gridQuadMaterial = quadRenderer.sharedMaterial;
        gridQuadMaterial.renderQueue = 3000;

        // 添加 MeshFilter 组件
        MeshFilter quadMeshFilter = gridQuad.gameObject.AddComponent<MeshFilter>();

        // 创建四边形 Mesh
        Mesh quadMesh = new Mesh();
        // Corners come from Vector3Ext directions scaled by Grid.HalfSize around the object's
        // origin, which _Refresh places at the grid position.
        Vector3[] vertices = new Vector3[]
        {
            Vector3Ext.forward_left * Grid.HalfSize,
            Vector3Ext.forward_right * Grid.HalfSize,
            Vector3Ext.back_left * Grid.HalfSize ,
            Vector3Ext.back_right * Grid.HalfSize
        };

        quadMesh.vertices = vertices;

        // The two triangles share the 0–3 diagonal and together cover the four vertices.
        int[] triangles = new int[]
        {
            0, 1, 3,
            2, 0, 3
        };

        quadMesh.triangles = triangles;

        // Upward normals give the diffuse shader its lighting for a quad lying flat.
        Vector3[] normals = new Vector3[]
        {
            Vector3.up,
            Vector3.up,
            Vector3.up,
            Vector3.up
        };

        quadMesh.normals = normals;

        Vector2[] uv = new Vector2[]
        {
            new Vector2(0, 0),
            new Vector2(1, 0),
            new Vector2(0, 1),
            new Vector2(1, 1)
        };

        quadMesh.uv = uv;

        quadMeshFilter.mesh = quadMesh;

        gridQuad.gameObject.SetActive(false); // 初始隐藏四边形
    }
}

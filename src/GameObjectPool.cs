using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses the instances of one prefab. While IsDisable is true (the default) the pool owns their
/// active state: a pushed object rests inactive and a popped one is activated. With IsDisable false
/// the pool leaves it to the caller, so a pushed object may go on playing out. Objects made in the
/// constructor start inactive either way.
/// </summary>
public class GameObjectPool
{
    private GameObject prefab;
    private Transform parent;
    private Stack<GameObject> idleObjects = new Stack<GameObject>();
    /// <summary>
    /// Every object the pool made, so Clear also removes those still in use.
    /// </summary>
    private List<GameObject> allObjects = new List<GameObject>();

    /// <summary>
    /// 回收时是否隐藏物体（取出时随之显示）
    /// </summary>
    public bool IsDisable { get; set; } = true;

    public GameObjectPool(GameObject prefab) : this(prefab, 0, null)
    {
    }

    public GameObjectPool(GameObject prefab, int count) : this(prefab, count, null)
    {
    }

    /// <summary>
    /// 预先创建 count 个物体，放在 parent 下（之后新建的也是）
    /// </summary>
    public GameObjectPool(GameObject prefab, int count, Transform parent)
    {
        this.prefab = prefab;
        this.parent = parent;
        for (int i = 0; i < count; i++)
        {
            Push(Create());
        }
    }

    /// <summary>
    /// 取出一个物体，池空时新建
    /// </summary>
    public GameObject Pop()
    {
        GameObject obj = idleObjects.Count > 0 ? idleObjects.Pop() : Create();
        if (IsDisable)
        {
            obj.SetActive(true);
        }
        return obj;
    }

    /// <summary>
    /// 回收一个物体
    /// </summary>
    public void Push(GameObject obj)
    {
        if (IsDisable)
        {
            obj.SetActive(false);
        }
        idleObjects.Push(obj);
    }

    /// <summary>
    /// 销毁池创建的所有物体（包括仍在使用的）
    /// </summary>
    public void Clear()
    {
        foreach (GameObject obj in allObjects)
        {
            if (obj != null)
            {
                Object.Destroy(obj);
            }
        }
        allObjects.Clear();
        idleObjects.Clear();
    }

    private GameObject Create()
    {
        GameObject obj = Object.Instantiate(prefab, parent);
        allObjects.Add(obj);
        return obj;
    }
}

/*
 * Keeps idle instances of one view type under a dedicated root RectTransform beneath UIManager's
 * pool root. Pop reuses the oldest idle view or loads a new one. It then restores the anchored
 * position, size and scale recorded from the view passed to the constructor, and activates the
 * view. Push parks a view back under the root. Count reports only the idle views currently held.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIViewPool
{
    /// <summary>
    /// 变换记录
    /// </summary>
    private struct TransformRecord
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
        public Vector3 localScale;
    }

    /// <summary>
    /// 保存的变换
    /// </summary>
    TransformRecord originTransformRec;

    /// <summary>
    /// 对象名称
    /// </summary>
    UIViewName ViewName;

    /// <summary>
    /// 根节点
    /// </summary>
    RectTransform root;

    /// <summary>
    /// 池容量
    /// </summary>
    public int Count
    {
        get
        {
            return viewList.Count;
        }
    }

    /// <summary>
    /// 视图列表
    /// </summary>
    List<UIView> viewList = new List<UIView>();

    public UIViewPool(UIView view)
    {
        ViewName = view.ViewName;
        Init();

        RectTransform rt = view.transform as RectTransform;
        originTransformRec.anchoredPosition = rt.anchoredPosition;
        originTransformRec.sizeDelta = rt.sizeDelta; //AddToMask该值会为0，需要另存
        originTransformRec.localScale = rt.localScale;
    }

    private void Init()
    {
        GameObject rootObj = new GameObject(string.Format("{0}-{1}", typeof(UIViewPool), ViewName));
        root = rootObj.AddComponent<RectTransform>();
        root.SetParent(UIManager.Instance.PoolRoot);
    }

    private UIView Create()
    {
        UIView view = UIManager.LoadUIView(ViewName);
        view.transform.SetParent(root);
        view.gameObject.SetActive(false);

        return view;
    }

    public UIView Pop()
    {
        // Clear destroys the root, and Unity's equality makes a destroyed object compare equal to
        // null, so the pool rebuilds its root on the next Pop.
        if (root == null)
        {
            Init();
        }

        UIView view = null;
        if (viewList.Count > 0)
        {
            view = viewList[0];
            viewList.RemoveAt(0);
        }
        else
        {
            view = Create();
        }

        RectTransform rt = view.GetComponent<RectTransform>();
        rt.anchoredPosition = originTransformRec.anchoredPosition;
        rt.sizeDelta = originTransformRec.sizeDelta;
        rt.localScale = originTransformRec.localScale;

        view.gameObject.SetActive(true);
        return view;
    }

    public void Push(UIView view)
    {
        // Null views and views of another name are ignored, so one pool never hands out a
        // different view type.
        if (view == null || view.ViewName != this.ViewName)
        {
            return;
        }

        viewList.Add(view);
        view.transform.SetParent(root);
    }

    public void Clear()
    {
        // Idle views are parented to the root, so they are destroyed along with it.
        GameObject.Destroy(root.gameObject);
        viewList.Clear();
    }
}

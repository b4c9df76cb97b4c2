/*
 * Builds the UI scene hierarchy and opens and closes views by name. Init creates a UI camera, a
 * fresh event system and one canvas root per view type. Preload must finish before a view is first
 * created, because LoadUIView reads the prefab from the asset cache. GetUIView either reuses a
 * known view or creates one, keeping unique views in one dictionary and non-unique ones in pools.
 * Opening depends on the type's control mode: Single replaces the current view of that type, and
 * Stack hides the current top and pushes the new view. Closing reverses that bookkeeping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.AddressableAssets;
using UnityEngine.Sprites;
using UnityEngine.UI;
using UnityEngine.U2D;

public class UIManager : TMonoSingleton<UIManager>
{
    /// <summary>
    /// Assigned in InitUIGroup, so it is null until Init has run.
    /// </summary>
    public Camera UICamera { get; private set; }
    /// <summary>
    /// Points at the canvas root created for UIViewType.UIViewPool.
    /// </summary>
    public Transform PoolRoot { get; private set; }

    // Key is parent node of  UIView
    private Dictionary<UIViewType, Transform> roots = new Dictionary<UIViewType, Transform>();
    // Key is view name
    private Dictionary<UIViewName, UIView> uniqueViews = new Dictionary<UIViewName, UIView>();
    // Key is view name
    private Dictionary<UIViewName, UIViewPool> multipleViews = new Dictionary<UIViewName, UIViewPool>();
    // Key is parent node of UIView
    private Dictionary<UIViewType, UIView> singleViews = new Dictionary<UIViewType, UIView>();
    // Key is parent node of UIView
    private Dictionary<UIViewType, Stack<UIView>> viewStacks = new Dictionary<UIViewType, Stack<UIView>>();

    /// <summary>
    /// Guards Init so a second call does not build another UI group or register the view model
    /// again.
    /// </summary>
    private bool isInit;

    public void Init()
    {
        if (isInit)
        {
            return;
        }
        Debug.Log("Init the UI Manager");
        Transform uiGroup = InitUIGroup();
        uiGroup.SetParent(transform);

        ViewModelManager.Instance.RegisterViewModel<I18NVM>();

        isInit = true;
    }

    /// <summary>
    /// Run as a coroutine. First it loads every registered view path in union mode. Then it loads
    /// only the assets that carry all three labels "UI", "Prefab" and "Item", because intersection
    /// mode requires every key to match.
    /// </summary>
    public IEnumerator Preload()
    {
        var labels = new List<object>();
        foreach (UIViewPathInfo info in UIViewRegistry.Instance.viewPathInfos)
        {
            labels.Add(info.path);
        }
        yield return AssetsManager.Instance.LoadAssetToCacheCoroutine<GameObject>(labels, Addressables.MergeMode.Union);

        yield return AssetsManager.Instance.LoadAssetToCacheCoroutine<GameObject>(new List<object> { "UI", "Prefab", "Item" }, Addressables.MergeMode.Intersection);
    }

    public UIView OpenView(UIViewName viewName, object datapacket = null, Action cb = null)
    {
        UIView view = GetUIView(viewName);
        // A None-typed view has no canvas root, so it must be opened through the overload that
        // takes an explicit parent.
        if (view.ViewType == UIViewType.None)
        {
            Debug.LogErrorFormat("[UI]: UIViewType.None view '{0}' must sent parent explicitly.", viewName);
            return null;
        }
        switch (UIViewTypeInfo.Instance.GetControlType(view.ViewType))
        {
            case UIControlType.Single:
                {
                    if (!singleViews.ContainsKey(view.ViewType))
                    {
                        singleViews.Add(view.ViewType, null);
                    }
                    // If the same view is reopened, CloseView finds it as current, clears the slot
                    // and closes it. It is then stored again and reopened below.
                    CloseView(singleViews[view.ViewType]);
                    singleViews[view.ViewType] = view;
                }
                break;
            case UIControlType.Stack:
                {
                    if (!viewStacks.ContainsKey(view.ViewType))
                    {
                        viewStacks.Add(view.ViewType, new Stack<UIView>());
                    }
                    // 弹出之前的界面
                    if (viewStacks[view.ViewType].Count != 0 && viewStacks[view.ViewType].Peek() != view)
                    {
                        viewStacks[view.ViewType].Peek().Hide();
                    }
                    if (viewStacks[view.ViewType].Count == 0 || viewStacks[view.ViewType].Peek() != view)
                    {
                        viewStacks[view.ViewType].Push(view);
                    }
                }
                break;
            default: break;
        }
        OpenView(view, roots[view.ViewType], datapacket, cb);
        return view;
    }

    /// <summary>
    /// Opens under the given parent without touching singleViews or viewStacks, so the view is not
    /// tracked by Single or Stack rules.
    /// </summary>
    public UIView OpenView(UIViewName viewName, Transform parent, object datapacket = null, Action cb = null)
    {
        UIView view = GetUIView(viewName);
        OpenView(view, parent, datapacket, cb);
        return view;
    }

    /// <summary>
    /// A unique view is closed through the view-based overload. For a non-unique name the whole
    /// pool is cleared. A name that was never loaded does nothing.
    /// </summary>
    public void CloseView(UIViewName viewName, Action cb = null)
    {
        if (uniqueViews.ContainsKey(viewName))
        {
            CloseView(uniqueViews[viewName], cb);
        }
        else if (multipleViews.ContainsKey(viewName))
        {
            Debug.LogWarningFormat("[UI]: '{0}' is multiple views, close all of it. Use 'CloseView(UIView view)' to close single view.", viewName);
            multipleViews[viewName].Clear();
        }
    }

    public void CloseView(UIView view, Action cb = null)
    {
        if (view == null)
        {
            return;
        }

        switch (UIViewTypeInfo.Instance.GetControlType(view.ViewType))
        {
            case UIControlType.Single:
                // Closes only the view currently registered for its type. A stale reference to a
                // replaced view is ignored.
                if (singleViews.TryGetValue(view.ViewType, out UIView current) && current == view)
                {
                    singleViews[view.ViewType] = null;

                    view.Close(cb);
                }
                break;
            case UIControlType.Stack:
                if (viewStacks[view.ViewType].Count > 0 &&
                    viewStacks[view.ViewType].Peek() == view)
                {
                    // Only the top of the stack can close. The view beneath is shown again only
                    // when the global InGame flag is false.
                    CloseCurrent(view.ViewType, view.ViewName, GlobalInfos.Get<bool>(LevelLogicAttribute.InGame) == false, cb);
                }
                break;
            case UIControlType.None:
                // After the close completes, a non-unique view is pushed back into its pool so
                // GetUIView can hand it out again. The caller's callback runs after that.
                view.Close(() => {if(view.IsUnique == false)
                                    {
                                        multipleViews[view.ViewName].Push(view);
                                    }
                                    cb?.Invoke();});
                break;
            default: break;
        }
    }

    /// <summary>
    /// Does nothing unless the top of the type's stack has the given name. When showLast is set,
    /// the new top is shown before the popped view is closed.
    /// </summary>
    public void CloseCurrent(UIViewType type, UIViewName viewName, bool showLast = true, Action cb = null)
    {
        // 本层没有界面, 直接跳过
        if (!viewStacks.ContainsKey(type))
        {
            return;
        }

        Stack<UIView> layer = viewStacks[type];
        if (layer.Count == 0)
        {
            return;
        }
        if (layer.Peek().ViewName != viewName)
        {
            return;
        }
        UIView view = layer.Pop();
        if (showLast && layer.Count != 0)
        {
            layer.Peek().Show();
        }
        view.Close(cb);
    }

    public void ClearStack(UIViewType type)
    {
        if (!viewStacks.ContainsKey(type))
        {
            return;
        }
        Stack<UIView> layer = viewStacks[type];
        // Closes every view in the layer from the top down, and shows none of the views beneath.
        while (layer.Count != 0)
        {
            layer.Pop().Close();
        }
    }

    public Vector2 GetReferenceResolution(UIViewType viewType)
    {
        // Each root gets 1920x1080 in CreateRoot. Roots exist only after Init, and None has no
        // root.
        return roots[viewType].GetComponent<CanvasScaler>().referenceResolution;
    }
    // Create the view.
    public static UIView LoadUIView(UIViewName viewName)
    {
        GameObject viewObj = GameObject.Instantiate(AssetsManager.Instance.GetAssetFromCache<GameObject>(UIViewRegistry.Instance.GetPath(viewName)));
        // Change the name.
        viewObj.name = viewName.ToString();

        UIView view = viewObj.GetComponent<UIView>();
        // Check if it has UIView component.
        if (view == null)
        {
            Debug.LogErrorFormat("[UI]: Prefab '{0}' doesn't contain UIView Component. ", viewObj);
            return null;
        }
        // Lookups by view.ViewName, such as in CloseCurrent and when returning a view to its pool,
        // depend on this matching the key it was loaded with.
        view.ViewName = viewName;
        return view;
    }

    private Transform InitUIGroup()
    {
        int uiLayer = LayerMask.NameToLayer("UI");
        GameObject uiGroup = new GameObject("UIGroup");
        uiGroup.layer = uiLayer;

        GameObject cameraObj = new GameObject("UICamera");
        cameraObj.layer = uiLayer;
        cameraObj.transform.SetParent(uiGroup.transform);
        Camera camera = cameraObj.AddComponent<Camera>();
        camera.clearFlags = CameraClearFlags.Depth;
        camera.orthographic = true;
        // Renders only the UI layer. Clearing depth alone draws the UI over whatever cameras
        // rendered earlier.
        camera.cullingMask = 1 << uiLayer;
        camera.nearClipPlane = -1000;
        camera.farClipPlane = 1000;
        // Orthographic size is half the visible height, so the camera spans 1080 units vertically,
        // matching the reference height used by the canvas roots.
        camera.orthographicSize = 540;
        UICamera = camera;

        // 添加camera效果组件
        CameraPostEffect cpe = cameraObj.AddComponent<CameraPostEffect>();
        var shader = Shader.Find("Camera/PostEffectBrightness");
        cpe.briSatConShader = shader;


        // Any object named EventSystem is destroyed immediately and replaced by one parented under
        // the UI group.
        GameObject eventSystemObj = GameObject.Find("EventSystem");
        if (eventSystemObj != null)
        {
            DestroyImmediate(eventSystemObj);
        }
        eventSystemObj = new GameObject("EventSystem");
        eventSystemObj.layer = LayerMask.NameToLayer("UI");
        eventSystemObj.transform.SetParent(uiGroup.transform);

        eventSystemObj.AddComponent<EventSystem>();
        eventSystemObj.AddComponent<StandaloneInputModule>();

        // One root is created per view type except None. The UIViewPool entry must exist because
        // PoolRoot reads it right after.
        foreach (UIViewType type in Enum.GetValues(typeof(UIViewType)))
        {
            if (type != UIViewType.None)
            {
                roots.Add(type, CreateRoot(uiGroup.transform, camera, type));
            }
        }
        PoolRoot = roots[UIViewType.UIViewPool];
        return uiGroup.transform;
    }

    private Transform CreateRoot(Transform group, Camera camera, UIViewType type)
    {
        GameObject rootObj = new GameObject(type.ToString() + "Root");
        rootObj.transform.SetParent(group);
        rootObj.layer = LayerMask.NameToLayer("UI");
        rootObj.transform.localScale = Vector3.one;
        // Add rectTransform.
        rootObj.AddComponent<RectTransform>();
        // Add Canvas.
        Canvas canvas = rootObj.AddComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = camera;
        // The sorting layer is named after the view type, so draw order between roots follows the
        // project's sorting layers of those names.
        canvas.sortingLayerName = type.ToString();
        // 添加 CanvasScaler 组件
        CanvasScaler canvasScaler = rootObj.AddComponent<CanvasScaler>();
        canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;  // 设置缩放模式为屏幕空间中等比例缩放
        canvasScaler.referenceResolution = new Vector2(1920, 1080);  // 设置参考分辨率
        canvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;  // 设置屏幕匹配模式为宽度或高度匹配
        // The width and height scale ratios are blended on a log scale, weighted 60% toward
        // height. Example: on a 2560x1080 screen the width ratio is 1.333 and the height ratio is
        // 1, so the scale is 2^(0.4 × log2 1.333) ≈ 1.12.
        canvasScaler.matchWidthOrHeight = 0.6f;  // 设置匹配宽度或高度的比重

        // 添加 GraphicRaycaster 组件
        GraphicRaycaster graphicRaycaster = rootObj.AddComponent<GraphicRaycaster>();
        return rootObj.transform;
    }
    // Load view from uniqueViews or multipleViews first, if it doesn't have then create new one.
    private UIView GetUIView(UIViewName viewName)
    {
        if (uniqueViews.ContainsKey(viewName))
        {
            return uniqueViews[viewName];
        }
        // If multipleViews has it then pop one from the pool.
        else if (multipleViews.ContainsKey(viewName))
        {
            // Non-unique views are taken from their pool. The CloseView path for
            // UIControlType.None returns them to it.
            return multipleViews[viewName].Pop();
        }
        // Doesn't have it then create new one.
        else
        {
            // On first use the loaded view is returned directly. It is either registered as unique
            // or passed to a new UIViewPool for that name.
            UIView view = LoadUIView(viewName);
            if (view.IsUnique)
            {
                uniqueViews.Add(viewName, view);
            }
            else
            {
                multipleViews.Add(viewName, new UIViewPool(view));
            }
            return view;
        }
    }

    private void OpenView(UIView view, Transform parent, object datapacket, Action cb)
    {
        AttachViewToRoot(view.gameObject, parent);
        // The datapacket is set before Open so the view can read it while opening.
        view.Datapacket = datapacket;
        view.Open(cb);
    }

    private void AttachViewToRoot(GameObject viewObj, Transform root)
    {
        // Store RectTransform infos.
        RectTransform rect = viewObj.GetComponent<RectTransform>();
        // SetParent keeps world position by default, which changes these local values under the
        // new canvas. They are saved here and restored after reparenting so the prefab's layout is
        // kept.
        Vector2 anchor = rect.anchoredPosition;
        Vector2 offset = rect.sizeDelta;
        Vector3 scale = rect.localScale;
        // Attach to UI Root
        viewObj.transform.SetParent(root);
        // Reset view's RectTransform
        rect.anchoredPosition = anchor;
        rect.sizeDelta = offset;
        rect.localScale = scale;
    }

    void Update()
    {
    }

}

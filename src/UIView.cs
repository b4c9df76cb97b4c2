/*
 * Base component for UI screens. It shows and hides a screen by switching its Canvas on or off, or
 * the whole GameObject when there is no Canvas, and it can run show and hide coroutines. It also
 * provides helpers that find child widgets by path and connect them to bindable properties. Open
 * runs Init, then Show, then the show animation if the concrete class overrides it, and calls its
 * callback last; Close clears isActived first, then runs the hide animation, Clear and Hide in
 * that order before its callback. While isActived is true, Update calls Refresh every frame. The
 * animation coroutines run on the UIManager singleton and share the single animRoutine slot, so
 * starting one stops any that is still running.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///  所有UI视图的基类。
///  根据视图单元注册在<see cref="UIManager"/>中的信息，通过<see cref="OpenView"/>接口打开UI界面显示。
/// </summary>
[DisallowMultipleComponent]
public abstract class UIView : MonoBehaviour
{
    /// <summary>
    ///  UI视图是否唯一，用于指定场景中是否可以实例化多份同类型UI。
    /// </summary>
    [Header("UI View Info")]
    [SerializeField] private bool isUnique = false;

    /// <summary>
    ///  <para>UI视图类型，用于控制层级。</para>
    ///  <para>常见类型如：<br />
    ///  <see cref="UIViewType.Normal"/>, 
    ///  <see cref="UIViewType.Modal"/>, 
    ///  <see cref="UIViewType.System"/>, 
    ///  <see cref="UIViewType.Tips"/>。</para>
    /// </summary>
    [SerializeField] private UIViewType viewType = UIViewType.Normal;

    /// <summary>
    ///  画布预设。
    /// </summary>
    protected Canvas canvas;

    /// <summary>
    /// 国际化VM
    /// </summary>
    private static I18NVM i18nvm = null;

    /// <summary>
    /// 当前视图是否被激活
    /// </summary>
    protected bool isActived = false;    

    /// <summary>
    /// UI视图是否实现展示动画
    /// </summary>
    private bool useShowAnimation = false;

    /// <summary>
    /// UI视图是否实现隐藏动画
    /// </summary>
    private bool useHideAnimation = false;

    /// <summary>
    /// 供UI视图动画使用的协程
    /// </summary>
    private Coroutine animRoutine = null;

    /// <summary>
    /// 国际化VM
    /// </summary>
    protected I18NVM I18NViewModel
    {
        get
        {
            // Looked up from ViewModelManager only on the first access by any view. Because the
            // field is static, every later access from any view reuses the same result.
            if (i18nvm == null)
            {
                i18nvm = TMonoSingleton<ViewModelManager>.Instance.GetViewModel<I18NVM>();
            }

            return i18nvm;
        }
    }

    /// <summary>
    /// UI视图是否唯一
    /// </summary>
    public bool IsUnique
    {
        get { return isUnique; }
    }

    /// <summary>
    /// 当前视图是否被激活
    /// </summary>
    public bool IsActived
    {
        get { return isActived; }
    }

    /// <summary>
    /// UI数据包
    /// </summary>
    public object Datapacket { get; set; }

    /// <summary>
    ///  UI层级
    /// </summary>
    public UIViewType ViewType
    {
        get { return viewType; }
    }

    /// <summary>
    ///  UI视图名字
    /// </summary>
    public UIViewName ViewName { get; set; }

    /// <summary>
    ///  获取UI视图预设画布，并执行一次性初始化。
    /// </summary>
    protected void Awake()
    {
        // Returns null when the prefab root has no Canvas, which switches Show and Hide to
        // GameObject activation.
        canvas = gameObject.GetComponent<Canvas>();

        // Renames the GameObject to the runtime type's full name, including its namespace, so the
        // hierarchy shows the concrete subclass.
        this.name = this.GetType().ToString();

        // Runs once per instance, before the animation flags are computed. Setup that must happen
        // on every opening belongs in Init instead.
        InitOnce();

        // DeclaringType is the class that declares the method that was found, so the flag is true
        // only when the concrete runtime type itself overrides ShowAnimation. An override
        // inherited from an intermediate subclass leaves the flag false. NonPublic is needed
        // because the method is protected.
        useShowAnimation = GetType().GetMethod("ShowAnimation", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).DeclaringType == GetType();
        // Same rule for HideAnimation: only an override declared directly on the runtime type
        // enables the hide coroutine in Close.
        useHideAnimation = GetType().GetMethod("HideAnimation", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).DeclaringType == GetType();
    }

    /// <summary>
    ///  执行视图刷新函数。
    /// </summary>
    protected void Update()
    {
        //  1. 若当前界面未被激活，则不做任何更新操作。
        if (!isActived)
            return;

        // Runs every frame while the view is active. A view without a Canvas is an inactive
        // GameObject while hidden, so Update does not run at all in that case.
        Refresh();
    }

    /// <summary>
    /// 打开UI视图
    /// </summary>
    /// <param name="cb">打开后执行的回调</param>
    public void Open(Action cb = null)
    {
        // A second Open on a view that is already active only logs a warning, and its callback is
        // never called.
        if (isActived)
        {
            Debug.LogWarningFormat("[{0}] {1} is already active.", typeof(UIView), GetType());
            return;
        }

        // Init runs before Show, so per-opening state is ready before the view becomes visible and
        // before the first Refresh.
        Init();
        Show();

        // Show has already made the view visible and set isActived, so the animation plays on a
        // visible view and Refresh keeps running during it.
        if (useShowAnimation)
        {
            // Stops any earlier routine. For example, an Open during a hide animation (when
            // isActived is already false) cancels the hide, so that Close's Clear, Hide and
            // callback never run.
            if (animRoutine != null)
            {
                TMonoSingleton<UIManager>.Instance.StopCoroutine(animRoutine);
            }

            // The routine runs on UIManager, so it does not depend on this GameObject being
            // active. The callback runs after ShowAnimation has finished.
            animRoutine = TMonoSingleton<UIManager>.Instance.StartCoroutine(WaitForCoroutine(ShowAnimation(), cb));
        }
        else
        {
            // With no show animation, the callback runs synchronously before Open returns.
            cb?.Invoke();
        }
    }

    /// <summary>
    /// 关闭UI视图
    /// </summary>
    /// <param name="cb">关闭后执行的回调</param>
    public void Close(Action cb = null)
    {
        // Closing a view that is already inactive does nothing, and the callback is not called.
        if (!isActived)
            return;

        // Cleared before the animation starts, so Update stops calling Refresh during the hide and
        // a second Close returns early instead of starting another hide.
        isActived = false;

        if (useHideAnimation)
        {
            if (animRoutine != null)
            {
                TMonoSingleton<UIManager>.Instance.StopCoroutine(animRoutine);
            }
            // Clear, Hide and the callback run only after HideAnimation finishes. The data is
            // cleared before the view is hidden.
            animRoutine = TMonoSingleton<UIManager>.Instance.StartCoroutine(
            WaitForCoroutine(HideAnimation(), () => { Clear(); Hide(); cb?.Invoke(); }));
        }
        else
        {
            // Without a hide animation, the same steps run in the same order, immediately.
            Clear();
            Hide();
            cb?.Invoke();
        }
    }


    /// <summary>
    ///  将视图设置为可见。若视图无画布预设，则通过游戏物体接口进行设置。
    /// </summary>
    public virtual void Show()
    {
        // Sets the flag itself, so calling Show directly instead of through Open skips Init and
        // the show animation but still turns on Refresh.
        isActived = true;

        if (canvas != null)
        {
            // Turning only the Canvas on or off keeps the GameObject and its scripts active, so
            // Update keeps being called while the view is hidden.
            canvas.enabled = true;
        }
        else
        {
            // Without a Canvas, the whole object is activated. Coroutines started on this
            // component would stop when it is deactivated; the animation routines run on UIManager
            // instead.
            gameObject.SetActive(true);
        }
    }

    /// <summary>
    ///  将视图设置为隐藏。若视图无画布预设，则通过游戏物体接口进行设置。
    /// </summary>
    public virtual void Hide()
    {
        // Hide clears the flag as well, so calling it directly also stops Refresh and allows the
        // next Open.
        isActived = false;

        if (canvas != null)
        {
            canvas.enabled = false;
        }
        else
        {
            // Deactivating the GameObject stops this component's Update until Show reactivates it.
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 初始化UI视图
    /// </summary>
    protected virtual void InitOnce()
    {

    }

    /// <summary>
    /// 初始化UI视图
    /// </summary>
    protected virtual void Init()
    {
    }

    /// <summary>
    /// UI视图展示动画的协程
    /// </summary>
    /// <returns></returns>
    protected virtual IEnumerator ShowAnimation()
    {
        // Empty default. Awake checks whether the concrete type overrides it, and Open runs it
        // only when it does.
        yield return null;
    }

    /// <summary>
    /// UI视图刷新
    /// </summary>
    protected virtual void Refresh()
    {

    }

    /// <summary>
    /// UI视图隐藏动画的协程
    /// </summary>
    /// <returns></returns>
    protected virtual IEnumerator HideAnimation()
    {
        // Empty default. Open and Close treat the view as animated only when the concrete type
        // overrides this method itself.
        yield return null;
    }


    /// <summary>
    /// 清除UI视图数据
    /// </summary>
    protected virtual void Clear()
    {
        // Called on every Close, just before Hide, so the data passed for one opening does not
        // carry over to the next.
        Datapacket = null;
    }    
    

    /// <summary>
    /// 等待协程
    /// </summary>
    /// <param name="coroutine">要等待的协程</param>
    /// <param name="callback">回调函数</param>
    /// <returns></returns>
    protected IEnumerator WaitForCoroutine(IEnumerator coroutine, Action callback = null)
    {
        // Unity runs a yielded IEnumerator as a nested coroutine to its end before resuming here,
        // so the callback fires only after the whole animation.
        yield return coroutine;
        callback?.Invoke();
    }

    /// <summary>
    /// 获取UI组件
    /// </summary>
    /// <param name="uiPath">相对视图界面预设根节点的路径，默认为string.Empty</param>
    /// <typeparam name="T">泛型参数</typeparam>
    /// <returns>返回T类型的组件</returns>
    protected T GetUIComponent<T>(string uiPath = "")
    {
        // 查找组件
        var componentTransform = transform.Find(uiPath);

        // 查找组件是否为空
        if (componentTransform == null)
        {
            // On a failed lookup it logs an error and returns default, which is null for component
            // types. Every Bind helper below checks for that null and then binds nothing.
            Debug.LogErrorFormat("[UI] can not find {0} '{1}' in {2}", typeof(T), uiPath, transform.name);
            return default;
        }

        // GameObject is not a Component, so GetComponent cannot return it; the found object is
        // returned directly through an object cast.
        if (typeof(T) == typeof(GameObject))
            return (T)(object)(componentTransform.gameObject);

        // 返回绑定的UI组件
        T targetComponent = componentTransform.GetComponent<T>();
        if (targetComponent == null)
        {
            // The path exists, but that node has no component of type T. This case logs a
            // different error and also returns default.
            Debug.LogErrorFormat("[UI] object '{0}' does not match type {1}", uiPath, typeof(T));
            return default;
        }
        return targetComponent;
    }

    #region UIBind

    /// <summary>
    /// 绑定指定路径下的按钮的点击事件到回调函数
    /// </summary>
    /// <param name="buttonPath">相对视图界面预设根节点的路径</param>
    /// <param name="callback">要绑定的回调函数</param>
    protected void BindEventToButton(string buttonPath, UnityEngine.Events.UnityAction callback)
    {
        // If the path is not found, a null button is passed on and the Button overload does
        // nothing.
        var button = GetUIComponent<Button>(buttonPath);
        BindEventToButton(button, callback);
    }

    /// <summary>
    /// 绑定指定路径下的按钮的点击事件到回调函数
    /// </summary>
    /// <param name="buttonPath">相对视图界面预设根节点的路径</param>
    /// <param name="callback">要绑定的回调函数</param>
    protected void BindEventToButton(string buttonPath, Action<Button> callback)
    {
        // The callback receives the Button itself, which lets one handler serve several buttons.
        var button = GetUIComponent<Button>(buttonPath);
        BindEventToButton(button, callback);
    }

    /// <summary>
    /// 绑定指定路径下的按钮的点击事件到回调函数，回调参数为按钮物体上的T类型组件
    /// </summary>
    /// <typeparam name="T">泛型参数</typeparam>
    /// <param name="buttonPath">相对视图界面预设根节点的路径</param>
    /// <param name="callback">要绑定的回调函数</param>
    protected void BindEventToButton<T>(string buttonPath, Action<T> callback)
    {
        // GetComponent<T> runs on every click, not at bind time, so the callback gets null if the
        // button has no T component when it is clicked.
        BindEventToButton(buttonPath, (Button button) => { callback?.Invoke(button.GetComponent<T>()); });
    }

    /// <summary>
    /// 绑定指定按钮的点击事件到回调函数
    /// </summary>
    /// <param name="button">要绑定的按钮</param>
    /// <param name="callback">要绑定的回调函数</param>
    protected void BindEventToButton(Button button, UnityEngine.Events.UnityAction callback)
    {
        // AddListener only adds. Binding the same button twice registers two listeners, and both
        // run on each click.
        button?.onClick.AddListener(callback);
    }

    /// <summary>
    /// 绑定指定按钮的点击事件到回调函数
    /// </summary>
    /// <param name="button">要绑定的按钮</param>
    /// <param name="callback">要绑定的回调函数</param>
    protected void BindEventToButton(Button button, Action<Button> callback)
    {
        // The lambda captures the button, so the callback receives the same instance that was
        // bound.
        button?.onClick.AddListener(() => { callback?.Invoke(button); });
    }

    /// <summary>
    /// 绑定指定选项框，根据onValueChanged事件即时改变内部状态。
    /// </summary>
    /// <param name="togglePath">相对视图界面预设根节点的路径</param>
    /// <param name="isOnInteractable">选中后是否可交互</param>
    /// <param name="callback">回调函数</param>
    /// <returns>当前toggle组件</returns>
    protected Toggle BindEventToToggle(string togglePath, bool isOnInteractable, UnityEngine.Events.UnityAction<bool, Toggle> callback)
    {
        Toggle toggle = GetUIComponent<Toggle>(togglePath);
        BindEventToToggle(toggle, isOnInteractable, callback);
        // Returns the toggle even when it is null, so callers must check it before using it.
        return toggle;
    }

    /// <summary>
    /// 绑定指定选项框，根据onValueChanged事件即时改变内部状态。
    /// </summary>
    /// <param name="toggle">要绑定的选项框组件</param>
    /// <param name="isOnInteractable">选中后是否可交互</param>
    /// <param name="callback">回调函数</param>
    protected void BindEventToToggle(Toggle toggle, bool isOnInteractable, UnityEngine.Events.UnityAction<bool, Toggle> callback)
    {
        // A missing toggle is skipped quietly; GetUIComponent has already logged the error.
        if (toggle == null)
            return;

        // The interactable state is recomputed on every change, before the callback runs. The
        // callback is invoked without a null check, so a non-null callback is required.
        toggle.onValueChanged.AddListener(isOn =>
        {
            // Example: with isOnInteractable false, turning the toggle on gives !true || false,
            // which is false, so it locks; turning it off gives true, so it can be clicked again.
            // With isOnInteractable true, it always stays interactable.
            toggle.interactable = !isOn || isOnInteractable;
            callback.Invoke(isOn, toggle);
        });
        // The listener fires only on later changes, so the same rule is applied here to the
        // toggle's current state at bind time.
        toggle.interactable = !toggle.isOn || isOnInteractable;
    }

    /// <summary>
    /// 绑定指定选项框，将选项框的状态写入指定布尔型属性
    /// </summary>
    /// <param name="togglePath">相对视图界面预设根节点的路径</param>
    /// <param name="bindableProperty">可绑定对象的布尔型属性</param>
    protected void BindValueToToggle(string togglePath, TBindableProperty<bool> bindableProperty)
    {
        Toggle toggle = GetUIComponent<Toggle>(togglePath);
        BindValueToToggle(toggle, bindableProperty);
    }

    /// <summary>
    /// 绑定指定选项框，将选项框的状态写入指定布尔型属性
    /// </summary>
    /// <param name="toggle">要绑定的选项框组件</param>
    /// <param name="bindableProperty">可绑定对象的布尔型属性</param>
    protected void BindValueToToggle(Toggle toggle, TBindableProperty<bool> bindableProperty)
    {
        if (toggle != null)
        {
            // Widget-to-property only. Changes to the property do not move the toggle, and the
            // property's value is not copied at bind time.
            toggle.onValueChanged.AddListener(toggleValue =>
            {
                bindableProperty.Value = toggleValue;
            });
        }
    }

    /// <summary>
    /// 绑定指定选项框，将选项框的值跟随到指定可绑定对象的布尔型属性
    /// </summary>
    /// <param name="togglePath">选项框路径</param>
    /// <param name="bindableProperty">可绑定对象的布尔型属性</param>
    protected void BindToggleToValue(string togglePath, TBindableProperty<bool> bindableProperty)
    {
        Toggle toggle = GetUIComponent<Toggle>(togglePath);
        BindToggleToValue(toggle, bindableProperty);
    }

    /// <summary>
    /// 绑定指定选项框，将选项框的值跟随到指定可绑定对象的布尔型属性
    /// </summary>
    /// <param name="toggle">选项框</param>
    /// <param name="bindableProperty">可绑定对象的布尔型属性</param>
    protected void BindToggleToValue(Toggle toggle, TBindableProperty<bool> bindableProperty)
    {
        if (toggle != null)
        {
            // Property-to-toggle. Setting isOn raises the toggle's onValueChanged, so listeners
            // added by BindValueToToggle or BindEventToToggle also run. The current value is not
            // copied at bind time.
            bindableProperty.OnValueChanged((oldValue, newValue) =>
            {
                toggle.isOn = newValue;
            });
        }
    }

    /// <summary>
    /// 绑定指定选项框，进行双向绑定
    /// </summary>
    /// <param name="togglePath">相对视图界面预设根节点的路径</param>
    /// <param name="bindableProperty">可绑定对象</param>
    protected void TwoWayBindValueToToggle(string togglePath, TBindableProperty<bool> bindableProperty)
    {
        // Neither direction copies the starting value, so the toggle and the property stay as they
        // are until one of them changes.
        Toggle toggle = GetUIComponent<Toggle>(togglePath);
        BindValueToToggle(toggle, bindableProperty);
        // When the toggle is clicked, it writes the property, whose handler writes the same value
        // back to isOn. Unity's Toggle does not react when isOn is set to its current value, so
        // the echo stops there.
        BindToggleToValue(toggle, bindableProperty);
    }

    /// <summary>
    /// 验证指定输入框的值
    /// </summary>
    /// <param name="inputFieldPath">相对视图界面预设根节点的路径</param>
    /// <param name="validator">验证方法</param>
    protected void ValidateInputFieldValue(string inputFieldPath, Func<string, string> validator)
    {
        var inputField = GetUIComponent<InputField>(inputFieldPath);
        // Replacing the text raises onValueChanged again, so the validator runs a second time on
        // its own output. For example, with a validator that strips letters, "12a" becomes "12",
        // and the second pass sees "12" unchanged and stops.
        inputField?.onValueChanged.AddListener(inputFieldValue =>
        {
            var validInputFieldValue = validator.Invoke(inputFieldValue);
            // The text is replaced only when the validator changed it. Without this check, each
            // assignment would trigger another pass without end.
            if (!string.Equals(inputFieldValue, validInputFieldValue))
                inputField.text = validInputFieldValue;
        });
    }

    /// <summary>
    /// 绑定提交输入框结果的事件
    /// </summary>
    /// <param name="inputFieldPath">相对视图界面预设根节点的路径</param>
    /// <param name="callback">回调函数</param>
    protected void BindEventToInputFieldSubmit(string inputFieldPath, UnityEngine.Events.UnityAction<string> callback)
    {
        var inputField = GetUIComponent<InputField>(inputFieldPath);
        // onEndEdit passes the final text once editing ends, not on every keystroke.
        inputField?.onEndEdit.AddListener(callback);
    }

    /// <summary>
    /// 绑定指定输入框，将输入框文本写入指定属性
    /// </summary>
    /// <typeparam name="T">泛型</typeparam>
    /// <param name="inputFieldPath">相对视图界面预设根节点的路径</param>
    /// <param name="bindableProperty">可绑定对象</param>   
    protected void BindValueToInputField<T>(string inputFieldPath, TBindableProperty<T> bindableProperty)
    {
        var inputField = GetUIComponent<InputField>(inputFieldPath);
        BindValueToInputField<T>(inputField, bindableProperty);
    }

    /// <summary>
    /// 绑定指定输入框，将输入框文本写入指定属性
    /// </summary>
    /// <typeparam name="T">泛型</typeparam>
    /// <param name="inputField">输入框</param>
    /// <param name="bindableProperty">可绑定对象</param>
    protected void BindValueToInputField<T>(InputField inputField, TBindableProperty<T> bindableProperty)
    {
        inputField?.onValueChanged.AddListener(inputFieldValue =>
        {
            // Runs on every keystroke, converting the current text with
            // CommonUtilities.ConvertStringTo before writing it to the property.
            bindableProperty.Value = CommonUtilities.ConvertStringTo<T>(inputFieldValue);
        });
    }

    /// <summary>
    /// 绑定指定输入框，将指定属性的值跟随到输入框文本
    /// </summary>
    /// <typeparam name="T">泛型</typeparam>
    /// <param name="inputFieldPath">相对视图界面预设根节点的路径</param>
    /// <param name="bindableProperty">可绑定对象</param>
    /// <param name="callback">属性值改变后要执行的回调</param>
    protected void BindInputFieldToValue<T>(string inputFieldPath, TBindableProperty<T> bindableProperty, UnityEngine.Events.UnityAction<T, T, GameObject> callback = null)
    {
        var inputField = GetUIComponent<InputField>(inputFieldPath);
        BindInputFieldToValue<T>(inputField, bindableProperty, callback);
    }

    /// <summary>
    /// 绑定指定输入框，将指定属性的值跟随到输入框文本
    /// </summary>
    /// <typeparam name="T">泛型</typeparam>
    /// <param name="inputField">输入框</param>
    /// <param name="bindableProperty">可绑定对象</param>
    /// <param name="callback">属性值改变后要执行的回调</param>
    protected void BindInputFieldToValue<T>(InputField inputField, TBindableProperty<T> bindableProperty, UnityEngine.Events.UnityAction<T, T, GameObject> callback = null)
    {
        if (inputField != null)
        {
            bindableProperty.OnValueChanged((oldValue, newValue) =>
            {
                // Assigning the text raises the field's own onValueChanged, so any
                // widget-to-property listener on the same field runs with this text.
                inputField.text = newValue.ToString();
                callback?.Invoke(oldValue, newValue, inputField.gameObject);
            });
            // Initial sync: a null Value shows as an empty field. In a two-way binding, this
            // assignment also sends the converted text back to the property through the listener
            // that was added first.
            inputField.text = bindableProperty.Value?.ToString() ?? string.Empty;
        }
    }

    /// <summary>
    /// 绑定指定输入框，进行双向绑定
    /// </summary>
    /// <typeparam name="T">泛型</typeparam>
    /// <param name="inputFieldPath">相对视图界面预设根节点的路径</param>
    /// <param name="bindableProperty">可绑定对象</param>
    /// <param name="callback">属性值改变后要执行的回调</param>
    protected void TwoWayBindValueToInputField<T>(string inputFieldPath, TBindableProperty<T> bindableProperty, UnityEngine.Events.UnityAction<T, T, GameObject> callback = null)
    {
        var inputField = GetUIComponent<InputField>(inputFieldPath);
        BindValueToInputField<T>(inputField, bindableProperty);
        // The order matters: the widget-to-property listener is added first, so the initial text
        // set at the end of BindInputFieldToValue flows back into the property.
        BindInputFieldToValue<T>(inputField, bindableProperty, callback);
    }

    /// <summary>
    /// 绑定指定文本到值
    /// </summary>
    /// <typeparam name="T">泛型</typeparam>
    /// <param name="textPath">相对视图界面预设根节点的路径</param>
    /// <param name="bindableProperty">可绑定对象</param>
    /// <param name="callback">属性值改变后要执行的回调</param>
    protected void BindTextToValue<T>(string textPath, TBindableProperty<T> bindableProperty, UnityEngine.Events.UnityAction<T, T, GameObject> callback = null)
    {
        var text = GetUIComponent<Text>(textPath);
        BindTextToValue(text, bindableProperty, callback);
    }

    /// <summary>
    /// 绑定指定文本到值
    /// </summary>
    /// <typeparam name="T">泛型</typeparam>
    /// <param name="text">文本</param>
    /// <param name="bindableProperty">可绑定对象</param>
    /// <param name="callback">属性值改变后要执行的回调</param>
    protected void BindTextToValue<T>(Text text, TBindableProperty<T> bindableProperty, UnityEngine.Events.UnityAction<T, T, GameObject> callback = null)
    {
        if (text != null)
        {
            bindableProperty.OnValueChanged((oldValue, newValue) =>
            {
                // The current value is not copied at bind time, so the Text keeps its prefab
                // content until the property first changes.
                text.text = newValue.ToString();
                callback?.Invoke(oldValue, newValue, text.gameObject);
            });
        }
    }

    /// <summary>
    /// 绑定指定TMP文本到值
    /// </summary>
    /// <typeparam name="T">泛型</typeparam>
    /// <param name="tmpPath">相对视图界面预设根节点的路径</param>
    /// <param name="bindableProperty">可绑定对象</param>
    /// <param name="callback">属性值改变后要执行的回调</param>
    protected void BindTMPTextToValue<T>(string tmpPath, TBindableProperty<T> bindableProperty, UnityEngine.Events.UnityAction<T, T, GameObject> callback = null)
    {
        var text = GetUIComponent<TextMeshProUGUI>(tmpPath);
        BindTMPTextToValue(text, bindableProperty, callback);
    }

    /// <summary>
    /// 绑定指定TMP文本到值
    /// </summary>
    /// <typeparam name="T">泛型</typeparam>
    /// <param name="text">TMP文本</param>
    /// <param name="bindableProperty">可绑定对象</param>
    /// <param name="callback">属性值改变后要执行的回调</param>
    protected void BindTMPTextToValue<T>(TextMeshProUGUI text, TBindableProperty<T> bindableProperty, UnityEngine.Events.UnityAction<T, T, GameObject> callback = null)
    {
        if (text == null)
            return;

        bindableProperty.OnValueChanged((oldValue, newValue) =>
        {
            // The handler shows newValue.ToString() and then passes the old and new values, plus
            // the text's GameObject, to the optional callback.
            text.text = newValue.ToString();
            callback?.Invoke(oldValue, newValue, text.gameObject);
        });

        text.text = bindableProperty.ToString();
    }

    /// <summary>
    /// 绑定指定TMP文本到颜色值
    /// </summary>
    /// <param name="tmpPath">相对视图界面预设根节点的路径</param>
    /// <param name="bindableProperty">可绑定对象</param>
    /// <param name="callback">属性值改变后要执行的回调</param>
    protected void BindTMPTextColorToValue(string tmpPath, TBindableProperty<Color> bindableProperty, UnityEngine.Events.UnityAction<Color, Color, GameObject> callback = null)
    {
        var text = GetUIComponent<TextMeshProUGUI>(tmpPath);
        BindTMPTextColorToValue(text, bindableProperty, callback);
    }

    /// <summary>
    /// 绑定指定TMP文本到颜色值
    /// </summary>
    /// <param name="text">TMP文本</param>
    /// <param name="bindableProperty">可绑定对象</param>
    /// <param name="callback">属性值改变后要执行的回调</param>
    protected void BindTMPTextColorToValue(TextMeshProUGUI text, TBindableProperty<Color> bindableProperty, UnityEngine.Events.UnityAction<Color, Color, GameObject> callback = null)
    {
        if (text == null)
            return;

        bindableProperty.OnValueChanged((oldValue, newValue) =>
        {
            // Only later changes are applied; the text's current color stays until the property
            // changes.
            text.color = newValue;
            callback?.Invoke(oldValue, newValue, text.gameObject);
        });
    }

    /// <summary>
    /// 绑定指定TMP文本到文本和字体值
    /// </summary>
    /// <param name="tmpTextPath">相对视图界面预设根节点的路径.</param>
    /// <param name="bindableProperty">可绑定对象</param>
    /// <param name="callback">属性值改变后要执行的回调</param>
    protected void BindTMPTextToValue(string tmpTextPath, TBindableProperty<(string, TMP_FontAsset)> bindableProperty, UnityEngine.Events.UnityAction<string, string, GameObject> callback = null)
    {
        var tmpText = GetUIComponent<TextMeshProUGUI>(tmpTextPath);
        BindTMPTextToValue(tmpText, bindableProperty, callback);
    }

    /// <summary>
    /// 绑定指定TMP文本到文本和字体值
    /// </summary>
    /// <param name="tmpText">TMP文本</param>
    /// <param name="bindableProperty">可绑定对象</param>
    /// <param name="callback">属性值改变后要执行的回调</param>
    protected void BindTMPTextToValue(TextMeshProUGUI tmpText, TBindableProperty<(string, TMP_FontAsset)> bindableProperty, UnityEngine.Events.UnityAction<string, string, GameObject> callback = null)
    {
        if (tmpText == null)
            return;

        bindableProperty.OnValueChanged((oldValue, newValue) =>
        {
            // The font is applied before the string, so the new text is laid out with the new
            // font.
            UIUtilities.UpdateTMPTextFont(tmpText, newValue.Item2);
            tmpText.text = newValue.Item1;
            // The callback receives only the old and new strings. Unlike the font-callback
            // overload, it is not called during the initial sync below.
            callback?.Invoke(oldValue.Item1, newValue.Item1, tmpText.gameObject);
        });

        UIUtilities.UpdateTMPTextFont(tmpText, bindableProperty.Value.Item2);
        // The initial sync applies the property's current font and text without calling the
        // callback.
        tmpText.text = bindableProperty.Value.Item1;
    }

    /// <summary>
    /// 绑定指定TMP文本到字体和文本值
    /// </summary>
    /// <param name="tmpTextPath">相对视图界面预设根节点的路径.</param>
    /// <param name="bindableProperty">可绑定对象</param>
    /// <param name="callback">属性值改变后要执行的回调</param>
    protected void BindTMPTextToValue(string tmpTextPath, TBindableProperty<(string, TMP_FontAsset)> bindableProperty, UnityEngine.Events.UnityAction<TMP_FontAsset, string, GameObject> callback)
    {
        var tmpText = GetUIComponent<TextMeshProUGUI>(tmpTextPath);
        // This callback type has no default value, so calls without a callback resolve to the
        // string-callback overload instead of this one.
        BindTMPTextToValue(tmpText, bindableProperty, callback);
    }

    /// <summary>
    /// 绑定指定TMP文本到字体和文字值
    /// </summary>
    /// <param name="tmpText">TMP文本</param>
    /// <param name="bindableProperty">可绑定对象</param>
    /// <param name="callback">属性值改变后要执行的回调</param>
    protected void BindTMPTextToValue(TextMeshProUGUI tmpText, TBindableProperty<(string, TMP_FontAsset)> bindableProperty, UnityEngine.Events.UnityAction<TMP_FontAsset, string, GameObject> callback)
    {
        if (tmpText == null)
            return;

        bindableProperty.OnValueChanged((oldValue, newValue) =>
        {
            UIUtilities.UpdateTMPTextFont(tmpText, newValue.Item2);
            tmpText.text = newValue.Item1;
            // The callback receives the new font and the new string, not the old values.
            callback?.Invoke(newValue.Item2 ,newValue.Item1, tmpText.gameObject);
        });

        UIUtilities.UpdateTMPTextFont(tmpText, bindableProperty.Value.Item2);
        tmpText.text = bindableProperty.Value.Item1;
        // Unlike the other overload, this one also calls the callback once at bind time with the
        // current font and displayed text.
        callback?.Invoke(bindableProperty.Value.Item2, tmpText.text, tmpText.gameObject);
    }

    /// <summary>
    /// 绑定指定滑动条的值跟随到指定的可绑定对象的属性
    /// </summary>
    /// <param name="sliderPath">相对视图界面预设根节点的路径</param>
    /// <param name="bindableProperty">可绑定对象</param>
    protected void BindValueToSlider(string sliderPath, TBindableProperty<float> bindableProperty)
    {
        var slider = GetUIComponent<Slider>(sliderPath);
        BindValueToSlider(slider, bindableProperty);
    }

    /// <summary>
    /// 绑定指定滑动条的值跟随到指定的可绑定对象的属性
    /// </summary>
    /// <param name="sliderPath">相对视图界面预设根节点的路径</param>
    /// <param name="bindableProperty">可绑定对象</param>
    protected void BindValueToSlider(string sliderPath, TBindableProperty<int> bindableProperty)
    {
        var slider = GetUIComponent<Slider>(sliderPath);
        BindValueToSlider(slider, bindableProperty);
    }

    /// <summary>
    /// 绑定指定滑动条的值跟随到指定的可绑定对象的属性
    /// </summary>
    /// <param name="slider">滑动条</param>
    /// <param name="bindableProperty">可绑定对象</param>
    protected void BindValueToSlider(Slider slider, TBindableProperty<float> bindableProperty)
    {
        slider?.onValueChanged.AddListener(value =>
        {
            // The float is copied as is; the slider has already clamped it to its own min and max
            // range.
            bindableProperty.Value = value;
        });
    }

    /// <summary>
    /// 绑定指定滑动条的值跟随到指定的可绑定对象的属性
    /// </summary>
    /// <param name="slider">滑动条</param>
    /// <param name="bindableProperty">可绑定对象</param>
    protected void BindValueToSlider(Slider slider, TBindableProperty<int> bindableProperty)
    {
        slider?.onValueChanged.AddListener(value =>
        {
            // Rounded to the nearest whole number; for example, 2.6 is stored as 3.
            bindableProperty.Value = Mathf.RoundToInt(value);
        });
    }

    /// <summary>
    /// 绑定指定滑动条的值，将指定可绑定对象的属性值跟随到滑动条
    /// </summary>
    /// <param name="sliderPath">相对视图界面预设根节点的路径</param>
    /// <param name="bindableProperty">可绑定对象</param>
    /// <param name="callback">属性值改变后要执行的回调</param>
    protected void BindSliderToValue(string sliderPath, TBindableProperty<float> bindableProperty, UnityEngine.Events.UnityAction<float, float, GameObject> callback = null)
    {
        var slider = GetUIComponent<Slider>(sliderPath);
        BindSliderToValue(slider, bindableProperty, callback);
    }

    /// <summary>
    /// 绑定指定滑动条的值，将指定可绑定对象的属性值跟随到滑动条
    /// </summary>
    /// <param name="sliderPath">相对视图界面预设根节点的路径</param>
    /// <param name="bindableProperty">可绑定对象</param>
    /// <param name="callback">属性值改变后要执行的回调</param>
    protected void BindSliderToValue(string sliderPath, TBindableProperty<int> bindableProperty, UnityEngine.Events.UnityAction<int, int, GameObject> callback = null)
    {
        var slider = GetUIComponent<Slider>(sliderPath);
        BindSliderToValue(slider, bindableProperty, callback);
    }

    /// <summary>
    /// 绑定指定滑动条的值，将指定可绑定对象的属性值跟随到滑动条
    /// </summary>
    /// <param name="slider">滑动条</param>
    /// <param name="bindableProperty">可绑定对象</param>
    /// <param name="callback">属性值改变后要执行的回调</param>
    protected void BindSliderToValue(Slider slider, TBindableProperty<float> bindableProperty, UnityEngine.Events.UnityAction<float, float, GameObject> callback = null)
    {
        if (slider != null)
        {
            bindableProperty.OnValueChanged((oldValue, newValue) =>
            {
                // Unity clamps the assigned value to the slider's range, and the slider raises
                // onValueChanged when the value changes. The current property value is not copied
                // at bind time.
                slider.value = newValue;
                callback?.Invoke(oldValue, newValue, slider.gameObject);
            });
        }
    }

    /// <summary>
    /// 绑定指定滑动条的值，将指定可绑定对象的属性值跟随到滑动条
    /// </summary>
    /// <param name="slider">滑动条</param>
    /// <param name="bindableProperty">可绑定对象</param>
    /// <param name="callback">属性值改变后要执行的回调</param>
    protected void BindSliderToValue(Slider slider, TBindableProperty<int> bindableProperty, UnityEngine.Events.UnityAction<int, int, GameObject> callback = null)
    {
        if (slider != null)
        {
            bindableProperty.OnValueChanged((oldValue, newValue) =>
            {
                // The int widens to a float implicitly; it is clamped to the slider's range in the
                // same way.
                slider.value = newValue;
                callback?.Invoke(oldValue, newValue, slider.gameObject);
            });
        }
    }

    /// <summary>
    /// 根据指定属性的最大值改变滑动条的数值范围
    /// </summary>
    /// <param name="sliderPath">滑动条路径</param>
    /// <param name="bindableProperty">可绑定对象属性</param>
    /// <param name="callback">属性值改变后要执行的回调</param>
    protected void BindSliderMaxToValue(string sliderPath, TBindableProperty<int> bindableProperty, UnityEngine.Events.UnityAction<int, int, GameObject> callback = null)
    {
        var slider = GetUIComponent<Slider>(sliderPath);
        BindSliderMaxToValue(slider, bindableProperty, callback);
    }

    /// <summary>
    /// 根据指定属性的最大值改变滑动条的数值范围
    /// </summary>
    /// <param name="slider">滑动条</param>
    /// <param name="bindableProperty">可绑定对象属性</param>
    /// <param name="callback">属性值改变后要执行的回调</param>
    protected void BindSliderMaxToValue(Slider slider, TBindableProperty<int> bindableProperty, UnityEngine.Events.UnityAction<int, int, GameObject> callback = null)
    {
        if (slider != null)
        {
            bindableProperty.OnValueChanged((oldValue, newValue) =>
            {
                // The minimum becomes 1 whenever there is at least one step, and 0 when the new
                // maximum is 0.
                var newMinValue = newValue > 0 ? 1 : 0;
                var newMaxValue = newValue;
                // The order is chosen so minValue is never assigned above the current maxValue.
                // Example: max 0, new value 5 gives min 1, which is greater than 0, so max is set
                // to 5 first and then min to 1. With max 10 and new value 3, min is set to 1 and
                // then max to 3.
                if (newMinValue > slider.maxValue) //**保障在设置minValue时不会超过maxValue，参考slider源码
                {
                    slider.maxValue = newMaxValue;
                    slider.minValue = newMinValue;
                }
                else
                {
                    slider.minValue = newMinValue;
                    slider.maxValue = newMaxValue;
                }
                callback?.Invoke(oldValue, newValue, slider.gameObject);
            });
        }
    }

    /// <summary>
    /// 根据指定属性的最大值改变滑动条的数值范围
    /// </summary>
    /// <param name="sliderPath">滑动条路径</param>
    /// <param name="bindableProperty">可绑定对象属性</param>
    /// <param name="callback">属性值改变后要执行的回调</param>
    protected void BindSliderMaxToValue(string sliderPath, TBindableProperty<float> bindableProperty, UnityEngine.Events.UnityAction<float, float, GameObject> callback = null)
    {
        var slider = GetUIComponent<Slider>(sliderPath);
        BindSliderMaxToValue(slider, bindableProperty, callback);
    }

    /// <summary>
    /// 根据指定属性的最大值改变滑动条的数值范围
    /// </summary>
    /// <param name="slider">滑动条</param>
    /// <param name="bindableProperty">可绑定对象属性</param>
    /// <param name="callback">属性值改变后要执行的回调</param>
    protected void BindSliderMaxToValue(Slider slider, TBindableProperty<float> bindableProperty, UnityEngine.Events.UnityAction<float, float, GameObject> callback = null)
    {
        if (slider != null)
        {
            bindableProperty.OnValueChanged((oldValue, newValue) =>
            {
                // Only the maximum follows the property; the float version leaves minValue
                // unchanged.
                slider.maxValue = newValue;
                callback?.Invoke(oldValue, newValue, slider.gameObject);
            });
        }
    }

    /// <summary>
    /// 绑定指定滑动条的值，将指定可绑定对象的浮点型属性值双向绑定到滑动条
    /// </summary>
    /// <param name="sliderPath">滑动条路径</param>
    /// <param name="bindableProperty">可绑定对象的浮点型属性值</param>
    /// <param name="callback">属性值改变后要执行的回调</param>
    protected void TwoWayBindValueToSlider(string sliderPath, TBindableProperty<float> bindableProperty, UnityEngine.Events.UnityAction<float, float, GameObject> callback = null)
    {
        var slider = GetUIComponent<Slider>(sliderPath);
        BindValueToSlider(slider, bindableProperty);
        // When the slider is dragged, it writes the property, and the property's handler writes
        // the same value back. The slider sends no callback when its value is unchanged, which
        // ends the echo.
        BindSliderToValue(slider, bindableProperty, callback);
    }

    /// <summary>
    /// 绑定指定滑动条的值，将指定可绑定对象的整型属性值双向绑定到滑动条
    /// </summary>
    /// <param name="sliderPath">滑动条路径</param>
    /// <param name="bindableProperty">可绑定对象的整型属性值</param>
    /// <param name="callback">属性值改变后要执行的回调</param>
    protected void TwoWayBindValueToSlider(string sliderPath, TBindableProperty<int> bindableProperty, UnityEngine.Events.UnityAction<int, int, GameObject> callback = null)
    { 
        var slider = GetUIComponent<Slider>(sliderPath);
        BindValueToSlider(slider, bindableProperty);
        // With an int property, the echo snaps the slider to the rounded value; for example, a
        // drag to 2.6 stores 3 and moves the slider to 3.
        BindSliderToValue(slider, bindableProperty, callback);
    }

    /// <summary>
    /// 绑定指定UGUI版本下拉框的值，将指定可绑定对象的整型属性值跟随到下拉框
    /// </summary>
    /// <param name="dropDownPath">相对视图界面预设根节点的路径</param>
    /// <param name="bindableProperty">可绑定对象</param>
    protected void BindValueToTMPDropDown(string dropDownPath, TBindableProperty<int> bindableProperty)
    {
        var dropDown = GetUIComponent<TMP_Dropdown>(dropDownPath);
        BindValueToTMPDropDown(dropDown, bindableProperty);
    }

    /// <summary>
    /// 绑定指定UGUI版本下拉框的值，将指定可绑定对象的整型属性值跟随到下拉框
    /// </summary>
    /// <param name="dropDown">下拉框</param>
    /// <param name="bindableProperty">可绑定对象</param>
    protected void BindValueToTMPDropDown(TMP_Dropdown dropDown, TBindableProperty<int> bindableProperty)
    {
        dropDown?.onValueChanged.AddListener(value =>
        {
            // The dropdown reports the index of the selected option, and that index is stored
            // directly.
            bindableProperty.Value = value;
        });
    }

    /// <summary>
    /// 绑定指定UGUI版本下拉框的值，将可绑定对象的属性值跟随到下拉框
    /// </summary>
    /// <param name="dropDownPath">相对视图界面预设根节点的路径</param>
    /// <param name="bindableProperty">可绑定对象</param>
    /// <param name="callback">属性值改变后要执行的回调</param>
    protected void BindTMPDropDownToValue(string dropDownPath, TBindableProperty<int> bindableProperty, UnityEngine.Events.UnityAction<int, int, GameObject> callback = null)
    {
        var dropDown = GetUIComponent<TMP_Dropdown>(dropDownPath);
        BindTMPDropDownToValue(dropDown, bindableProperty, callback);
    }

    /// <summary>
    /// 绑定指定UGUI版本下拉框的值，将可绑定对象的属性值跟随到下拉框
    /// </summary>
    /// <param name="dropDown">下拉框</param>
    /// <param name="bindableProperty">可绑定对象</param>
    /// <param name="callback">属性值改变后要执行的回调</param>
    protected void BindTMPDropDownToValue(TMP_Dropdown dropDown, TBindableProperty<int> bindableProperty, UnityEngine.Events.UnityAction<int, int, GameObject> callback = null)
    {
        if (dropDown != null)
        {
            bindableProperty.OnValueChanged((oldValue, newValue) =>
            {
                // Setting value selects the option at that index and raises onValueChanged, so a
                // widget-to-property listener on the same dropdown runs too.
                dropDown.value = newValue;
                callback?.Invoke(oldValue, newValue, dropDown.gameObject);
            });
        }    
    }

    /// <summary>
    /// 绑定指定UGUI版本下拉框的值，将可绑定对象的属性值双向绑定到下拉框
    /// </summary>
    /// <param name="dropDownPath">相对视图界面预设根节点的路径</param>
    /// <param name="bindableProperty">可绑定对象</param>
    /// <param name="callback">属性值改变后要执行的回调</param>
    protected void TwoWayBindValueToTMPDropDown(string dropDownPath, TBindableProperty<int> bindableProperty, UnityEngine.Events.UnityAction<int, int, GameObject> callback = null)
    {
        var dropDown = GetUIComponent<TMP_Dropdown>(dropDownPath);
        BindValueToTMPDropDown(dropDown, bindableProperty);
        // Neither direction copies the starting value; the dropdown and the property first agree
        // after one of them changes.
        BindTMPDropDownToValue(dropDown, bindableProperty, callback);
    }

    /// <summary>
    /// 绑定指定图片到指定可绑定对象的Sprite值
    /// </summary>
    /// <param name="imagePath">相对视图界面预设根节点的路径</param>
    /// <param name="bindableProperty">可绑定对象的Sprite值</param>
    /// <param name="autoSize">是否按图片原始尺寸调整大小</param>
    protected void BindImageToValue(string imagePath, TBindableProperty<Sprite> bindableProperty, bool autoSize = false)
    {
        var image = GetUIComponent<Image>(imagePath);
        BindImageToValue(image, bindableProperty, autoSize);
    }

    /// <summary>
    /// 绑定指定图片到指定可绑定对象的Sprite值
    /// </summary>
    /// <param name="image">图片</param>
    /// <param name="bindableProperty">可绑定对象的Sprite值</param>
    /// <param name="autoSize">是否按图片原始尺寸调整大小</param>
    protected void BindImageToValue(Image image, TBindableProperty<Sprite> bindableProperty, bool autoSize = false)
    {
        if (image == null)
            return;

        bindableProperty.OnValueChanged((oldValue, newValue) =>
        {
            // Only later changes are applied; the prefab's sprite stays until the property first
            // changes.
            image.sprite = newValue;
            // With autoSize true, the RectTransform is resized to the new sprite's pixel size each
            // time the sprite changes.
            if (autoSize)
                image.SetNativeSize();
        });
    }

    /// <summary>
    /// 绑定指定图片的填充量到指定可绑定对象的浮点值
    /// </summary>
    /// <param name="imagePath">相对视图界面预设根节点的路径</param>
    /// <param name="bindableProperty">可绑定对象的浮点值</param>
    protected void BindImageFilledToValue(string imagePath, TBindableProperty<float> bindableProperty)
    {
        var image = GetUIComponent<Image>(imagePath);
        BindImageFilledToValue(image, bindableProperty);
    }

    /// <summary>
    /// 绑定指定图片的填充量到指定可绑定对象的浮点值
    /// </summary>
    /// <param name="image">图片</param>
    /// <param name="bindableProperty">可绑定对象，可绑定对象的值需要为float类型的，范围区间为[0.0, 1.0]</param>
    protected void BindImageFilledToValue(Image image, TBindableProperty<float> bindableProperty)
    {
        if (image == null)
            return;
        // Only Filled images are bound. Any other image type returns here quietly, with no error
        // logged.
        if (image.type != Image.Type.Filled)
            return;

        bindableProperty.OnValueChanged((oldValue, newValue) =>
        {
            // Unity clamps fillAmount to the range 0 to 1, so, for example, 1.3 shows as a full
            // image.
            image.fillAmount = newValue;
        });
    }

    /// <summary>
    /// 绑定指定图片到指定可绑定对象的Color值
    /// </summary>
    /// <param name="imagePath">相对视图界面预设根节点的路径</param>
    /// <param name="bindableProperty">可绑定对象的Color值</param>
    protected void BindImageColorToValue(string imagePath, TBindableProperty<Color> bindableProperty)
    {
        Image image = GetUIComponent<Image>(imagePath);
        BindImageColorToValue(image, bindableProperty);
    }

    /// <summary>
    /// 绑定指定图片到指定可绑定对象的Color值
    /// </summary>
    /// <param name="image">图片</param>
    /// <param name="bindableProperty">可绑定对象的Color值</param>
    protected void BindImageColorToValue(Image image, TBindableProperty<Color> bindableProperty)
    {
        if (image == null)
            return;

        bindableProperty.OnValueChanged((oldValue, newValue) =>
        {
            // Only later changes are applied; the image keeps its prefab color until the property
            // first changes.
            image.color = newValue;
        });
    }
    #endregion
}

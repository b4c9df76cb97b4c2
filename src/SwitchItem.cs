/*
 * A two-position switch in which clicking either the knob or the whole control flips a Toggle. The
 * Toggle's change handler then slides the knob and its label to the matching side.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchItem : UIView
{
    private bool PresentValue = true;
    private float TweenTime = 0.2f;
    private Button SelectButton;
    private Button SwitchButton;
    private Image Chars;
    private Toggle Value;

    protected override void InitOnce()
    {
        SelectButton= transform.Find("Choice/Select").GetComponent<Button>();
        SwitchButton = transform.Find("Choice").GetComponent<Button>();
        Chars = transform.Find("Choice/Select/Chars").GetComponent<Image>();
        Value = transform.Find("Choice/Value").GetComponent<Toggle>();
        Value.onValueChanged.AddListener(ValueHandler);
        SelectButton.onClick.AddListener(SwitchHandler);
        SwitchButton.onClick.AddListener(SwitchHandler);
    }

    private void SwitchHandler()
    {
        // Both buttons go through the Toggle, so the slide happens only in ValueHandler.
        Value.isOn = !Value.isOn;
    }

    private void ValueHandler(bool newValue)
    {
        // On true, value is -86, so Chars goes to x 86 and the button to x -86. On false the signs
        // swap, so knob and label always move in opposite x directions.
        float value = 86;
        if (newValue) value *= -1;
        UIAnimation.TweenMoveLocalPosition(Chars.transform, new Vector3(value * -1,2.5f,0), TweenTime);
        UIAnimation.TweenMoveLocalPosition(SelectButton.transform, new Vector3(value, -2.5f, 0), TweenTime);
    }
}

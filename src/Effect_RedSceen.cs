/*
 * Fades the attached UI Image from the Color field toward LY.GameFunction.Transparent over
 * Duration seconds of unscaled time. Calling Work during a fade restarts it from the start colour.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Effect_RedSceen : TSceneSingleton<Effect_RedSceen>
{
    [Header("持续时间")]
    public float Duration;
    public Color Color;
    private Coroutine Corou;
    private Image Image;

    void Start()
    {
        Image = GetComponent<Image>();
        Image.color = new Color(1, 1, 1, 0);
    }

    public void Work()
    {
        if (Corou != null)
        {
            StopCoroutine(Corou);
        }

        Corou = StartCoroutine(IE_Work());
    }

    IEnumerator IE_Work()
    {
        float Timer = 0;
        while(Timer < Duration)
        {
            // Unscaled time keeps the fade running while timeScale is zero or slowed.
            Timer += Time.unscaledDeltaTime;
            float t = Timer / Duration;
            Image.color = Color.Lerp(Color, LY.GameFunction.Transparent, t);
            yield return null;
        }

        Corou = null;
    }
}

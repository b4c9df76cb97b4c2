/*
 * At start it logs a first-match string replacement; L loads the asset named by key and logs on
 * callback, and P stops the tween sequence.
 */
using EasyTweener;
using System;
using UnityEngine;
using UnityEngine.UI;

public class test : MonoBehaviour
{
    public string key;

    TweenSequence sequence;

    void Start()
    {
        Debug.Log(replaceOnce("sasadw/Touch/Touch2.wav", "Touch", "ABCDEF"));
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.L))
            AssetsManager.Instance.LoadAssetAsync<UnityEngine.Object>(key,
                delegate (UnityEngine.Object o)
                {
                    Debug.Log("success");
                });

        if (Input.GetKeyDown(KeyCode.P))
            sequence.Stop();
    }

    /// <summary>
    /// For "sasadw/Touch/Touch2.wav", "Touch" is found at 7, giving "sasadw/" + "ABCDEF" +
    /// "/Touch2.wav"; later matches stay.
    /// </summary>
    private static string replaceOnce(string mainString, string oldStr, string newStr)
    {
        int start = mainString.IndexOf(oldStr);
        if (start == -1)
            return mainString;

        // A match at index 0 leaves an empty head.
        string head = start != 0 ? mainString.Substring(0, start) : string.Empty;
        string tail = mainString.Substring(start + oldStr.Length);
        return head + newStr + tail;
    }
}

/*
 * Runs the assigned callback when this component or its GameObject is destroyed.
 */
using System;
using UnityEngine;

public class DestroyDelegator : MonoBehaviour
{
    public Action Callback { get; set; }
    private void OnDestroy()
    {
        Callback?.Invoke();
    }
}

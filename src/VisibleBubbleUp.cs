/*
 * Passes itself to the assigned handler when its renderer becomes visible.
 */
using System;
using UnityEngine;

public class VisibleBubbleUp : MonoBehaviour
{
    public Action<VisibleBubbleUp> objectBecameVisible;
    void OnBecameVisible()
    {
        objectBecameVisible.Invoke(this);
    }
}

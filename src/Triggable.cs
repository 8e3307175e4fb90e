using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Door: a Trigger whose triggerId is in triggerIds opens it.
/// </summary>
public class Triggable : MonoBehaviour
{
    public List<int> triggerIds = new List<int>();

    /// <summary>
    /// An open door is hidden and no longer collides.
    /// </summary>
    public virtual void Open()
    {
        renderer.enabled = false;
        GetComponent<BoxCollider2D>().enabled = false;
    }
}

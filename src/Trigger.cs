using UnityEngine;

/// <summary>
/// Switch: whatever touches it opens every Triggable that answers to its triggerId.
/// </summary>
public class Trigger : MonoBehaviour
{
    public int triggerId;

    void OnCollisionEnter2D(Collision2D col)
    {
        foreach (var t in FindObjectsOfType<Triggable>())
        {
            if (t.triggerIds.Contains(triggerId))
            {
                t.Open();
            }
        }
    }
}

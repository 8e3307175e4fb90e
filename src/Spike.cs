/*
 * Calls BulletShot on any colliding object that has a PhysicalEntity component.
 */
using UnityEngine;

public class Spike : MonoBehaviour
{

    void OnCollisionEnter2D(Collision2D col)
    {
        PhysicalEntity phyEntity = col.gameObject.GetComponent<PhysicalEntity>();
        if (phyEntity != null)
        {
            phyEntity.BulletShot();
        }
    }

}

/*
 * Base for networked objects that react when a bullet hits them.
 */
using UnityEngine;

public abstract class PhysicalEntity : Photon.PunBehaviour
{
    public abstract void BulletShot();
}

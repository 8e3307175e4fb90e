using UnityEngine;

/// <summary>
/// Projectile that stops at the first thing it touches.
/// </summary>
public class Bullet : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}

    /// <summary>
    /// Any collision destroys the bullet; only PhysicalEntity targets are told they were shot
    /// first.
    /// </summary>
    void OnCollisionEnter2D(Collision2D col)
    {
        PhysicalEntity en = col.gameObject.GetComponent<PhysicalEntity>();
        if (en != null)
        {
            en.BulletShot();
        }
        Destroy(gameObject);
    }
	
	// Update is called once per frame
	void Update () {
        // Velocity is reapplied along the bullet's facing every frame: 500/60 ≈ 8.3 units/s at any
        // frame rate.
        rigidbody2D.velocity = transform.right * 500 / 60f;
	}

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }
}

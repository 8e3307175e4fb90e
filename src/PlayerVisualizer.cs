/*
 * Drives the Animator and the facing from Player's moveX and ground flags. It also sends those
 * fields over Photon, so remote copies still animate even though their Player script is disabled.
 */
using UnityEngine;

public class PlayerVisualizer : MonoBehaviour {
    Animator anim;

    Player p;

    /// <summary>
    /// Finds the Player on first use and caches it.
    /// </summary>
    Player player
    {
        get
        {
            if (p == null)
            {
                p = GetComponent<Player>();
                Debug.LogWarning("Player: " + p);
            }
            return p;
        }
    }

	// Use this for initialization
	void Start ()
    {
        anim = GetComponent<Animator>();
    }
	
	// Update is called once per frame
	void Update ()
    {
        anim.SetFloat("speed", Mathf.Abs(player.moveX));
        // Moving left turns the model 180 degrees about y, and a moveX of zero keeps the last
        // facing.
        if (player.moveX < 0)
        {
            transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
        }
        else if (player.moveX > 0)
        {
            transform.rotation = Quaternion.Euler(Vector3.zero);
        }
        anim.SetBool("onTheGround", player.onGroundLeft || player.onGroundRight);
        anim.SetFloat("verticalSpeed", rigidbody2D.velocity.y);
	}

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(player.moveX);
            stream.SendNext(player.onGroundLeft);
            stream.SendNext(player.onGroundRight);
        }
        else
        {
            // Values must be read in the same order they were sent.
            player.moveX = (float)stream.ReceiveNext();
            player.onGroundLeft = (bool)stream.ReceiveNext();
            player.onGroundRight = (bool)stream.ReceiveNext();
        }
    }

}

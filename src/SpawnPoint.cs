/*
 * Marks a place where a player can be spawned, and is hidden in game mode. Each point spawns one
 * player, then sends its used state to the other clients.
 */
using UnityEngine;

public class SpawnPoint : Photon.MonoBehaviour {
    public bool available = true;

	// Use this for initialization
	void Start () {
	    if(Manager.mode == GameMode.InGame)
	    {
            renderer.enabled = false;
	    }
	}

    public bool SpawnPlayer(PhotonPlayer p, string prefab = "Prefabs/Player")
    {
        if (!available)
        {
            return false;
        }
        else
        {
            var pl = PhotonNetwork.Instantiate(prefab, transform.position, Quaternion.identity, 0);
            available = false;
            // The caller creates the object over the network and then hands it to the given
            // player, so that player's client controls it.
            pl.GetPhotonView().TransferOwnership(p.ID);
            return true;
        }
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(available);
        }
        else
        {
            available = (bool)stream.ReceiveNext();
        }
    }
}

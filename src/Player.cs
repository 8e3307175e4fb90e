/*
 * Controls the locally owned player. Each frame it reads input to move, jump and fire networked
 * bullets, and eases the camera toward a chosen rival or the whole level. Copies owned by other
 * clients are disabled on Start. BulletShot freezes the game and marks death, after which OnGUI
 * shows a loss picture and a menu button.
 */
using UnityEngine;
using System.Collections.Generic;

public class Player : PhysicalEntity
{
    /// <summary>
    /// Filled once in Start with the other Player objects present at that moment, so players
    /// spawned later are missing.
    /// </summary>
    List<Player> players = new List<Player>();

    public bool onGroundLeft, onGroundRight;
    public float moveX;
    public int id;
    bool died = false;

    Camera cam;
    Player playerToTrack;


    public GameObject bullet;
    Transform fireSlot;

    public GUIStyle quitStyle;
    public GUISkin skin;
    public Texture2D pic;
    float moveSpeed = 200f;
    float jumpSpeed = 8f;

    public override void BulletShot()
    {
        // Freezes time on this client, which stops movement too, and flags death.
        Time.timeScale = 0f;
        died = true;
    }

    void OnGUI()
    {
        GUI.skin = skin;
        // Both checks are needed because other code, such as the level end, also sets the time
        // scale to zero.
        if (Time.timeScale == 0f && died)
        {
            // Shows this player again, since Start hid the owner's own renderer.
            renderer.enabled = true;
            GUI.Box(new Rect(Screen.width / 4, Screen.height / 4, Screen.width / 2, Screen.height / 2), pic);
            if (GUI.Button(new Rect(Screen.width / 4, Screen.height / 4 * 3, Screen.width / 2, Screen.height / 5), "Main Menu"))
            {
                PhotonNetwork.Disconnect();
                Time.timeScale = 1;
                Application.LoadLevel("MainScene");
            }
        }
        else if (GUI.Button(new Rect(Screen.width - 100, 10, 100, 100), string.Empty, quitStyle))
        {
            // The quit button calls BulletShot on the local copies of the other players and then
            // on this one, which brings up the loss screen here.
            foreach (var p in players)
            {
                p.BulletShot();
            }
            BulletShot();
        }
    }

    void Jump()
    {
        // Casts a 0.01-unit ray down from just below each bottom corner. With scale 1 at (2, 3),
        // the left origin is (1.5, 2.49). A hit means that foot is grounded.
        onGroundLeft = Physics2D.Raycast(transform.position - new Vector3(0, .01f, 0) - transform.up * transform.localScale.y / 2 - transform.right * transform.localScale.y/2, -Vector2.up, .01f);
        onGroundRight = Physics2D.Raycast(transform.position - new Vector3(0, .01f, 0) - transform.up * transform.localScale.y / 2 + transform.right * transform.localScale.y/2, -Vector2.up, .01f);
        if (Input.GetKeyDown(KeyCode.W))
        {
            if (onGroundLeft || onGroundRight)
            {
                // W jumps only while at least one foot is grounded, so there is no jumping in
                // mid-air.
                rigidbody2D.AddForce(Vector2.up * jumpSpeed, ForceMode2D.Impulse);
            }
        }
    }
    void Move()
    {
        moveX = Input.GetAxis("Horizontal");
        // 200/60 is about 3.3 units/s at any frame rate; vertical velocity is kept so gravity and
        // jumps carry on.
        rigidbody2D.velocity = new Vector2(moveX * moveSpeed / 60f, rigidbody2D.velocity.y);
    }

    void Start()
    {
        if (!photonView.isMine)
        {
            this.enabled = false;
        }
        else
        {
            renderer.enabled = false;
        }
        bullet = Resources.Load("Prefabs/bullet") as GameObject;
        fireSlot = transform.FindChild("FireSlot");
        cam = FindObjectOfType<Camera>();

        foreach (var p in FindObjectsOfType<Player>())
        {
            if (p != this)
            {
                players.Add(p);
            }
        }
    }
    public void Fire()
    {
        // Network instantiation creates the bullet on every client, facing the same way as the
        // player.
        PhotonNetwork.Instantiate("Prefabs/bullet", fireSlot.position, transform.rotation, 0);
    }

    public void CameraTrack()
    {
        if (playerToTrack != null)
        {
            // Each frame the camera covers 20% of the remaining distance, so the easing speed
            // depends on frame rate. Size 3 zooms in on the tracked player.
            cam.transform.position = Vector3.Lerp(cam.transform.position, new Vector3(playerToTrack.transform.position.x, playerToTrack.transform.position.y, -10), 0.2f);
            cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, 3f, 0.2f);
        }
        else
        {

            cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, 9f, 0.2f);
            // With no target, the camera zooms out to size 9, centred on (9, 7), the middle of the
            // 19 by 15 grid.
            cam.transform.position = Vector3.Lerp(cam.transform.position, new Vector3(9, 7, -10), 0.2f);
        }
    }

    void Update()
    {
        Move();
        Jump();
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Fire();
        }
        // Keys 1 to 3 toggle tracking of the matching entry in players, and pressing the same key
        // again returns to the overview.
        if (Input.GetKeyDown(KeyCode.Alpha1) && players.Count >= 1)
        {
            if (playerToTrack != players[0])
            {
                playerToTrack = players[0];
            }
            else
            {
                playerToTrack = null;
            }
        }
        if (Input.GetKeyDown(KeyCode.Alpha2) && players.Count >= 2)
        {
            if (playerToTrack != players[1])
            {
                playerToTrack = players[1];
            }
            else
            {
                playerToTrack = null;
            }
        }
        if (Input.GetKeyDown(KeyCode.Alpha3) && players.Count >= 3)
        {
            if (playerToTrack != players[2])
            {
                playerToTrack = players[2];
            }
            else
            {
                playerToTrack = null;
            }
        }
        CameraTrack();
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(id);
        } 
        else
        {
            id = (int)stream.ReceiveNext();
        }
    }
}

/*
 * Checks network sync by running each component's OnPhotonSerializeView twice on one stream: Write
 * lets the owner fill a writing stream and then flips it to reading, and Read passes it to a
 * second instance. Calls through dynamic let the same helpers serve Player, PlayerVisualizer,
 * SpawnPoint and NetworkManager. The second test checks how PlayerVisualizer turns Player state
 * into Animator parameters and facing.
 */
using UnityEngine;
using Xunit;

public class SyncTests : Play
{
    static GameObject Spawn(string prefab) => Object.Instantiate(Resources.Load("Prefabs/" + prefab), Vector3.zero, Quaternion.identity) as GameObject;

    static PhotonStream Write(dynamic owner)
    {
        var stream = new PhotonStream(true);
        owner.OnPhotonSerializeView(stream, new PhotonMessageInfo());
        // Flipping isWriting lets the same stream be read back, with the values in the order they
        // were written.
        stream.isWriting = false;
        return stream;
    }

    static void Read(dynamic copy, PhotonStream stream) => copy.OnPhotonSerializeView(stream, new PhotonMessageInfo());

    [Fact]
    public void CopiesReadBackWhatTheOwnerWrote()
    {
        Engine.Load("GameScene");
        GameObject owner = Spawn("Player"), copy = Spawn("Player");
        var p = owner.GetComponent<Player>();
        p.id = 4;
        p.moveX = -1;
        p.onGroundRight = true;
        Read(copy.GetComponent<Player>(), Write(p));
        // The visualizer's stream is separate, so each component reads only what its own
        // counterpart wrote.
        Read(copy.GetComponent<PlayerVisualizer>(), Write(owner.GetComponent<PlayerVisualizer>()));
        var c = copy.GetComponent<Player>();
        // Only onGroundRight was set, so the copy must keep onGroundLeft false rather than mix up
        // the two flags.
        Assert.Equal((4, -1f, false, true), (c.id, c.moveX, c.onGroundLeft, c.onGroundRight));

        var point = Spawn("SpawnPoint").GetComponent<SpawnPoint>();
        point.available = false;
        var pointCopy = Spawn("SpawnPoint").GetComponent<SpawnPoint>();
        Read(pointCopy, Write(point));
        Assert.False(pointCopy.available);

        // The lobby reads a level name from a stream built by hand, then writes that same name
        // when it serializes.
        var lobby = One<NetworkManager>();
        var stream = new PhotonStream(false);
        stream.SendNext("Other.xml");
        Read(lobby, stream);
        Assert.Equal("Other.xml", Write(lobby).ReceiveNext());
    }

    [Fact]
    public void VisualizerAnimatesAndFacesTheWayOfMoveX()
    {
        Engine.Load("GameScene");
        var go = Spawn("Player");
        var p = go.GetComponent<Player>();
        var anim = go.GetComponent<Animator>();
        Frames(1);
        p.moveX = -1;
        p.onGroundLeft = true;
        go.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 2);
        Frames(1);
        // With moveX -1, speed is 1, one ground flag is enough for onTheGround, and verticalSpeed
        // copies the rigidbody's y velocity of 2.
        Assert.Equal((1f, true, 2f), ((float)anim.parameters["speed"], (bool)anim.parameters["onTheGround"], (float)anim.parameters["verticalSpeed"]));
        Assert.Equal(-1, go.transform.right.x, 3);
        p.moveX = 0;
        Frames(1);
        Assert.Equal(0f, anim.parameters["speed"]);
        // At moveX 0 the player keeps facing left; only a nonzero moveX turns it, as moveX 1 does
        // next.
        Assert.Equal(-1, go.transform.right.x, 3);
        p.moveX = 1;
        Frames(1);
        Assert.Equal(1, go.transform.right.x, 3);
    }
}

/*
 * Drives the game built by Game.Build through 0.1 s frames with named inputs held, then checks
 * positions, spawn counts and health bars against the src scripts. xUnit makes a new instance for
 * each test, so the field initializer rebuilds the scene every time. Most tests run one frame
 * first, so every Start has run before any input is given.
 */
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

//One class, so that the tests run one at a time on the stand-in's shared scene; each builds a fresh one.
public class GameTests
{
    private readonly Game game = Game.Build();
    private GameObject local => game.players[0];
    private Vector3 at => local.transform.position;

    private void Frames(int count, params string[] held)
    {
        for (int i = 0; i < count; i++) game.Frame(held);
    }

    [Fact]
    public void LocalPlayerSpawnsNearPlayerSpawnAndRemoteStays()
    {
        game.Frame();
        Assert.InRange(at.x, 5, 15);
        Assert.InRange(at.z, 5, 15);
        Assert.Equal(default, game.players[1].transform.position);
    }

    [Fact]
    public void WalksForwardAndJumpsBackToGround()
    {
        game.Frame();
        float z = at.z;
        game.Frame("W");
        // A speed of 5 times 0.1 s gives 0.5 units along z for one frame of W.
        Assert.Equal(z + 5.0f * 0.1f, at.z, 4);
        game.Frame("Space");
        Assert.True(at.y > 0);
        Frames(20);
        Assert.Equal(0, at.y);
    }

    [Theory]
    [InlineData("Pickable", true)]
    [InlineData("Untagged", false)]
    public void CarriesOnlyPickableItemAndDropsIt(string tag, bool carried)
    {
        game.Frame();
        game.crate.tag = tag;
        // 1.5 ahead matches holdDistance, and the camera child sits at its player's position
        // facing +z, so a carried crate should end 1.5 ahead of the moved player.
        Vector3 put = game.crate.transform.position = at + new Vector3(0, 0, 1.5f);
        Frames(3, "Mouse0", "W");
        Assert.Equal(carried ? at + new Vector3(0, 0, 1.5f) : put, game.crate.transform.position);
        Vector3 dropped = game.crate.transform.position;
        Frames(3, "W");
        Assert.Equal(dropped, game.crate.transform.position);
    }

    [Fact]
    public void ShootsOneFireballPerCooldown()
    {
        game.Frame();
        game.Frame("Mouse1");
        Transform fireball = GameObject.Find("Fireball(Clone)").transform;
        Assert.Equal(at + new Vector3(0, 0, 2), fireball.position);
        Assert.Equal(new Vector3(0, 0, 1), fireball.forward);
        // Nine more frames of held Mouse1 reach 0.9 s after the first shot and two more reach 1.1
        // s, so the test expects a cooldown longer than 0.9 s and at most 1.1 s.
        Frames(9, "Mouse1");
        Assert.Equal(1, game.Spawned("Fireball"));
        Frames(2, "Mouse1");
        Assert.Equal(2, game.Spawned("Fireball"));
    }

    [Fact]
    public void DamageBleedsEitherPlayerAndKillsOnlyLocalOne()
    {
        game.Frame();
        var shooter = local.GetComponent<PlayerBehaviour>();
        Slider health = local.GetComponent<Slider>();
        shooter.DamagePlayerServerRpc(1, 30);
        Assert.True(game.players[1].GetComponent<ParticleSystem>().isPlaying);
        Assert.False(local.GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal(100, health.value);
        shooter.DamagePlayerServerRpc(0, 30);
        Assert.True(local.GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal(70, health.value);
        // 30 plus 70 brings health to 0, so EntityUIBehaviour refills it to 100 and moves the
        // player to PlayerSpawn.
        shooter.DamagePlayerServerRpc(0, 70);
        Assert.Equal(100, health.value);
        Assert.Equal(GameObject.Find("PlayerSpawn").transform.position, at);
    }

    [Fact]
    public void SpawnsMobAtOnceAndEveryFiveSeconds()
    {
        // The mob is expected on the ground at y 0 even though the spawner is raised to y 1.
        GameObject.Find("Spawner").transform.position = new Vector3(0, 1, 0);
        game.Frame();
        GameObject mob = GameObject.Find("Mob(Clone)");
        Assert.Equal(0, mob.transform.position.y);
        Assert.True(mob.GetComponent<NetworkObject>().IsSpawned);
        Assert.Contains(mob.GetComponent<NavMeshAgent>().areaMask, new[] { 23, 15 });
        // After 50 frames, 5.0 s, one mob is expected; after 52 frames, 5.2 s, two are expected.
        Frames(49);
        Assert.Equal(1, game.Spawned("Mob"));
        Frames(2);
        Assert.Equal(2, game.Spawned("Mob"));
    }

    [Fact]
    public void NothingSpawnsWhileNotListening()
    {
        // IsServer stays true here; only IsListening is cleared.
        NetworkManager.Singleton.IsListening = false;
        Frames(2, "Mouse1");
        Assert.Equal(0, game.Spawned("Fireball") + game.Spawned("Mob"));
    }
}

//The host's part: builds the scene that src/'s scripts expect, as Unity would from the scene and prefabs,
//starts the host and runs one 0.1 s frame per line of standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Holds the two player objects and the crate, which Main and the tests read after each frame.
/// </summary>
public class Game
{
    //Players of client 0 (local) and client 1 (remote)
    public GameObject[] players = new GameObject[2];
    public GameObject crate;

    /// <summary>
    /// Clears the static scene first, since every GameObject constructor adds itself to it. The
    /// NetworkManager is made before the players because SpawnAsPlayerObject registers each player
    /// in NetworkManager.Singleton.ConnectedClients. LocalClientId stays 0, so player 0 is the
    /// local one.
    /// </summary>
    public static Game Build()
    {
        Engine.scene.Clear();
        new GameObject("PlayerSpawn").transform.position = new Vector3(10, 0, 10);
        new GameObject("NetworkManager").AddComponent<NetworkManager>().StartHost();
        var game = new Game();
        // The fireball and mob templates sit in the scene unspawned, so Spawned counts only their
        // clones, whose names end in "(Clone)".
        var fireball = new GameObject("Fireball");
        fireball.AddComponent<NetworkObject>();
        for (ulong id = 0; id < 2; id++)
        {
            var player = game.players[id] = new GameObject("Player" + id);
            // PickUpBehaviour finds the holder's camera by this child name.
            new GameObject("Main Camera").transform.parent = player.transform;
            player.AddComponent<Renderer>();
            player.AddComponent<CharacterController>();
            // Set writes private fields by name through reflection; an unknown name makes GetField
            // return null, and SetValue then throws.
            player.AddComponent<PlayerMovement>().Set("speed", 5.0f).Set("jumpPower", 8.0f);
            player.AddComponent<PlayerBehaviour>().Set("bloodParticles", player.AddComponent<ParticleSystem>()).Set("fireballObject", fireball);
            // The bar's value stays 0 until the first frame runs EntityUIBehaviour.Start.
            var healthBar = player.AddComponent<Slider>();
            healthBar.maxValue = 100;
            player.AddComponent<EntityUIBehaviour>().Set("healthBar", healthBar);
            player.AddComponent<NetworkObject>().SpawnAsPlayerObject(id);
        }
        var mob = new GameObject("Mob");
        mob.AddComponent<NetworkObject>();
        mob.AddComponent<NavMeshAgent>();
        new GameObject("Spawner").AddComponent<SpawnerScript>().Set("spawnObject", mob);
        game.crate = new GameObject("Crate") { tag = "Pickable" };
        game.crate.transform.position = new Vector3(10, 0, 12);
        game.crate.AddComponent<Collider>();
        game.crate.AddComponent<PickUpBehaviour>();
        return game;
    }

    public void Frame(params string[] held) => Engine.Frame(0.1f, new HashSet<string>(held));

    public int Spawned(string prefab) => Engine.scene.Count(g => g.name == prefab + "(Clone)" && g.GetComponent<NetworkObject>().IsSpawned);

    public static void Main()
    {
        var game = Build();
        // Each line is either "hit <client> <damage>", which calls the damage RPC from player 0,
        // or an optional frame count followed by held input names; an empty line runs one frame
        // with nothing held.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string first = words.FirstOrDefault();
            if (first == "hit")
            {
                game.players[0].GetComponent<PlayerBehaviour>().DamagePlayerServerRpc(ulong.Parse(words[1]), int.Parse(words[2]));
            }
            else
            {
                // For "3 W Space" this runs three frames with W and Space held; the count word
                // also stays in the held set, but no Input query looks for it.
                for (int i = int.TryParse(first, out int n) ? n : 1; i > 0; i--) game.Frame(words);
            }
            foreach (var p in game.players)
            {
                Console.Write($"{p.name} {p.transform.position} health {p.GetComponent<Slider>().value} bleeding {p.GetComponent<ParticleSystem>().isPlaying} | ");
            }
            Console.WriteLine($"crate {game.crate.transform.position} | fireballs {game.Spawned("Fireball")} mobs {game.Spawned("Mob")}");
        }
    }
}

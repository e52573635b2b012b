/*
 * On the server, each added player gets the manager's login, is recorded in Players, and is made
 * party owner only if it is the first. When the server reaches gameScene, it builds the map and
 * then spawns one Civilization per player, with colours taken in turn from civColors. On a client,
 * a scene change raises the static ClientOnSceneLoaded event after the base handling.
 */
using System;
using System.Collections.Generic;
using Mirror;
using UnityEngine;

public class MyNetworkManager : NetworkManager
{
    public static bool usedb = true;
    public static event Action ClientOnSceneLoaded;

    public List<PlayerController> Players { get; } = new List<PlayerController>();
    public string login;
    public List<Color> civColors = new List<Color> { Color.blue, Color.red, Color.yellow, Color.magenta };

    public override void OnServerAddPlayer(NetworkConnectionToClient conn)
    {
        base.OnServerAddPlayer(conn);
        PlayerController player = conn.identity.GetComponent<PlayerController>();
        player.loginName = login;
        Players.Add(player);
        player.SetPartyOwner(Players.Count == 1);
    }

    public void StartGame()
    {
        ServerChangeScene("gameScene");
    }

    public override void OnServerSceneChanged(string sceneName)
    {
        if (sceneName != "gameScene") { return; }
        // The map is built before the civilizations are spawned, so the hexes exist by the time
        // units are placed.
        MapBuilder.mapbuilder.BuildMap();
        foreach (PlayerController player in Players)
        {
            GameObject civObject = new GameObject("Civilization_" + player.loginName);
            civObject.AddComponent<NetworkIdentity>();
            Civilization civ = civObject.AddComponent<Civilization>();
            civ.playerName = player.loginName;
            // Colours cycle by player index: the fifth player, at index 4, gets 4 % 4 = 0, which
            // is blue.
            civ.civColor = civColors[Players.IndexOf(player) % civColors.Count];
            NetworkServer.Spawn(civObject);
        }
    }

    public override void OnClientSceneChanged()
    {
        base.OnClientSceneChanged();
        ClientOnSceneLoaded?.Invoke();
    }
}

/*
 * Links each player connection to a server-spawned Character and keeps that character's name in
 * step with the locally entered name. The server registers the player with GameManager and spawns
 * the character, owned by the same connection. The owning client then asks the server to broadcast
 * the character, buffered so late joiners receive it too. On receipt, the owner sends its local
 * name through the server and the camera follows the character.
 */
using System.Collections.Generic;
using FishNet.Managing;
using FishNet.Object;
using FishNet.Object.Synchronizing;
using FishNet.Serializing;
using UnityEngine;

public class Player : NetworkBehaviour
{
    public static Player networkPlayer;
    [SyncVar] public string username;
    public Character character;
    public Character charPrfb;
    public float score;

    public override void OnStartServer()
    {
        base.OnStartServer();
        GameManager.Instance.players.Add(this);
        
        
        // Runs only on the server; passing Owner gives this player's client ownership of the
        // character as well.
        character = Instantiate(charPrfb.gameObject).GetComponent<Character>();
        Spawn(character.gameObject, Owner);
    }

    public override void OnStartClient()
    {
        //Client startup
        base.OnStartClient();

        // Only the owning client claims networkPlayer and requests setup; other copies get the
        // character from the buffered broadcast.
        if (!IsOwner) return;

        networkPlayer = this;
        SetupFromServer();
        Debug.Log("Player ran onStartClient");
    }

    public override void OnStopServer()
    {
        base.OnStopServer();
        GameManager.Instance.players.Remove(this);
    }
    [ServerRpc]
    public void SetupFromServer()
    {
        SetupCharacter(character);
    }

    [ObserversRpc(BufferLast = true)]
    public void SetupCharacter(Character newCharacter)
    {
        //Secure null check
        if (!newCharacter)
        {
            Debug.LogError(LocalConnection + "did not have a refference to their character");
            return;
        }

        character = newCharacter;

        if (IsOwner)
        {
            var playerName = PlayerManager.Instance.PlayerName;
            //Assign the name to the character itself
            ChangeUserName(playerName);
            CameraFollow.Instance.SetTarget(character.transform);
        }

        if (IsServer) Debug.Log("server ran observerrpc");
        else Debug.Log("client ran observerrpc");
    }

    void Update()
    {
        // The username SyncVar is set on the server, so the name is re-sent every frame until the
        // synced value matches the local name.
        if (character && PlayerManager.Instance.PlayerName != username && IsOwner)
        {
            var playerName = PlayerManager.Instance.PlayerName;
            //Assign the name to the character itself
            ChangeUserName(playerName);
        }
    }

    [ServerRpc]
    public void ChangeUserName(string newName)
    {
        username = newName;
        ChangeCharacterName(newName);
    }

    [ObserversRpc]
    public void ChangeCharacterName(string name)
    {
        character.SetName(name);
    }
}

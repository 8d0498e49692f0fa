/*
 * Keeps a static list of the transforms of every target started on the server, adding each on
 * server start and removing it on despawn or server stop.
 */
using System.Collections.Generic;
using FishNet.Connection;
using FishNet.Object;
using UnityEngine;

public class MissileTarget : NetworkBehaviour
{
    public static List<Transform> allTargets = new List<Transform>();

    public override void OnStartServer()
    {
        base.OnStartServer();
        
        
        allTargets.Add(transform);
    }

    public override void OnDespawnServer(NetworkConnection connection)
    {
        base.OnDespawnServer(connection);
        
        
        allTargets.Remove(transform);
    }

    public override void OnStopServer()
    {
        base.OnStopServer();
        
        // List.Remove does nothing for an absent transform, so removing in both callbacks is
        // harmless.
        allTargets.Remove(transform);
    }
}

/*
 * Networked singleton whose canStart flag and players list are synchronized by FishNet, with
 * Instance pointing at whichever copy ran Awake last.
 */
using UnityEngine;
using FishNet.Object.Synchronizing;
using FishNet.Object;


public class GameManager : NetworkBehaviour
{
	public static GameManager Instance {get; private set;}
	
	[SyncVar]
	public bool canStart;
	[SyncObject]
	public readonly SyncList<Player> players = new SyncList<Player>();
	
	
	private void Awake()
	{
		Instance = this;
	}
	
	private void Update()
	{
		if (!IsServer)
			return;
	}
}

/*
 * Sync sends this object's position and velocity to the server, which any client may call; the
 * server relays them to observers, the server itself excluded, who set them on their copy.
 */
using UnityEngine;
using FishNet.Object;


public class SyncRigbod : NetworkBehaviour
{
	public Rigidbody rigbod;
	
	
	public void Sync()
	{
		SyncServer(transform.position, rigbod.velocity);
	}
	
	[ServerRpc(RequireOwnership = false)]
	public void SyncServer(Vector3 newPos, Vector3 newVelocity)
	{
		SyncObservers(newPos, newVelocity);
	}
	
	[ObserversRpc(ExcludeServer = true)]
	public void SyncObservers(Vector3 newPos, Vector3 newVelocity)
	{
		transform.position = newPos;
		rigbod.velocity = newVelocity;
	}
}

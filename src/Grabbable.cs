/*
 * Keeps every Grabbable in the static all list from Awake until OnDestroy. Being grabbed or
 * released, or colliding when syncOnCollision is on, calls sync.Sync().
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using FishNet.Connection;
using FishNet.Object;
using FishNet.Object.Prediction;
using FishNet.Serializing;
using FishNet.Transporting;
using FishNet.Managing;


public class Grabbable : NetworkBehaviour
{
	public static List<Grabbable> all = new List<Grabbable>();
	public Rigidbody rigbod;
	public SyncRigbod sync;
	public bool syncOnCollision = true;
	public GrabBehavior grabber;
	
	
	public void OnGrabbed(GrabBehavior grabber)
	{
		// grabber holds the current holder and is cleared to null on release.
		this.grabber = grabber;
		sync.Sync();
	}
	
	public void OnReleased()
	{
		grabber = null;
		sync.Sync();
	}
	
	private void OnDestroy()
	{
		all.Remove(this);
	}
	
	private void Awake()
	{
		all.Add(this);
	}
	
	private void OnCollisionEnter(Collision collision)
	{
		if (syncOnCollision)
			sync.Sync();
	}
}

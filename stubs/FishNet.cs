// Stand-in for FishNet (Unity networking), which no package registry serves: one process in host mode.
// With no code rewriting an RPC runs in place, as FishNet runs it for the host's own client. The network
// manager spawns objects with their callbacks, spawns the player prefab for the client that connects (FishNet's
// PlayerSpawner) and calls SyncVar OnChange methods once a frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FishNet.Connection;
using FishNet.Managing;
using FishNet.Object;
using FishNet.Object.Synchronizing;
using UnityEngine;

namespace FishNet
{
	public static class InstanceFinder
	{
		public static ServerManager ServerManager => NetworkManager.Instance.ServerManager;
		public static ClientManager ClientManager => NetworkManager.Instance.ClientManager;
	}
}

namespace FishNet.Connection
{
	public class NetworkConnection { }
}

namespace FishNet.Managing
{
	public class NetworkManager : MonoBehaviour
	{
		internal static NetworkManager Instance;
		public GameObject playerPrefab;
		public ServerManager ServerManager { get; } = new ServerManager();
		public ClientManager ClientManager { get; } = new ClientManager();
		internal readonly NetworkConnection local = new NetworkConnection();
		internal readonly List<NetworkBehaviour> spawned = new List<NetworkBehaviour>();
		int nextObjectId;

		void Awake() => Instance = this;

		internal void Spawn(GameObject go, NetworkConnection owner)
		{
			var behaviours = go.components.OfType<NetworkBehaviour>().ToList();
			byte index = 0;
			foreach (var nb in behaviours)
			{
				nb.ObjectId = nextObjectId;
				nb.ComponentIndex = index++;
				nb.Owner = owner;
				nb.CheckSyncVars();
				spawned.Add(nb);
			}
			nextObjectId++;
			behaviours.ForEach(nb => nb.OnStartServer());
			if (ClientManager.Started) behaviours.ForEach(nb => nb.OnStartClient());
		}

		internal void Despawn(GameObject go)
		{
			var behaviours = spawned.Where(nb => ReferenceEquals(nb.gameObject, go)).ToList();
			if (behaviours.Count == 0) return;
			spawned.RemoveAll(behaviours.Contains);
			behaviours.ForEach(nb => nb.OnDespawnServer(nb.Owner));
			if (ClientManager.Started) behaviours.ForEach(nb => nb.OnStopClient());
			behaviours.ForEach(nb => nb.OnStopServer());
			Destroy(go);
		}

		void LateUpdate() => spawned.ToList().ForEach(nb => nb.CheckSyncVars());

		// Stopping server and client despawns what they spawned.
		void OnDestroy()
		{
			foreach (var go in spawned.Select(nb => nb.gameObject).Distinct().ToList()) Despawn(go);
		}
	}

	public class ServerManager
	{
		internal bool Started;

		// Spawns the network objects already in the scene.
		public void StartConnection()
		{
			if (Started) return;
			Started = true;
			foreach (var go in Engine.objects.Where(o => o.GetComponent<NetworkBehaviour>()).ToList())
				NetworkManager.Instance.Spawn(go, null);
		}
	}

	public class ClientManager
	{
		internal bool Started;

		public void StartConnection()
		{
			var manager = NetworkManager.Instance;
			if (Started) return;
			if (!manager.ServerManager.Started)
			{
				Debug.Log("Connection failed: no server to connect to.");
				return;
			}
			Started = true;
			manager.spawned.ToList().ForEach(nb => nb.OnStartClient());
			manager.Spawn(UnityEngine.Object.Instantiate(manager.playerPrefab), manager.local);
		}
	}
}

namespace FishNet.Object
{
	public class NetworkBehaviour : MonoBehaviour
	{
		public int ObjectId { get; internal set; }
		public byte ComponentIndex { get; internal set; }
		public NetworkConnection Owner { get; internal set; }
		readonly Dictionary<FieldInfo, object> syncValues = new Dictionary<FieldInfo, object>();

		static NetworkManager Manager => NetworkManager.Instance;
		bool spawned => Manager.spawned.Contains(this);
		public bool IsServer => spawned && Manager.ServerManager.Started;
		public bool IsOwner => spawned && Owner != null && Owner == LocalConnection;
		public NetworkConnection LocalConnection => Manager.ClientManager.Started ? Manager.local : null;

		public void Spawn(GameObject go, NetworkConnection ownerConnection = null) => Manager.Spawn(go, ownerConnection);
		public void Despawn(GameObject go) => Manager.Despawn(go);

		public virtual void OnStartServer() { }
		public virtual void OnStartClient() { }
		public virtual void OnStopServer() { }
		public virtual void OnStopClient() { }
		public virtual void OnDespawnServer(NetworkConnection connection) { }

		// Compares each [SyncVar] field with its last value; on a change calls OnChange(prev, next, asServer) for the server, then the client.
		internal void CheckSyncVars()
		{
			const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
			foreach (var field in GetType().GetFields(flags))
			{
				var syncVar = field.GetCustomAttribute<SyncVarAttribute>();
				if (syncVar == null) continue;
				var next = field.GetValue(this);
				// Changes are found only when this runs, at spawn and in each LateUpdate. So
				// OnChange fires late, and a value changed and restored within one frame fires
				// nothing; FishNet's SyncVar calls it as the value is set.
				if (syncValues.TryGetValue(field, out var prev) && !Equals(prev, next) && syncVar.OnChange != null)
					foreach (var asServer in new[] { true, false })
						GetType().GetMethod(syncVar.OnChange, flags).Invoke(this, new[] { prev, next, asServer });
				syncValues[field] = next;
			}
		}
	}

	/// <summary>
	/// RequireOwnership is only stored, so a non-owner's call still runs here; FishNet drops such a
	/// call when the flag is true.
	/// </summary>
	public class ServerRpcAttribute : Attribute
	{
		public bool RequireOwnership = true;
	}

	/// <summary>
	/// Both flags are only stored. BufferLast replays nothing to later clients, and ExcludeServer
	/// does not stop the call from running in this host as FishNet would.
	/// </summary>
	public class ObserversRpcAttribute : Attribute
	{
		public bool BufferLast;
		public bool ExcludeServer;
	}

	public class ServerAttribute : Attribute { }
}

namespace FishNet.Object.Synchronizing
{
	public class SyncVarAttribute : Attribute
	{
		public string OnChange;
	}

	public class SyncObjectAttribute : Attribute { }

	/// <summary>
	/// A plain list: its changes reach no one and raise no callbacks, unlike FishNet's SyncList.
	/// </summary>
	public class SyncList<T> : List<T> { }
}

namespace FishNet.Serializing
{
	public class Reader
	{
		readonly byte[] data;
		int position;

		public Reader(byte[] data) => this.data = data;

		// An object id (int) and a component index (byte): that spawned behaviour.
		public NetworkBehaviour ReadNetworkBehaviour()
		{
			int objectId = BitConverter.ToInt32(data, position);
			byte componentIndex = data[position + 4];
			position += 5;
			return NetworkManager.Instance.spawned.Find(nb => nb.ObjectId == objectId && nb.ComponentIndex == componentIndex);
		}
	}

	public static class GenericReader<T>
	{
		public static Func<Reader, T> Read;
	}
}

namespace FishNet.CodeGenerating { }
namespace FishNet.Object.Prediction { }
namespace FishNet.Transporting { }

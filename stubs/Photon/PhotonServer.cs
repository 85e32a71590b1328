// Stand-in for the Photon game server, in process: apps (one per ConnectUsingSettings version string), their rooms
// and players; with the PUN client's per-frame work (queued answers and callbacks, RPC dispatch, serialisation).
// Hosts and tests play the other clients through its public members.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class PhotonServer
{
	// an RPC this client sent to other players
	public class Sent
	{
		public int viewID;
		public string method;
		public object target;	// a PhotonTargets, or the PhotonPlayer it was sent to
		public object[] args;
	}

	// an object a remote player instantiated in a room (created on this client when it is or gets in that room)
	internal class Cached
	{
		public PhotonPlayer owner;
		public string prefab;
		public Vector3 position;
		public Quaternion rotation;
		public int[] ids;
	}

	public static readonly List<Sent> Outbox = new List<Sent>();

	internal static readonly List<PhotonPlayer> players = new List<PhotonPlayer>();	// connected players of all apps
	internal static readonly List<Room> rooms = new List<Room>();

	static readonly Dictionary<int, object[]> streams = new Dictionary<int, object[]>();
	static readonly List<KeyValuePair<int, System.Action>> pending = new List<KeyValuePair<int, System.Action>>();
	static readonly List<KeyValuePair<GameObject, int>> spawned = new List<KeyValuePair<GameObject, int>>();	// network objects here, with their creator
	static int lastSceneSub;
	static float sendTimer;

	const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

#pragma warning disable CA2255
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void Init()
	{
		EngineLoop.Resetting += Reset;
		EngineLoop.BeforeUpdate += Tick;
	}
#pragma warning restore CA2255

	public static void Reset()
	{
		Outbox.Clear();
		players.Clear();
		rooms.Clear();
		streams.Clear();
		pending.Clear();
		spawned.Clear();
		lastSceneSub = 0;
		sendTimer = 0f;
		PhotonNetwork.ResetClient();
	}

	// ---- for hosts and tests: the other clients ----

	// A remote player connected to app; in room roomName unless that is null (the room is made when missing,
	// its first player is its creator and master).
	public static PhotonPlayer AddPlayer(string app, string roomName, string name)
	{
		PhotonPlayer p = new PhotonPlayer(false, name);
		p.app = app;
		players.Add(p);
		if (roomName == null)
			return p;
		Room r = FindRoom(app, roomName);
		if (r == null)
		{
			r = new Room(app, roomName);
			rooms.Add(r);
		}
		p.ID = r.nextActor++;
		p.room = r;
		r.players.Add(p);
		if (r.masterId == 0)
			r.masterId = p.ID;
		if (r == PhotonNetwork.room)
			Later(delegate { Broadcast("OnPhotonPlayerConnected", p); });
		return p;
	}

	// The remote player disconnects: its objects go (here too, when it was in this client's room), the
	// lowest remaining actor number becomes master.
	public static void RemovePlayer(PhotonPlayer p)
	{
		players.Remove(p);
		Room r = p.room;
		if (r == null)
			return;
		bool here = r == PhotonNetwork.room;
		PhotonPlayer master = Depart(p);
		if (!here)
			return;
		foreach (KeyValuePair<GameObject, int> s in spawned.ToArray())
		{
			if (s.Value != p.ID)
				continue;
			if (s.Key != null)
				Object.DestroyImmediate(s.Key);
			spawned.Remove(s);
		}
		Later(delegate
		{
			if (master != null)
				Broadcast("OnMasterClientSwitched", master);
			Broadcast("OnPhotonPlayerDisconnected", p);
		});
	}

	public static Room FindRoom(string app, string name)
	{
		return rooms.Find(r => r.app == app && r.name == name);
	}

	// The remote player (in a room) instantiates a prefab: on this client it is created at once when this client
	// is in that room (views owned by that player, ids set before Awake, OnPhotonInstantiate), else when it joins.
	public static GameObject Instantiate(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
	{
		Cached c = new Cached();
		c.owner = owner;
		c.prefab = prefabName;
		c.position = position;
		c.rotation = rotation;
		GameObject prefab = Resources.Load(prefabName) as GameObject;
		c.ids = new int[prefab == null ? 1 : Mathf.Max(1, ViewsOf(prefab).Length)];
		for (int i = 0; i < c.ids.Length; i++)
			c.ids[i] = NewViewId(owner);
		owner.room.cached.Add(c);
		return owner.room == PhotonNetwork.room ? Spawn(c.prefab, position, rotation, owner, c.ids) : null;
	}

	// An RPC from a remote player reaches this client's copy of the view.
	public static void RPC(PhotonPlayer sender, int viewID, string method, params object[] args)
	{
		PhotonView view = PhotonView.Find(viewID);
		if (view == null)
			Debug.LogError("PUN: Received RPC \"" + method + "\" for viewID " + viewID + " but this PhotonView does not exist!");
		else
			Execute(view, method, args, sender);
	}

	// A serialized stream from a remote player: OnPhotonSerializeView for reading these values.
	public static void Serialize(PhotonPlayer sender, int viewID, params object[] values)
	{
		PhotonView view = PhotonView.Find(viewID);
		if (view == null)
			Debug.LogError("PUN: Received OnSerialization for viewID " + viewID + " but this PhotonView does not exist!");
		else
			Observe(view, new PhotonStream(false, values));
	}

	// The values this client last wrote for that view (null: none yet).
	public static object[] LastStream(int viewID)
	{
		object[] values;
		streams.TryGetValue(viewID, out values);
		return values;
	}

	// ---- the client's side ----

	internal static void Later(System.Action action)
	{
		pending.Add(new KeyValuePair<int, System.Action>(Time.frameCount, action));
	}

	internal static void Broadcast(string message, object arg)
	{
		foreach (GameObject go in EngineLoop.SceneObjects().ToArray())
		{
			if (go != null && go.activeInHierarchy)
				go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}

	static void Tick()
	{
		List<System.Action> due = new List<System.Action>();
		for (int i = 0; i < pending.Count; i++)
		{
			if (pending[i].Key < Time.frameCount)
			{
				due.Add(pending[i].Value);
				pending.RemoveAt(i--);
			}
		}
		foreach (System.Action action in due)
		{
			try
			{
				action();
			}
			catch (System.Exception e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
		}
		sendTimer += EngineLoop.step;
		if (sendTimer + 1e-4f >= 1f / PhotonNetwork.sendRateOnSerialize)
		{
			sendTimer = 0f;
			SerializeOwned();
		}
	}

	internal static void EnterLocal(Room r, bool created)
	{
		PhotonPlayer me = PhotonNetwork.player;
		me.ID = r.nextActor++;
		me.room = r;
		r.players.Add(me);
		if (r.masterId == 0)
			r.masterId = me.ID;
		if (created)
			Broadcast("OnCreatedRoom", null);
		Broadcast("OnJoinedRoom", null);
		foreach (Cached c in r.cached.ToArray())
			Spawn(c.prefab, c.position, c.rotation, c.owner, c.ids);
	}

	// leaves the room (network objects here are removed) and the server
	internal static void DropLocal()
	{
		PhotonPlayer me = PhotonNetwork.player;
		if (me.room != null)
		{
			Depart(me);
			me.ID = -1;
			foreach (KeyValuePair<GameObject, int> s in spawned)
			{
				if (s.Key != null)
					Object.Destroy(s.Key);
			}
			spawned.Clear();
		}
		players.Remove(me);
		me.app = null;
		PhotonNetwork.connectionState = ConnectionState.Disconnected;
	}

	// takes p out of its room; gives the new master when the master left
	static PhotonPlayer Depart(PhotonPlayer p)
	{
		Room r = p.room;
		r.players.Remove(p);
		r.cached.RemoveAll(c => c.owner == p);
		p.room = null;
		if (r.players.Count == 0)
		{
			rooms.Remove(r);
			return null;
		}
		if (r.masterId != p.ID)
			return null;
		PhotonPlayer master = r.players[0];
		foreach (PhotonPlayer other in r.players)
		{
			if (other.ID < master.ID)
				master = other;
		}
		r.masterId = master.ID;
		return master;
	}

	static PhotonView[] ViewsOf(GameObject go)
	{
		return go.GetComponentsInChildren<PhotonView>(true);
	}

	static int NewViewId(PhotonPlayer owner)
	{
		int id;
		do
			id = owner == null ? ++lastSceneSub : owner.ID * 1000 + ++owner.lastViewSub;
		while (PhotonView.Find(id) != null);
		return id;
	}

	// as PUN: the ids go onto the prefab's views before it is cloned, so that Awake sees them
	internal static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, PhotonPlayer owner, int[] ids)
	{
		GameObject prefab = Resources.Load(prefabName) as GameObject;
		if (prefab == null)
		{
			Debug.LogError("PUN: Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder.");
			return null;
		}
		PhotonView[] views = ViewsOf(prefab);
		if (ids == null)
		{
			ids = new int[Mathf.Max(1, views.Length)];
			for (int i = 0; i < ids.Length; i++)
				ids[i] = NewViewId(owner);
		}
		int[] kept = new int[views.Length];
		for (int i = 0; i < views.Length; i++)
		{
			kept[i] = views[i].viewID;
			views[i].viewID = ids[i];
		}
		GameObject go = (GameObject)Object.Instantiate(prefab, position, rotation);
		for (int i = 0; i < views.Length; i++)
			views[i].viewID = kept[i];
		views = ViewsOf(go);
		if (views.Length == 0)
			views = new PhotonView[] { go.AddComponent<PhotonView>() };	// a blank placeholder prefab
		for (int i = 0; i < views.Length; i++)
			views[i].viewID = ids[i];
		spawned.Add(new KeyValuePair<GameObject, int>(go, owner == null ? 0 : owner.ID));
		go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(), SendMessageOptions.DontRequireReceiver);
		return go;
	}

	internal static void SendRpc(PhotonView view, string method, object target, object[] args)
	{
		if (PhotonNetwork.room == null)
		{
			Debug.LogWarning("PUN: RPCs can only be sent in rooms. Call of \"" + method + "\" gets executed locally only, if at all.");
			return;
		}
		if (args == null)
			args = new object[0];
		bool here, others;
		if (target is PhotonPlayer)
		{
			here = ((PhotonPlayer)target).isLocal;
			others = !here;
		}
		else if ((PhotonTargets)target == PhotonTargets.Others || (PhotonTargets)target == PhotonTargets.OthersBuffered)
		{
			here = false;
			others = true;
		}
		else if ((PhotonTargets)target == PhotonTargets.MasterClient)
		{
			here = PhotonNetwork.isMasterClient;
			others = !here;
		}
		else
			here = others = true;
		if (others)
			Outbox.Add(new Sent { viewID = view.viewID, method = method, target = target, args = args });
		if (here)
			Execute(view, method, args, PhotonNetwork.player);
	}

	// runs the [PunRPC] method of that name whose parameters fit, on each component of the view's object
	static void Execute(PhotonView view, string method, object[] args, PhotonPlayer sender)
	{
		if (args == null)
			args = new object[0];
		bool found = false;
		foreach (UnityEngine.MonoBehaviour mb in view.GetComponents<UnityEngine.MonoBehaviour>())
		{
			foreach (MethodInfo m in mb.GetType().GetMethods(Methods))
			{
				if (m.Name != method || !m.IsDefined(typeof(PunRPC), true))
					continue;
				ParameterInfo[] ps = m.GetParameters();
				object[] call = args;
				if (ps.Length == args.Length + 1 && ps[args.Length].ParameterType == typeof(PhotonMessageInfo))
				{
					call = new object[ps.Length];
					args.CopyTo(call, 0);
					call[args.Length] = new PhotonMessageInfo { sender = sender };
				}
				if (!Fits(ps, call))
					continue;
				found = true;
				object result = m.Invoke(mb, call);
				if (result is IEnumerator)
					mb.StartCoroutine((IEnumerator)result);
				break;
			}
		}
		if (!found)
			Debug.LogError("PUN: PhotonView with ID " + view.viewID + " has no method \"" + method + "\" marked with the [PunRPC] attribute that takes " + args.Length + " argument(s).");
	}

	static bool Fits(ParameterInfo[] ps, object[] call)
	{
		if (ps.Length != call.Length)
			return false;
		for (int i = 0; i < ps.Length; i++)
		{
			if (call[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(call[i]))
				return false;
		}
		return true;
	}

	// observed = the components of the view's object that have OnPhotonSerializeView
	static void Observe(PhotonView view, PhotonStream stream)
	{
		foreach (UnityEngine.MonoBehaviour mb in view.GetComponents<UnityEngine.MonoBehaviour>())
		{
			MethodInfo m = mb.GetType().GetMethod("OnPhotonSerializeView", Methods, null, new System.Type[] { typeof(PhotonStream), typeof(PhotonMessageInfo) }, null);
			if (m != null)
				m.Invoke(mb, new object[] { stream, new PhotonMessageInfo() });
		}
	}

	// as PUN: only in a room with other players, views owned here on active objects
	static void SerializeOwned()
	{
		Room r = PhotonNetwork.room;
		if (r == null || r.players.Count < 2)
			return;
		foreach (GameObject go in EngineLoop.SceneObjects().ToArray())
		{
			PhotonView view = go.GetComponent<PhotonView>();
			if (view == null || !go.activeInHierarchy || !view.isMine)
				continue;
			PhotonStream stream = new PhotonStream(true, null);
			try
			{
				Observe(view, stream);
			}
			catch (System.Exception e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			if (stream.Count > 0)
				streams[view.viewID] = stream.ToArray();
		}
	}
}

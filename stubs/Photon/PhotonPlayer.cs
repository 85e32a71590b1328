// Stand-in for Photon PUN classic (1.x): PhotonPlayer, RoomInfo, Room, FriendInfo, AuthenticationValues and
// ExitGames.Client.Photon.Hashtable.
using System.Collections.Generic;

public class PhotonPlayer
{
	public readonly bool isLocal;
	public int ID { get; internal set; }
	public string name { get; set; }
	public string userId { get; set; }

	internal string app;	// the app (version string) this player is connected to, null when not
	internal Room room;
	internal int lastViewSub;

	public PhotonPlayer(bool isLocal, string name)
	{
		this.isLocal = isLocal;
		this.name = name;
		ID = -1;
	}

	internal string FriendKey { get { return string.IsNullOrEmpty(userId) ? name : userId; } }

	// a player of the room this client is in
	public static PhotonPlayer Find(int ID)
	{
		Room r = PhotonNetwork.room;
		return r == null ? null : r.players.Find(p => p.ID == ID);
	}

	public override string ToString()
	{
		return "#" + ID + " '" + name + "'";
	}
}

public class RoomInfo
{
	protected ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable();

	public string name { get; internal set; }
	public ExitGames.Client.Photon.Hashtable customProperties { get { return props; } }
}

// One object per room on the server; PhotonNetwork.room is that object.
public class Room : RoomInfo
{
	internal string app;
	internal List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal int masterId;
	internal int nextActor = 1;
	internal List<PhotonServer.Cached> cached = new List<PhotonServer.Cached>();

	internal Room(string app, string name)
	{
		this.app = app;
		this.name = name;
	}

	public bool visible { get; set; } = true;

	// a null value removes the key
	public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet)
	{
		foreach (KeyValuePair<object, object> entry in new List<KeyValuePair<object, object>>(propertiesToSet))
		{
			if (entry.Value == null)
				props.Remove(entry.Key);
			else
				props[entry.Key] = entry.Value;
		}
	}
}

public class FriendInfo
{
	public bool IsOnline { get; internal set; }
	public string Room { get; internal set; } = "";
	public bool IsInRoom { get { return IsOnline && !string.IsNullOrEmpty(Room); } }
}

public class AuthenticationValues
{
	public string UserId { get; set; }
}

namespace ExitGames.Client.Photon
{
	// a missing key gives null
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get
			{
				object value;
				TryGetValue(key, out value);
				return value;
			}
			set { base[key] = value; }
		}
	}
}

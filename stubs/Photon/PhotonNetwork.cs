// Stand-in for Photon PUN classic (1.x): PhotonNetwork, the one local client. Its calls go to the in-process
// server (PhotonServer) and are answered on a later frame, by callbacks sent to every active object.
using System.Collections.Generic;
using UnityEngine;

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered }

public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting }

/// <summary>
/// No causes are defined in this stub, unlike PUN, whose DisconnectCause names reasons such as
/// ExceptionOnConnect.
/// </summary>
public enum DisconnectCause { }

[System.AttributeUsage(System.AttributeTargets.Method)]
public class PunRPC : System.Attribute
{
}

public static class PhotonNetwork
{
	public static bool autoJoinLobby = true;
	public static int sendRateOnSerialize = 10;

	public static AuthenticationValues AuthValues { get; set; }
	public static List<FriendInfo> Friends { get; internal set; }
	public static ConnectionState connectionState { get; internal set; }
	public static PhotonPlayer player { get; internal set; } = new PhotonPlayer(true, "");

	public static string playerName { get { return player.name; } set { player.name = value; } }
	public static bool connected { get { return connectionState == ConnectionState.Connected; } }
	public static bool inRoom { get { return player.room != null; } }
	public static Room room { get { return player.room; } }
	public static bool isMasterClient { get { return room != null && room.masterId == player.ID; } }
	public static PhotonPlayer masterClient { get { return room == null ? null : PhotonPlayer.Find(room.masterId); } }
	public static PhotonPlayer[] playerList { get { return room == null ? new PhotonPlayer[0] : room.players.ToArray(); } }

	// players of the app this client is connected to (one app per version string)
	public static int countOfPlayers { get { return PhotonServer.players.FindAll(p => p.app != null && p.app == player.app).Count; } }
	public static int countOfPlayersInRooms { get { return PhotonServer.players.FindAll(p => p.app != null && p.app == player.app && p.room != null).Count; } }

	internal static void ResetClient()
	{
		autoJoinLobby = true;
		sendRateOnSerialize = 10;
		AuthValues = null;
		Friends = null;
		connectionState = ConnectionState.Disconnected;
		player = new PhotonPlayer(true, "");
	}

	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (connectionState != ConnectionState.Disconnected)
		{
			Debug.LogWarning("PUN: ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + connectionState);
			return false;
		}
		connectionState = ConnectionState.Connecting;
		PhotonServer.Later(delegate
		{
			if (connectionState != ConnectionState.Connecting)
				return;
			connectionState = ConnectionState.Connected;
			player.app = gameVersion;
			if (AuthValues != null && !string.IsNullOrEmpty(AuthValues.UserId))
				player.userId = AuthValues.UserId;
			PhotonServer.players.Add(player);
			if (autoJoinLobby)
				PhotonServer.Broadcast("OnJoinedLobby", null);
			else
				PhotonServer.Broadcast("OnConnectedToMaster", null);
		});
		return true;
	}

	public static void Disconnect()
	{
		if (connectionState == ConnectionState.Disconnected || connectionState == ConnectionState.Disconnecting)
			return;
		connectionState = ConnectionState.Disconnecting;
		PhotonServer.Later(delegate
		{
			PhotonServer.DropLocal();
			PhotonServer.Broadcast("OnDisconnectedFromPhoton", null);
		});
	}

	static bool OnMaster(string operation)
	{
		if (connected && room == null)
			return true;
		Debug.LogWarning("PUN: " + operation + " failed. Client is not on the master server or is already in a room.");
		return false;
	}

	// roomName null: the server makes up a unique name
	public static bool CreateRoom(string roomName)
	{
		if (!OnMaster("CreateRoom"))
			return false;
		PhotonServer.Later(delegate
		{
			if (!connected || room != null)
				return;
			if (roomName != null && PhotonServer.FindRoom(player.app, roomName) != null)
			{
				PhotonServer.Broadcast("OnPhotonCreateRoomFailed", new object[] { (short)32766, "A game with the specified id already exist." });
				return;
			}
			Room r = new Room(player.app, roomName ?? System.Guid.NewGuid().ToString());
			PhotonServer.rooms.Add(r);
			PhotonServer.EnterLocal(r, true);
		});
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (!OnMaster("JoinRoom"))
			return false;
		PhotonServer.Later(delegate
		{
			if (!connected || room != null)
				return;
			Room r = PhotonServer.FindRoom(player.app, roomName);
			if (r == null)
				PhotonServer.Broadcast("OnPhotonJoinRoomFailed", new object[] { (short)32758, "Game does not exist" });
			else
				PhotonServer.EnterLocal(r, false);
		});
		return true;
	}

	// only visible rooms
	public static bool JoinRandomRoom()
	{
		if (!OnMaster("JoinRandomRoom"))
			return false;
		PhotonServer.Later(delegate
		{
			if (!connected || room != null)
				return;
			// Takes the first visible room of this app without checking whether it is open or
			// full; PUN's random join skips closed and full rooms.
			Room r = PhotonServer.rooms.Find(x => x.app == player.app && x.visible);
			if (r == null)
				PhotonServer.Broadcast("OnPhotonRandomJoinFailed", new object[] { (short)32760, "No match found" });
			else
				PhotonServer.EnterLocal(r, false);
		});
		return true;
	}

	// fills Friends (in the order asked) from the players of this app: by user id, else by player name
	public static bool FindFriends(string[] friendsToFind)
	{
		if (!OnMaster("FindFriends"))
			return false;
		PhotonServer.Later(delegate
		{
			if (!connected || room != null)
				return;
			List<FriendInfo> list = new List<FriendInfo>();
			foreach (string name in friendsToFind)
			{
				// Name stays unset in this stub, whereas PUN fills each FriendInfo's Name with the
				// name that was asked for.
				FriendInfo info = new FriendInfo();
				PhotonPlayer p = PhotonServer.players.Find(x => x.app == player.app && x.room != null && x.FriendKey == name)
					?? PhotonServer.players.Find(x => x.app == player.app && x.FriendKey == name);
				if (p != null)
				{
					info.IsOnline = true;
					if (p.room != null)
						info.Room = p.room.name;
				}
				list.Add(info);
			}
			Friends = list;
			PhotonServer.Broadcast("OnUpdatedFriendList", null);
		});
		return true;
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
	{
		if (room == null)
		{
			Debug.LogError("PUN: Failed to Instantiate prefab: " + prefabName + ". Client should be in a room.");
			return null;
		}
		// The group argument is ignored in this stub; PUN sends the instantiation to that interest
		// group.
		return PhotonServer.Spawn(prefabName, position, rotation, player, null);
	}

	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
	{
		if (!isMasterClient)
		{
			Debug.LogError("PUN: Failed to InstantiateSceneObject prefab: " + prefabName + ". Client is not the MasterClient in this room.");
			return null;
		}
		// Both group and data are dropped in this stub; PUN hands data to the new view as its
		// instantiationData.
		return PhotonServer.Spawn(prefabName, position, rotation, null, null);
	}

	public static void Destroy(PhotonView targetView)
	{
		if (targetView != null)
			Destroy(targetView.gameObject);
		else
			Debug.LogError("PUN: Destroy(targetPhotonView) failed, because targetPhotonView is null.");
	}

	// in a room only the owner (or the master for ownerless views) may; out of a room it is local only
	public static void Destroy(GameObject targetGo)
	{
		PhotonView view = targetGo.GetPhotonView();
		if (view == null)
		{
			Debug.LogError("PUN: Failed to 'network-remove' GameObject because it has no PhotonView: " + targetGo.name);
			return;
		}
		if (inRoom && !view.isMine)
		{
			Debug.LogError("PUN: Failed to 'network-remove' GameObject. Client is neither owner nor masterClient taking over for owner who left: " + view);
			return;
		}
		Object.Destroy(targetGo);
	}
}

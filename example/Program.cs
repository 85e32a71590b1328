// The start: does the engine's part for the game's field map (FieldMap), runs the loop for a few
// seconds and prints what the player would see.
using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Runs the field map from start to finish: it writes the server settings and slot 0, builds the
/// scene, runs EngineLoop for three seconds, and prints what the player would see, followed by any
/// errors that EngineLoop collected.
/// </summary>
public static class Program
{
	public static void Main()
	{
		FieldMap.WriteServerInfo();
		// Writes slot 0 with animal code 25, sex 0, the name "Howler", level 12, exp 20000 and
		// 4321 points. The baby code is 125, which is at least 100, so the pet keys are written
		// too.
		FieldMap.WriteSlot(0, 25, 0, "Howler", 12, 20000, 4321, 125);
		FieldMap.Scene s = FieldMap.Build("Map_Nomal_Siberia");
		EngineLoop.Run(3f);

		// The player object that DemoRPGMovement holds is read only after the loop has run.
		GameObject player = s.demo.newPlayerObject;
		PlayerStat ps = player.GetComponent<PlayerStat>();
		PlayerNameUi tag = ps.NameUiObj.GetComponent<PlayerNameUi>();
		Console.WriteLine("Room: " + PhotonNetwork.room.name + " (" + PhotonNetwork.playerList.Length + " in it) on " + Application.loadedLevelName);
		Console.WriteLine("Player: " + player.name + " at " + player.transform.position + ", HP " + ps.curHP + "/" + ps.GetMaxHp() + ", camera on it: " + (s.camera.GetComponent<SimpleRpgCamera>().target == player.transform));
		Console.WriteLine("HUD: " + s.levelLabel.text + "  exp " + s.expLabel.text + "  points " + s.pointLabel.text + "  eater " + s.eaterSprite.spriteName);
		Console.WriteLine("Name tag: " + tag.label.text + " [" + tag.gradeSprite.spriteName + "]");
		// The pet line is printed only when a pet object exists.
		if (s.demo.petObj)
			Console.WriteLine("Pet: " + s.demo.petObj.name + ", tag " + s.demo.petObj.GetComponent<UiTargetFollow>().targetUi.GetComponent<PetNmaUi>().label.text);
		Console.WriteLine("Friend object: " + s.demo.friendObject.name);
		Console.WriteLine("Loading panel shown: " + s.loadingObj.activeSelf + ", banner shown: " + Advertisement.Banner.showing);
		Console.WriteLine("Chat:\n" + s.chatLabel.text);
		// Errors that EngineLoop recorded while it ran are printed last.
		foreach (string e in EngineLoop.errors)
			Console.WriteLine("Error: " + e);
	}
}

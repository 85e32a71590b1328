using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Owns the two chat views: chatLabel in ChatLabels (every line) and teamChatLabel in
/// TeamChatLabels (team lines), which GameManager.OnChatLabelView switches between.
/// </summary>
public class ChatManager : MonoBehaviour {

	public static ChatManager instans;

	public UILabel chatLabel;
	public UILabel teamChatLabel;
	public int maxLine = 8;

	List<string> chatLines = new List<string>();
	List<string> teamChatLines = new List<string>();

	void Awake()
	{
		instans = this;
	}

	void OnDestroy()
	{
		instans = null;
	}

	public void OnChatCheck(string text, int animalCode, bool isTeamChat)
	{
		if (isTeamChat) {
			// Team lines reach only team-mates of the sender, and only in the team view.
			if (TagManager.instans.TagCheck(animalCode) == "TE")
				AddLine(teamChatLines, teamChatLabel, text);
		} else {
			AddLine(chatLines, chatLabel, text);
		}
	}

	public void OnSystemChat(string text)
	{
		AddLine(chatLines, chatLabel, text);
		AddLine(teamChatLines, teamChatLabel, text);
	}

	void AddLine(List<string> lines, UILabel label, string text)
	{
		lines.Add(text);
		if (lines.Count > maxLine)
			lines.RemoveAt(0);
		label.text = string.Join("\n", lines.ToArray());
	}
}

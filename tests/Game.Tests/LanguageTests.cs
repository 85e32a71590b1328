/*
 * Checks that LanguageChanger, CreateInfoPanel and SkuChanger pick their texts from the
 * UNITY_LANGUAGE setting. Changer builds a LanguageChanger with ko, en and ru texts before it
 * starts, and the tests assert after one frame.
 */
using System;
using UnityEngine;
using Xunit;

// Texts chosen by the system language (the engine's UNITY_LANGUAGE setting).
public class LanguageTests : TestBase
{
	static UILabel Changer(bool isAll)
	{
		GameObject go = new GameObject("Label");
		go.SetActive(false);
		UILabel label = go.AddComponent<UILabel>();
		LanguageChanger lc = go.AddComponent<LanguageChanger>();
		lc.isAll = isAll;
		lc.korea = "ko";
		lc.english = "en";
		lc.russia = "ru";
		go.SetActive(true);
		return label;
	}

	[Fact]
	public void LabelsFollowTheSystemLanguage()
	{
		// Korean uses the korea text. Russian uses the russia text only with isAll and English
		// otherwise; other languages such as French fall back to English.
		Environment.SetEnvironmentVariable("UNITY_LANGUAGE", "Korean");
		UILabel korean = Changer(false);
		UILabel info = new GameObject("Info").AddComponent<UILabel>();
		CreateInfoPanel panel = info.gameObject.AddComponent<CreateInfoPanel>();
		panel.label = info;
		EngineLoop.Frame();
		Assert.Equal("ko", korean.text);
		panel.OnFood();
		Assert.StartsWith("먹이그룹", info.text);

		Environment.SetEnvironmentVariable("UNITY_LANGUAGE", "Russian");
		UILabel onlyEnglish = Changer(false);
		UILabel all = Changer(true);
		EngineLoop.Frame();
		Assert.Equal("en", onlyEnglish.text);
		Assert.Equal("ru", all.text);

		Environment.SetEnvironmentVariable("UNITY_LANGUAGE", "French");
		UILabel fallback = Changer(true);
		EngineLoop.Frame();
		panel.OnLife();
		Assert.Equal("en", fallback.text);
		Assert.StartsWith("According toLife Group", info.text);

		// SkuChanger sets its label when the On_1000 message arrives, here with the Japanese text.
		Environment.SetEnvironmentVariable("UNITY_LANGUAGE", "Japanese");
		UILabel sku = new GameObject("Sku").AddComponent<UILabel>();
		sku.gameObject.AddComponent<SkuChanger>().SendMessage("On_1000");
		Assert.Equal("すべて", sku.text);
	}
}

/*
 * Fills the info label with help text chosen by the device's system language, and closes the panel
 * through CreateManager. OnFood explains food groups and OnLife explains life groups. Each has
 * Korean, Russian, German, Spanish, Italian, Japanese and Turkish texts, with English for every
 * other language.
 */
using UnityEngine;

public class CreateInfoPanel : MonoBehaviour
{
	public UILabel label;

	public void OnFood()
	{
		
		#region
		// Languages are checked one after another with no lookup table. Adding a language means
		// adding a branch here and the same branch in OnLife.
		if(Application.systemLanguage == SystemLanguage.Korean)
		{
			label.text = "먹이그룹(Food Group)에 따라, 섭취할 수 있는 먹이가 달라집니다.";
		}
		else if(Application.systemLanguage == SystemLanguage.Russian)
		{
			label.text = "Согласно Группе еды, съедобная еда изменится.";
		}
		else if(Application.systemLanguage == SystemLanguage.German)
		{
			label.text = "Nach derEssen Gruppe, essbare Nahrung wird anders sein.";
		}
		else if(Application.systemLanguage == SystemLanguage.Spanish)
		{
			label.text = "De acuerdo al Grupo de Comida, la comida comestible será diferente";
		}
		else if(Application.systemLanguage == SystemLanguage.Italian)
		{
			label.text = "In base al Gruppo del Cibo, il cibo commestibile sarà differente.";
		}
		else if(Application.systemLanguage == SystemLanguage.Japanese)
		{
			label.text = "食品グループによると、食用食品が異なります。";
		}
		else if(Application.systemLanguage == SystemLanguage.Turkish)
		{
			label.text = "Yemek Grubunagöre yenilecek yemekler farklı olacaktır.";
		}
		else
		{
			// This is the fallback for any language not matched above, including English.
			label.text = "According to Food Group, edible food will be different.";
		}
		#endregion
	}
	/// <summary>
	/// Uses the same language branches as OnFood, with text about how life groups change power
	/// attack, summon time and group attack power.
	/// </summary>
	public void OnLife()
	{
		#region
		if(Application.systemLanguage == SystemLanguage.Korean)
		{
			label.text = "생활형태(Life Group)에 따라 파워공격 및 동료 재소환 시간, 집단공격력에 차이가 있습니다";
		}
		else if(Application.systemLanguage == SystemLanguage.Russian)
		{
			label.text = "Согласно Группе жизни, сила атаки и время вызова группы изменятся.";
		}
		else if(Application.systemLanguage == SystemLanguage.German)
		{
			label.text = "Nach der Leben Gruppe, power Attack und Ladung, die Angriffskraft der Gruppe wird anders sein";
		}
		else if(Application.systemLanguage == SystemLanguage.Spanish)
		{
			label.text = "De acuerdo al Grupo de vida, poder de ataque y tiempo de invocacion, el poder de ataque del grupo será diferente";
		}
		else if(Application.systemLanguage == SystemLanguage.Italian)
		{
			label.text = "In base al Gruppo Vita, la potenza di attacco e il tempo di raccolta saranno diversi.";
		}
		else if(Application.systemLanguage == SystemLanguage.Japanese)
		{
			label.text = "ライフグループ、パワーアタックと召喚時間によると、グループの攻撃力は異なります";
		}
		else if(Application.systemLanguage == SystemLanguage.Turkish)
		{
			label.text = "Yaşam Grubunagöre güç saldırısı, destek zamanı ve saldırı gücü grubu farklı olacaktır";
		}
		else
		{
			// English fallback for languages not listed above.
			label.text = "According toLife Group, power attack and summons time, attack power of group will be different";
		}
		#endregion
	}
	/// <summary>
	/// Notifies CreateManager that the info panel is closing, then destroys this panel's whole
	/// GameObject.
	/// </summary>
	public void OnClose()
	{
		CreateManager.instance.InfoClose();
		Destroy(gameObject);
	}
}

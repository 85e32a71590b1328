/*
 * Shows the rules panel for the selected map mode. Start reads the saved map index for the current
 * save slot and calls the matching method. That method fills label with rule text in the device's
 * language and shows the panel objects. SetTimer updates the countdown label and OnStart hides the
 * panel; nothing in this class calls either of them.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Each rule method runs a chain of system-language checks, Korean first, ending in an English
/// default, then shows objs.
/// </summary>
public class MapInfo : MonoBehaviour
{
    public UILabel label;
    /// <summary>
    /// Countdown text written by SetTimer.
    /// </summary>
    public UILabel timeLabel;
    /// <summary>
    /// Panel root shown by each rule method and hidden by OnStart.
    /// </summary>
    public GameObject objs;
    /// <summary>
    /// Extra button shown by the baby, group and zombie modes; the champions mode leaves its state
    /// unchanged.
    /// </summary>
    public GameObject buttonObj;
    void Start()
    {
        // The key is the prefix plus the slot, so slot 1 reads "MapSelectIndex1"; each save slot
        // keeps its own map choice.
        int mapIndex = ObscuredPrefs.GetInt("MapSelectIndex" + GameManager.instans.slot);
        // Only indices 12, 13, 14 and 50 have rules here; any other index calls nothing, so the
        // panel keeps its scene state.
        if (mapIndex == 12)
        {
            OnGroupBattle();
        }
        else if (mapIndex == 13)
        {
            OnZombieBattle();
        }
        else if (mapIndex == 14)
        {
            OnChampionsBattle();
        }
        else if (mapIndex == 50)
        {
            OnBabyFiled();
        }
    }

    /// <summary>
    /// Rules for the baby map (index 50): text is chosen by language, then the panel and button are
    /// shown.
    /// </summary>
    public void OnBabyFiled()
    {
        // Korean text uses a square-bracket header, while every other language uses angle
        // brackets.
        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            label.text = "[규칙]\n 1. 잔디밭에서 사랑의 심장을 채우면, 새끼가 태어납니다\n 2. 새끼를 통해 추가 체력 제공(부모의 계급에 따라 달라짐)";
        }
        else if (Application.systemLanguage == SystemLanguage.Russian)
        {
            label.text = "<Правило>\n1. После спариванияв саду, твой детеныш скоро родится.\n2. Детеныш обеспечивает тебедополнительное здоровье(эффект детеныша зависит от уровня игрока).";
        }
        else if (Application.systemLanguage == SystemLanguage.German)
        {
            label.text = "<Regel>\n1. Füllen der Liebe Herz am Gartendein Baby wird bald geboren werden. \n2. Das Baby stellt dir Extra Gesundheitzur Verfügung(Die Wirkung von Baby Buff hängt von der Klasse des Spielers ab)";
        }
        else if (Application.systemLanguage == SystemLanguage.Spanish)
        {
            label.text = "<Regla>\n1. Llenando el corazón de amor en el jardin,tu bebé nacerá pronto. \n2. The baby provide to youextra health(the effect of baby buff depends on the player's grade)";
        }
        else if (Application.systemLanguage == SystemLanguage.Italian)
        {
            label.text = "<Regole>\n1. Riempi il cuore di amore in giardino, il tuo piccolo nascerà molto presto.\n 2. Il piccolo ti assicura salute extra (questo effetto dipende dal grado del giocatore)";
        }
        else if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            label.text = "<ルール>\n1. 庭に愛の心を満たして、あなたの赤ちゃんはすぐに生まれます。\n2. 赤ちゃんは（赤ちゃんのバフの効果がプレイヤーのグレードによって異なります）「あなたに余分な健康を提供します";
        }
        else if (Application.systemLanguage == SystemLanguage.Turkish)
        {
            label.text = "<Kural>\n1. Bahçede kalbini aşkla doldurduğuniçinyakında yavru sahyibi olacaksın. \n2. Yavru sizeekstra sağlık(yavrunun vereceği güç oyuncunun derecesine bağlıdır) verir";
        }
        else
        {
            // Any language without its own branch, including English, ends here.
            label.text = "<Rule>\n1.Filling the love heart at the garden, your baby will be born soon.\n 2. The baby provide to youextra health(the effect of baby buff depends on the player's grade)";
        }
        // objs is shown after the text is set, so the panel appears with its rules already filled.
        objs.SetActive(true);

        buttonObj.SetActive(true);
    }

    /// <summary>
    /// Group battle rules (index 12), whose English text also states that level and stats will be
    /// initialized.
    /// </summary>
    public void OnGroupBattle()
    {

        // Same language order as OnBabyFiled; each branch replaces the whole label text rather
        // than appending to it.
        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            label.text = "[규칙]\n 1. 승리한 먹이그룹에게 더 많은 게임 및 명예 포인트가 제공\n 2. 전투 참여시 기존 레벨 및 능력치 초기화";
        }
        else if (Application.systemLanguage == SystemLanguage.Russian)
        {
            label.text = "<Правило>\n 1. Отдайте больше Очков игры и опыта победителю группы, чем побежденной группе.\n 2. Уровень и статистика будутинициализированы.";
        }
        else if (Application.systemLanguage == SystemLanguage.German)
        {
            label.text = "<Regel>\n 1. Mehr Spiel und Erfahrungspunkte gehen zur gewinennden Gruppe als besiegten Gruppe\n 2. Das Level und die Statistiken werden Initialisiert.";
        }
        else if (Application.systemLanguage == SystemLanguage.Spanish)
        {
            label.text = "<Regla>\n 1. Proveer mas Puntos de Juego y Experiencia al grupo victorioso que al grupo derrotado\n 2. Niveles y estatus seran inicializados.";
        }
        else if (Application.systemLanguage == SystemLanguage.Italian)
        {
            label.text = "<Regole>\n 1. Procura più Punti Gioco ed Esperienza al gruppo vincente.\n 2. I livelli e le statistiche saranno inizializzate.";
        }
        else if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            label.text = "<ルール>\n 1.敗北したグループよりも勝利のグループに多くのゲームと経験のポイントを提供する\n 2.レベルと統計は初期化される";
        }
        else if (Application.systemLanguage == SystemLanguage.Turkish)
        {
            label.text = "<Kural>\n 1. Kazanan gruba kaybedenden daha fazla Oyun ve Deneyim Puanı verilir\n 2. Seviye ve istatistikler sıfırlanacaktır";
        }
        else
        {
            label.text = "<Rule>\n 1. Provide more Game and Experience Points to victourous group than defeated group\n 2. Level and stats will be initialized";
        }
        // Showing the button here as well matches the baby and zombie modes.
        objs.SetActive(true);

        buttonObj.SetActive(true);
    }

    /// <summary>
    /// Zombie battle rules (index 13) have a single rule line in every language.
    /// </summary>
    public void OnZombieBattle()
    {

        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            label.text = "[규칙]\n 1. 승리한 그룹에게 더 많은 게임 및 명예 포인트가 제공";
        }
        else if (Application.systemLanguage == SystemLanguage.Russian)
        {
            label.text = "<Правило>\n1. Отдайте больше Очков игры и опыта победителю группы, чем побежденной группе.";
        }
        else if (Application.systemLanguage == SystemLanguage.German)
        {
            label.text = "<Regel>\n1. Mehr Spiel und Erfahrungspunkte gehen zur gewinennden Gruppe als besiegten Gruppe";
        }
        else if (Application.systemLanguage == SystemLanguage.Spanish)
        {
            label.text = "<Regla>\n1. Proveer mas Puntos de Juego y Experiencia al grupo victorioso que al grupo derrotado";
        }
        else if (Application.systemLanguage == SystemLanguage.Italian)
        {
            label.text = "<Regole>\n1. Procura più Punti Gioco ed Esperienza al gruppo vincente";
        }
        else if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            label.text = "<ルール>\n1. 敗北したグループよりも勝利のグループに多くのゲームと経験のポイントを提供する";
        }
        else if (Application.systemLanguage == SystemLanguage.Turkish)
        {
            label.text = "<Kural>\n1. Kazanan gruba kaybedenden daha fazla Oyun ve Deneyim Puanı verilir";
        }
        else
        {
            label.text = "<Rule> \n1. Provide more Game and Experience Points to victourous group than defeated group";
        }
        objs.SetActive(true);

        buttonObj.SetActive(true);
    }

    /// <summary>
    /// Champions battle rules (index 14): two rule lines, on breaking the guard stone within the
    /// time limit and on the winners' bonus.
    /// </summary>
    public void OnChampionsBattle()
    {
        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            label.text = "[규칙]\n 1. 정해진 시간내에 다른 먹이그룹보다 먼저 수호석상을 깨트리면 승리\n 2. 승리한 그룹에게 더 많은 게임 및 명예 포인트가 제공";
        }
        else if (Application.systemLanguage == SystemLanguage.Russian)
        {
            label.text = "<Правило>\n1. Ты должен разогнать стражу перед другой группойв течение ограниченного времени.\n2. Отдайте больше Очков игры и опыта победителю группы, чем побежденной группе.";
        }
        else if (Application.systemLanguage == SystemLanguage.German)
        {
            label.text = "<Regel>\n1. Du musst die schutzvorrichtung Stein bevor die andere Gruppe brechen,Im Rahmen der begrenzten Zeit.\n2. Mehr Spiel und Erfahrungspunkte gehen zur gewinennden Gruppe als besiegten Gruppe";
        }
        else if (Application.systemLanguage == SystemLanguage.Spanish)
        {
            label.text = "<Regla>\n1. Debes romper al guardia de piedra antes que el otro grupodentro del tiempo limite.\n2. Proveer mas Puntos de Juego y Experiencia al grupo victorioso que al grupo derrotado";
        }
        else if (Application.systemLanguage == SystemLanguage.Italian)
        {
            label.text = "<Regole>\n1. Devi distruggere la pietra di guardia prima dell'altro gruppo entro il tempo massimo.\n2. Procura più Punti Gioco ed Esperienza al gruppo vincente";
        }
        else if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            label.text = "<ルール>\n1. あなたは、限られた時間内に、他のグループの前にガード石を破る必要があります。\n2. 敗北したグループよりも勝利のグループに多くのゲームと経験のポイントを提供する";
        }
        else if (Application.systemLanguage == SystemLanguage.Turkish)
        {
            label.text = "<Kural>\n1. Belirlenen zaman içerisinde muhafız taşını diğer gruptan önce kırmalısınız.\n2. Kazanan gruba kaybedenden daha fazla Oyun ve Deneyim Puanı verilir";
        }
        else
        {
            label.text = "<Rule>\n 1. You have tobreak the guard stone before the other groupwithin the limited time.\n 2. Provide more Game and Experience Points to victourous group than defeated group";
        }
        // Unlike the other three modes, buttonObj is not activated here, so it stays as the scene
        // left it.
        objs.SetActive(true);
    }

    /// <summary>
    /// Writes the countdown from a float number of seconds.
    /// </summary>
    public void SetTimer(float timer)
    {
        // The cast truncates toward zero, so 12.7 shows "Time : 12" and -0.5 shows "Time : 0".
        timeLabel.text = "Time : " + ((int)timer).ToString();
    }

    /// <summary>
    /// Hides the rules panel; buttonObj is left as it is.
    /// </summary>
    public void OnStart()
    {
        objs.SetActive(false);
    }
}

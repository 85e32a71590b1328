/*
 * Synchronizes one networked player avatar over Photon and carries its combat, death, chat and
 * stat messages. Start splits behavior on photonView.isMine. The owning client wires UI buttons,
 * announces itself and reads damage thresholds from ObscuredPrefs. Remote copies turn off movement
 * and, in Update, ease toward the pose received in OnPhotonSerializeView. Damage RPCs lower
 * ps.curHP on the owner only, and at zero PlayerDie spawns a ragdoll, rewards the killer through
 * OnExpUp, respawns and destroys the avatar. Bite state and stats are mirrored by paired RPCs that
 * rebroadcast the resulting values to every client.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PlayerPhotonControl : Photon.MonoBehaviour
{
  private ThirdPersonController _thirdPersonController;
  private PlayerStat ps;
  private Animator animT;
  private BiteCheck bc;

  public SkinnedMeshRenderer smr;

  public GameObject subObject;

  /// <summary>
  /// Quadruped grounder; remote copies switch it off while the received rest flag is set.
  /// </summary>
  private RootMotion.FinalIK.GrounderQuadruped gq;
  /// <summary>
  /// Wing-effect value: loaded per save slot on the owner, overwritten from the stream on remote
  /// copies.
  /// </summary>
  private int wingE;
  /// <summary>
  /// Set once a remote copy has decided whether to show the wing effect, so that decision is made a
  /// single time.
  /// </summary>
  private bool isEffectCheck = false;
  /// <summary>
  /// Final-attacker kills counted by this component; only the fifteenth triggers the super-kill
  /// announcement.
  /// </summary>
  private int killLog = 0;
  private PlayerSound playerSound;
  public int hack;
  private bool isRest;
  /// <summary>
  /// Count of received packets, used to delay the remote wing decision until the third one.
  /// </summary>
  private int sCount = 0;

  private bool isEasterEgg_HopeTree;

  public bool isZombie;
  /// <summary>
  /// Holds the view being dragged only when it is tagged "Ragdoll"; cleared on any undrag.
  /// </summary>
  PhotonView dragObj;

  public GameObject skillEffect;
  /// <summary>
  /// The single running effect parented to this player; RunEffectActive replaces it instead of
  /// stacking copies.
  /// </summary>
  GameObject runEffect;

  /// <summary>
  /// Blood effects are offset by one random value in [-range, range], applied to both the forward
  /// and left axes.
  /// </summary>
  public float bloodRandomRange = 1f;

  /// <summary>
  /// Prefab name looked up under "Ragdolls/" by the three ragdoll spawners.
  /// </summary>
  public string ragdollName="Player Ragdoll_Deer";

  public float ragdollUpGap = 1f;

  /// <summary>
  /// Caches sibling and child components; later code dereferences them directly, so the prefab
  /// needs each one.
  /// </summary>
  void Awake()
  {
    _thirdPersonController = GetComponent<ThirdPersonController>();
    animT = GetComponentInChildren<Animator>();
    bc = GetComponent<BiteCheck>();
    ps = GetComponent<PlayerStat>();
    gq = GetComponentInChildren<RootMotion.FinalIK.GrounderQuadruped>();
    playerSound = GetComponent<PlayerSound>();
  }

  // Use this for initialization
  void Start()
  {
    smr = GetComponentInChildren<SkinnedMeshRenderer>();
    // Remote copies lose input and collision movement so that only Update's interpolation moves
    // their transform.
    if (photonView.isMine == false)
    {
      _thirdPersonController.isControllable = false;
    
      GetComponent<CharacterController>().enabled = false;
    }
    else
    {
      MineInit();
      // Only the owner replaces the field defaults of 70 and 110. Remote copies keep them, and the
      // damage RPCs test thresholds before their owner check.
      hackCheckDam = ObscuredPrefs.GetInt("HACK_NOMAL_DAMAGE");
      hackCheckSkillDam = ObscuredPrefs.GetInt("HACK_SKILL_DAMAGE");
    }
  }

  void MineInit()
  {
    // GameObject.Find returns null for a missing name, so the scene must contain all three buttons
    // or GetComponent throws here.
    GameObject.Find("AttackButton").GetComponent<AttackButton>().callBackObject = gameObject;
    GameObject.Find("PowerBtn").GetComponent<CallBackButton>().callBackObject = gameObject;
    GameObject.Find("SummonButton").GetComponent<CallBackButton>().callBackObject = gameObject;
    hack = ObscuredPrefs.GetInt("Heck");
    
    ps.Init();
    // Animal codes above 90 mark this player as a zombie, which changes experience in OnExpUp and
    // revival in PlayerDie.
    if ((int)TagManager.instans.MyAnimalCode > 90)
    {
      isZombie = true;
    }
    DemoRPGMovement.instance.friendObject.GetPhotonView().RPC("Init", PhotonTargets.All, (string)ps.playerName, (int)TagManager.instans.MyAnimalCode,(int)ps.sex,(int)ps.level);

    // The key is suffixed with the save slot; any positive value turns the wing effect on locally.
    wingE = ObscuredPrefs.GetInt("wingE"+GameManager.instans.slot);
    if (wingE > 0)
    {
      this.gameObject.SendMessage("SetOnEffect_Wing", SendMessageOptions.DontRequireReceiver);
    }
  }

  /// <summary>
  /// Writer and reader must use the same eight values in the same order and types, because each
  /// ReceiveNext is cast positionally.
  /// </summary>
  void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
  {
    if (stream.isWriting)
    {
      stream.SendNext(transform.position);
      stream.SendNext(transform.rotation);
      stream.SendNext(_thirdPersonController._characterState);
      stream.SendNext(animT.GetBool("IsRest"));
      stream.SendNext(animT.GetBool("IsEat"));
      stream.SendNext(animT.GetFloat("Speed"));
      stream.SendNext((int)ps.killCount);
      stream.SendNext(wingE);
    }
    else
    {
      correctPlayerPos = (Vector3)stream.ReceiveNext();
      correctPlayerRot = (Quaternion)stream.ReceiveNext();
      _thirdPersonController._characterState = (CharacterState)stream.ReceiveNext();
      isRest = (bool)stream.ReceiveNext();
      animT.SetBool("IsRest", isRest);
      animT.SetBool("IsEat", (bool)stream.ReceiveNext());
      animT.SetFloat("Speed", (float)stream.ReceiveNext());
      ps.killCount = (int)stream.ReceiveNext();

      wingE = (int)stream.ReceiveNext();
      // Remote wing display is decided once, on the third packet, and only for a value of exactly
      // 1. Later changes to wingE show nothing.
      if (isEffectCheck == false)
      {
        sCount++;
        if (sCount >= 3)
        {
          if (wingE == 1)
          {
            this.gameObject.SendMessage("SetOnEffect_Wing", SendMessageOptions.DontRequireReceiver);
          }
          isEffectCheck = true;
        }
      }
    }
  }

  private Vector3 correctPlayerPos = Vector3.zero;
  private Quaternion correctPlayerRot = Quaternion.identity;
  void Update()
  {
    if (photonView.isMine == false)
    {
      // A factor of deltaTime*5 at 60 fps is about 0.083, closing roughly 8% of the gap each
      // frame. A gap of 10 units or more snaps instead.
      transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5);
      transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 5);
      if (Vector3.Distance(transform.position, correctPlayerPos) >= 10)
      {
        transform.position = correctPlayerPos;
      }
      gq.gameObject.SetActive(!isRest);
     
      return;
    }
    // Starts at 3 seconds; while positive, the owner's damage handlers return before touching HP.
    if (invincibilityTime > 0)
    {
     invincibilityTime -= Time.deltaTime;
    }

    // Sends the HP fraction to the name UI, for example 50 / 200 gives 0.25.
    ps.NameUiObj.SendMessage("SetHpFill", (float)ps.curHP / ps.GetMaxHp(), SendMessageOptions.DontRequireReceiver);
  }

  private void SetHopeTree(bool isOn)
  {
    isEasterEgg_HopeTree = isOn;
  }

  /// <summary>
  /// Prefixes the player name and "[-]", then broadcasts with the animal code and team flag. The
  /// matching text only writes a log line.
  /// </summary>
  void OnChat(string text)
  {
      if (isEasterEgg_HopeTree && text == "Apple")
      {
        Debug.Log("isEasterEgg_HopeTree");
      }
      text = ps.playerName + ":[-]" + text;
    photonView.RPC("ChatRpc", PhotonTargets.All, text,(int)TagManager.instans.MyAnimalCode,GameManager.instans.isTeamChat);

  }

  /// <summary>
  /// Returns true as soon as any character lies in U+2E80..U+9FFF; an empty string returns false.
  /// </summary>
  private bool IsCJK(string ch)
  {
    for (int i = 0; i < ch.Length; i++)
    {
      if (((ch[i] >= 0x2E80) && (ch[i] <= 0x9FFF)))
      {
        return true;
      }
    }
    return false;
  }

  void OnSystemChat()
  {
    // Builds the join message from the slot's stored name plus " In".
    string text = ObscuredPrefs.GetString("PlayerName" + GameManager.instans.slot)+" In";
    photonView.RPC("OnPlayerInChat", PhotonTargets.All,text, (int)TagManager.instans.MyAnimalCode);
  }

  void OnSuperKillChat()
  {
    string text = "[FF0000]Attention! ["+ps.playerName+"] became a cruel hunter";
    photonView.RPC("SystemChatRpc", PhotonTargets.All, text);
  }

  [PunRPC]
  public void ChatRpc(string text, int animalCode, bool isTeamChat)
  {
    // Own messages are prefixed green and others orange before the audience filter below.
    if (photonView.isMine)
      text = "[00FF00]" + text;
    else
      text = "[FFA500]" + text;
    // Zombie players display only messages from codes 90 and up; other players display only codes
    // up to 90.
    if (TagManager.instans.isZombiePlayer==true&&animalCode>=90)
    {
      ChatManager.instans.OnChatCheck(text,animalCode,isTeamChat);
    }
      
    else if(TagManager.instans.isZombiePlayer==false&& animalCode <= 90)
      ChatManager.instans.OnChatCheck(text, animalCode, isTeamChat);

  }

  [PunRPC]
  public void SystemChatRpc(string text)
  {
    ChatManager.instans.OnSystemChat(text);
  }

  [PunRPC]
  public void OnPlayerInChat(string text, int code)
  {
    if (photonView.isMine)
      text = "[00FF00]" + text;
    else
    {
      // Other players' join lines become green with "[Team] " when the code tags as "TE",
      // otherwise yellow.
      if (TagManager.instans.TagCheck(code) == "TE")
        text = "[00FF00][Team] " + text;
      else
        text = "[FFFF00]" + text;
    }
    if (TagManager.instans.isZombiePlayer == true && code >= 90)
    {
      ChatManager.instans.OnSystemChat(text);
    }
    else if (TagManager.instans.isZombiePlayer == false && code <= 90)
      ChatManager.instans.OnSystemChat(text);
    
  }


  [PunRPC]
  public void SetKing(bool isOn)
  {
    
    ps.NameUiObj.GetPhotonView().RPC("SetKingSprite", PhotonTargets.All, isOn);
  }

  /// <summary>
  /// Scene objects can only be instantiated by the master client in PUN. Ownership is then handed
  /// to this avatar's owner, and the owner of vId is told to follow the new view.
  /// </summary>
  [PunRPC]
  public void OnRagdoll(int vId)
  {
      GameObject go =
          PhotonNetwork.InstantiateSceneObject("Ragdolls/" + ragdollName,
              transform.position + Vector3.up * ragdollUpGap,
              transform.rotation, 0, null);

      go.GetPhotonView().TransferOwnership(photonView.owner);
      PhotonView v = PhotonView.Find(vId);
      v.RPC("RagdollCamSet", v.owner, go.GetComponent<PhotonView>().viewID);
  }

  /// <summary>
  /// Owner-side ragdoll: instantiated under the local player, with the camera hookup sent locally
  /// through FriendPhotonObject.
  /// </summary>
  public void OnMyRagdoll()
  {
    GameObject go =
        PhotonNetwork.Instantiate("Ragdolls/" + ragdollName,
          transform.position + Vector3.up * ragdollUpGap,
          transform.rotation, 0);

    go.GetPhotonView().TransferOwnership(photonView.owner);
    FriendPhotonObject.instance.SendMessage("MyRagdollCamSet", go.GetPhotonView().viewID);
  }

  /// <summary>
  /// Called on the master through EatDie. The ragdoll stays a scene object and is immediately
  /// marked as dragged by view monVid on all clients.
  /// </summary>
  [PunRPC]
  public void OnEatDieRagdoll(int vId,int monVid)
  {
    GameObject go =
    PhotonNetwork.InstantiateSceneObject("Ragdolls/" + ragdollName,
              transform.position + Vector3.up * ragdollUpGap,
              transform.rotation, 0, null);
    PhotonView v = PhotonView.Find(vId);
    v.RPC("RagdollCamSet", v.owner, go.GetComponent<PhotonView>().viewID);
    go.GetComponent<PhotonView>().RPC("OnEatDragged", PhotonTargets.All, monVid);
  }

  /// <summary>
  /// Radius for sharing kill experience. A boss kill sets it to 9999, and nothing shown lowers it
  /// again.
  /// </summary>
  private ObscuredFloat ExpDist = 15;
  void SetExpDist(float dist)
  {
    ExpDist = dist;
  }

  /// <summary>
  /// Only the owner applies experience. Out-of-range values are clamped: 0 or less becomes 10, and
  /// 10000 or more becomes 10000.
  /// </summary>
  [PunRPC]
  public void OnExpUp(int exp,bool finalAttacker,int animalCode,bool isBossDie=false)
  {
    if (photonView.isMine == false)
      return;
    if (exp <= 0)
      exp = 10;
    else if (exp >= 10000)
    {
      exp = 10000;
    }
    if (isBossDie == true)
      ExpDist = 9999;
    // Zombie halving uses integer division. Code 99 halves kills of codes 0–19, and other zombies
    // halve codes 20–30, for example 25 → 12.
    if (isZombie == true)
    {
      if (animalCode >= 0 && animalCode <= 30)
      {
        if ((int)TagManager.instans.MyAnimalCode == 99)
        {
          if (animalCode < 20)
            exp /= 2;
        }
        else if (animalCode >= 20)
          exp /= 2;
      }
    }



    ps.SetExpAndPoint(exp);
    ExpMoveManager.instance.OnExp(exp);
    if (finalAttacker == true)
    {
      // Each "TE" object within ExpDist makes its parent view's owner receive a third of the
      // experience, truncated (100 → 33). It is sent with finalAttacker false, so it neither
      // cascades nor counts kills.
      GameObject[] objs = GameObject.FindGameObjectsWithTag("TE");
      // Per-animal kill count, keyed by code and slot.
      int kill = ObscuredPrefs.GetInt("KillCode"+animalCode+"/"+GameManager.instans.slot);
      kill += 1;
      ObscuredPrefs.SetInt("KillCode"+ animalCode + "/" + GameManager.instans.slot,kill);
      ps.KillUp();
      for (int a=0;a<objs.Length;a++)
      {
        if (objs[a] && Vector3.Distance(this.transform.position,objs[a].transform.position)<=ExpDist)
        {
          PhotonView p = objs[a].transform.parent.gameObject.GetPhotonView();
          p.RPC("OnExpUp", p.owner, (int)(exp / 3f), false,animalCode,isBossDie);
        }
          
      }

      //드래곤
      if (animalCode == 110)
      {
        // The counter stops rising at 999, because 1000 is never stored.
        int dragonC = ObscuredPrefs.GetInt("DragonKill" + GameManager.instans.slot) + 1;
        if (dragonC < 1000)
          ObscuredPrefs.SetInt("DragonKill"+ GameManager.instans.slot, dragonC);
      }
      //보스
      else if(animalCode >= 120)
      {
        int bossC= ObscuredPrefs.GetInt("BigMonster" + GameManager.instans.slot) + 1;
        if (bossC < 1000)
          ObscuredPrefs.SetInt("BigMonster" + GameManager.instans.slot, bossC);
        photonView.RPC("SetPlayerToBoss", PhotonTargets.All, (int)TagManager.instans.MyAnimalCode,animalCode);
      }
      killLog += 1;
      if (killLog == 15)
      {
        OnSuperKillChat();
      }
    }
  }

  [PunRPC]
  void SetPlayerToBoss(int AnimCode, int KillCode)
  {
    
    DemoRPGMovement.instance.OnPlayerToBoss(AnimCode,KillCode);
  }

  ObscuredFloat invincibilityTime = 3;

  /// <summary>
  /// Incoming damage at or above these values makes the sender's owner receive HackOut.
  /// </summary>
  public ObscuredInt hackCheckDam = 70;
  public ObscuredInt hackCheckSkillDam = 110;

  [PunRPC]
  void OnAttackDam(float damage, int viewId)
  {
    
    // Runs on every client that gets the RPC. Lookup or send failures are swallowed, and the blood
    // effect also spawns on every client.
    if (hackCheckDam <= damage)
    {
      PhotonView p2 = PhotonView.Find(viewId);
      try
      {
        p2.RPC("HackOut", p2.owner);
      }catch
      {}
    }
    float ranRange = Random.Range(-bloodRandomRange, bloodRandomRange);
    Instantiate((GameObject)Resources.Load("Effect/BloodEffect"), transform.position + Vector3.forward * ranRange + Vector3.left * ranRange, Quaternion.identity);

    // Everything after this line changes HP, so it runs only on the owner after invincibility
    // ends.
    if (invincibilityTime > 0 || photonView.isMine == false)
      return;

    if (TagManager.instans.isZombiePlayer == true)
    {
      // HP at or above the stored limit sets "Heck" and shows the popup, but the hit is still
      // applied.
      if (ObscuredPrefs.GetInt("HACK_MAX_HP_ZOMBIE") <= (float)ps.curHP)
      {
        ObscuredPrefs.SetInt("Heck", 1);
        DiePanel.instance.OnHeckPopup();
      }
    }
    else
    {
      if (ObscuredPrefs.GetInt("HACK_MAX_HP") <= (float)ps.curHP)
      {
        ObscuredPrefs.SetInt("Heck", 1);
        DiePanel.instance.OnHeckPopup();
      }
    }
    // Defence is subtracted with a floor of 1: 50 against 20 deals 30, and 30 against 40 deals 1.
    float minimum = damage - (float)ps.GetDefence();
    if (minimum <= 1)
      minimum = 1;

    if (DemoRPGMovement.instance.isCamPlayer == false)
    {
      DemoRPGMovement.instance.OnCamPlayerTarget();
    }

    ps.curHP -= minimum;
    

    if ((float)ps.curHP <= 0)
    {
      PlayerDie(viewId);
    }
    // Marks that a hit has landed, which lets OnSkillDam's lethal branch kill instead of leaving 1
    // HP.
    isFristTouch = true;
  }
  ObscuredBool isFristTouch = false;
  [PunRPC]
  void OnSkillDam(float damage, int viewId)
  {
    // Same checks as OnAttackDam but against the skill threshold.
    if (hackCheckSkillDam <= damage)
    {
      PhotonView p2 = PhotonView.Find(viewId);
      try
      {
        p2.RPC("HackOut", p2.owner);
      }
      catch
      { }
    }
    float ranRange = Random.Range(-bloodRandomRange, bloodRandomRange);
    Instantiate((GameObject)Resources.Load("Effect/BloodEffect"), transform.position + Vector3.forward * ranRange + Vector3.left * ranRange, Quaternion.identity);

    if (invincibilityTime > 0 || photonView.isMine == false)
      return;

    if (TagManager.instans.isZombiePlayer == true)
    {
      if (ObscuredPrefs.GetInt("HACK_MAX_HP_ZOMBIE") <= (float)ps.curHP)
      {
        ObscuredPrefs.SetInt("Heck", 1);
        DiePanel.instance.OnHeckPopup();
      }
    }
    else
    {
      if (ObscuredPrefs.GetInt("HACK_MAX_HP") <= (float)ps.curHP)
      {
        ObscuredPrefs.SetInt("Heck", 1);
        DiePanel.instance.OnHeckPopup();
      }
    }
    float minimum = damage - (float)ps.GetDefence();
    if (minimum <= 1)
      minimum = 1;

    if (DemoRPGMovement.instance.isCamPlayer == false)
    {
      DemoRPGMovement.instance.OnCamPlayerTarget();
    }

    ps.curHP -= minimum;

    // A lethal skill hit before any earlier hit leaves the player at 1 HP. A non-lethal one plays
    // the hit reaction.
    if ((float)ps.curHP <= 0)
    {
      
      if(isFristTouch==false)
      {
        ps.curHP = 1;
      }
      else
        PlayerDie(viewId);
    }
    else
    {
      _thirdPersonController.OnHit();
    }
    isFristTouch = true;
  }

  /// <summary>
  /// Set after a death or zombie revival so a second PlayerDie spawns no extra ragdoll.
  /// </summary>
  ObscuredBool isRg = false;

  void PlayerDie(int viewId)
  {
    // A zombie not yet upgraded revives on its first death, with no reward to the killer, and
    // later calls return immediately.
    if (isZombie == true && ps.isUpZombie == false&&isRg==false)
    {
      DemoRPGMovement.instance.OnZombieUp();
      isRg = true;
      return;
    }
    else if (isZombie == true && ps.isUpZombie == false && isRg == true)
    {
      return;
    }
    if (isRg == false)
    {
      OnMyRagdoll();
      ps.Die();
    }
    try
    {
      // Reports the death to the master client; without a special map the exception is only
      // logged.
      SpecialMapManager.instance.photonView.RPC("OnKillUp", PhotonTargets.MasterClient, (int)TagManager.instans.MyAnimalCode);
    }
    catch
    {
      Debug.Log("NoSpMap_Er");
    }
   
    // A death reward outside 1..4999 sets "Heck" and the killer gets nothing. Otherwise the
    // killer's owner receives the final-attacker reward plus a check on the same amount.
    if (ps.GetDieExpPoint() >= 5000 || ps.GetDieExpPoint() <= 0)
    {
      ObscuredPrefs.SetInt("Heck", 1);
      DiePanel.instance.OnHeckPopup();
    }
    else
    {
      try
      {
        PhotonView p = PhotonView.Find(viewId);
        p.RPC("OnExpUp", p.owner, (int)ps.GetDieExpPoint(), true,(int)TagManager.instans.MyAnimalCode, false);

        p.RPC("ExpHackCheck", p.owner, (int)ps.GetDieExpPoint(),FriendPhotonObject.instance.photonView.viewID);
      }
      catch
      {
        Debug.Log("OnExpUp Erro");
      }
    }

    
    // Teardown order: mark dead, spawn the death object, request respawn, then destroy the UI
    // before the avatar.
    isRg = true;

    DemoRPGMovement.instance.SendMessage("DieObjectInstaniate", transform.position, SendMessageOptions.DontRequireReceiver);
    GameManager.instans.Respawn();
    

    PhotonNetwork.Destroy(GetComponent<UiTargetFollow>().targetUi.gameObject);
    PhotonNetwork.Destroy(gameObject);
  }

  /// <summary>
  /// Owner-only death with no killer reward, reached through HackDie.
  /// </summary>
  void DownDie()
  {
    if(photonView.isMine==false)
      return;


    OnMyRagdoll();
    ps.Die();
    try
    {
      SpecialMapManager.instance.photonView.RPC("OnKillUp", PhotonTargets.MasterClient, (int)TagManager.instans.MyAnimalCode);
    }
    catch
    {
      Debug.Log("NoSpMap_Er");
    }


    DemoRPGMovement.instance.SendMessage("DieObjectInstaniate", transform.position, SendMessageOptions.DontRequireReceiver);
    GameManager.instans.Respawn();


    PhotonNetwork.Destroy(GetComponent<UiTargetFollow>().targetUi.gameObject);
    PhotonNetwork.Destroy(gameObject);
  }

  [PunRPC]
  public void EatDie(int viewId)
  {
    // The ragdoll is created by the master, while the rest of the teardown runs on whichever
    // client receives EatDie.
    photonView.RPC("OnEatDieRagdoll", PhotonTargets.MasterClient, FriendPhotonObject.instance.photonView.viewID, viewId);
    ps.Die();
    DemoRPGMovement.instance.SendMessage("DieObjectInstaniate", transform.position, SendMessageOptions.DontRequireReceiver);
    GameManager.instans.Respawn();
   
    PhotonNetwork.Destroy(GetComponent<UiTargetFollow>().targetUi.gameObject);
    PhotonNetwork.Destroy(gameObject);
  }

  /// <summary>
  /// The effect is broadcast before the destroy so remote clients still have this view to play it
  /// on.
  /// </summary>
  public void OnZombieUp()
  {
    photonView.RPC("OnZombieUpEffect", PhotonTargets.All);
    PhotonNetwork.Destroy(GetComponent<UiTargetFollow>().targetUi.gameObject);
    PhotonNetwork.Destroy(gameObject);
  }
  [PunRPC]
  void OnZombieUpEffect()
  {
    Instantiate((GameObject)Resources.Load("Effect/ZombieUpEffect"), transform.position, Quaternion.identity);
  }

  public void TaggetDragged(GameObject obj)
  {
    // Ownership is taken for any object, but only "Ragdoll"-tagged ones are stored and told they
    // are dragged.
    PhotonView p = obj.GetComponent<PhotonView>();
    p.TransferOwnership(PhotonNetwork.player);
    if (obj.CompareTag("Ragdoll"))
    {
      dragObj = p;
      p.RPC("OnDragged", PhotonTargets.All, photonView.viewID);
    }
  }
  public void TaggetUnDragged(GameObject obj)
  {
    dragObj = null;
    PhotonView p = obj.GetComponent<PhotonView>();
    if (obj.CompareTag("Ragdoll") || obj.CompareTag("UnRagdoll"))
    {
      p.RPC("UnDragged", PhotonTargets.All, photonView.viewID);
    }
  }

  public void TeamSummon()
  {
    // Sends this view id to the owner of every "TE" object's parent; with none found, nothing is
    // sent.
    GameObject[] objs = GameObject.FindGameObjectsWithTag("TE");
    for (int a = 0; a < objs.Length; a++)
    {
      PhotonView p = objs[a].transform.parent.GetComponent<PhotonView>();
      p.RPC("SetSummonTarget", p.owner, photonView.viewID);
    }
  }

  [PunRPC]
  void SetSummonTarget(int vId)
  {
    _thirdPersonController.SetSummon(vId);
  }

  [PunRPC]
  void OnAnimSet(int num)
  {
    // Every code updates the animation, but only 2 and 3 also play attack or skill sounds.
    _thirdPersonController.SetTriggerStyleInt(num);

    if(num==2)
      playerSound.AttackSoundPlayOneShot();
    else if(num==3)
      playerSound.SkillSoundPlayOneShot();
  }

  [PunRPC]
  void SetBite(int weight, int bitePlayer)
  {
    bc.SetBite(weight, bitePlayer);
    // The receiving client applies the bite, then rebroadcasts BiteCheck's resulting weight and
    // three slots so all copies match.
    photonView.RPC("SetBiteInfo", PhotonTargets.All, bc.weight, bc.bitePlayer1, bc.bitePlayer2, bc.bitePlayer3);
  }
  [PunRPC]
  void UnBite(int weight, int bitePlayer)
  {
    bc.UnBite(weight, bitePlayer);
    photonView.RPC("SetBiteInfo", PhotonTargets.All, bc.weight, bc.bitePlayer1, bc.bitePlayer2, bc.bitePlayer3);
  }

  [PunRPC]
  void SetBiteInfo(int weight, int bitePlayer1, int bitePlayer2, int bitePlayer3)
  {
    bc.weight = weight;
    bc.bitePlayer1 = bitePlayer1;
    bc.bitePlayer2 = bitePlayer2;
    bc.bitePlayer3 = bitePlayer3;
  }

  [PunRPC]
  void SkindEnable(bool isOn)
  {
    // Hides or shows the mesh, wing and collider everywhere. Only the owner also toggles its name
    // UI and reapplies camera options when shown.
    smr.enabled = isOn;
    smr.gameObject.SetActive(isOn);
    this.gameObject.SendMessage("OnOffWing", isOn, SendMessageOptions.DontRequireReceiver);
    
    subObject.GetComponent<CapsuleCollider>().enabled = isOn;

    if (photonView.isMine == true)
    {
      ps.NameUiEnable(isOn);
      if (isOn == true)
        subObject.SendMessage("SetCamOption", SendMessageOptions.DontRequireReceiver);
    }
  }


 
  [PunRPC]
  void InstantiateEffect()
  {
    Instantiate(skillEffect, transform.position, Quaternion.identity);
  }

  [PunRPC]
  void RunEffectActive(bool isOn)
  {
    // Reuses the skillEffect prefab and destroys any previous instance first, so at most one
    // follows the player.
    if(isOn==true)
    {
      if (runEffect)
        Destroy(runEffect);
      runEffect=Instantiate(skillEffect, Vector3.zero,Quaternion.identity);
      runEffect.transform.parent = this.transform;
      runEffect.transform.localPosition = Vector3.zero;
    }
    else
    {
      Destroy(runEffect);
    }
  }

  [PunRPC]
  void SendStat()
  {
    // Argument order must match SetStat's parameters exactly, including the long and float types
    // at the end.
    photonView.RPC("SetStat", PhotonTargets.All, (int)ps.Stat_Damege,
      (int)ps.Stat_SkillDamege,
      (int)ps.Stat_Defance, (int)ps.Stat_Speed, (int)ps.Stat_Hp,(int)ps.honor,(int)ps.level,(long)ps.exp,(long)ps.point,(long)ps.cashPoint,
      (float)ps.curHP);
  }

  [PunRPC]
  void SetStat(int Stat_Damege,
      int Stat_SkillDamege,
      int Stat_Defance, int Stat_Speed, int Stat_Hp, int honor, int level, long exp, long point, long cashPoint,
      float curHP)
  {
    ps.Stat_Damege = Stat_Damege;
    ps.Stat_SkillDamege = Stat_SkillDamege;
    ps.Stat_Defance = Stat_Defance;
    ps.Stat_Speed = Stat_Speed;
    ps.Stat_Hp = Stat_Hp;
    ps.honor = honor;
    ps.level = level;
    ps.exp = exp;
    ps.point = point;
    ps.cashPoint = cashPoint;
    ps.curHP = curHP;
  }

  [PunRPC]
  public void PvPWin()
  {
    FightManager.instance.OnWin();
  }


  [PunRPC]
  void HackOut()
  {
    GameManager.instans.OnHackDelayOut();
  }
  [PunRPC]
  void HackDie()
  {
    DownDie();
  }
  [PunRPC]
  void HackPopup()
  {
    DiePanel.instance.OnHeckPopup();
  }
  [PunRPC]
  void OnHack()
  {
    ObscuredPrefs.SetInt("Heck", 1);
    DiePanel.instance.OnHeckPopup();
  }
  [PunRPC]
  public void SetNoHeck()
  {
    // Clears the flag, refreshes the cached hack field and records "ManagerSetHeck".
    ObscuredPrefs.SetInt("Heck", 0);
    hack = ObscuredPrefs.GetInt("Heck");
    ObscuredPrefs.SetInt("ManagerSetHeck", 1);
  }

  [PunRPC]
  public void SetStat_InSave(int damage, int defance, int speed, int maxHp, int skilldam, int honor, PhotonMessageInfo info)
  {
    // Only the master client may overwrite the saved stats.
    if (info.sender != PhotonNetwork.masterClient)
      return;
    // Stores the six values under slot-suffixed keys, with key spellings that must match the ones
    // used when stats are loaded.
    int slot = GameManager.instans.slot;
    ObscuredPrefs.SetInt("Stat_Damege"+slot, damage);
    ObscuredPrefs.SetInt("Stat_SkillDamege" + slot, skilldam);
    ObscuredPrefs.SetInt("Stat_Defance" + slot, defance);
    ObscuredPrefs.SetInt("Stat_Speed" + slot, speed);
    ObscuredPrefs.SetInt("Stat_Hp" + slot, maxHp);
    ObscuredPrefs.SetInt("Honor" + slot, honor);
  }

  [PunRPC]
  void ExpHackCheck(int exp, int vId)//counter heck
  {
    // Runs on the killer's client. Amounts of 500 or more, or 0 or less, send OnHack back, so
    // rewards of 500..4999 pass PlayerDie but trigger here.
    PhotonView p = PhotonView.Find(vId);
    if (exp >= 500)
    {
      p.RPC("OnHack", p.owner);
    }
    else if (exp <= 0)
    {
      p.RPC("OnHack", p.owner);
    }
  }
}

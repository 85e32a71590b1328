/*
 * Attaches a networked jaw to a bitten target and deals timed bite damage. OnMagnet registers the
 * bite with the target's BiteCheck and broadcasts SetMagnet so every client parents point to a jaw
 * slot. It then aims the camera at the target and starts BiteDamage. Update keeps each copy
 * following the target, and DownPlayer releases the target and network-destroys the jaw.
 */
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class JawSet : Photon.MonoBehaviour
{

    public GameObject point;
    public GameObject targetObj;
    public int weight;
    public int jawNum;
    private PhotonView tPv;
    ObscuredFloat damage = 0;
    private Transform ttr;
    int count = 0;

    private int pvId;

    void Start()
    {
        ttr = GetComponentInChildren<Set_Ragdoll>().transform;
    }

    bool isDestroy;

    void Update()
    {
        if (photonView.isMine && !point)
        {
            PhotonNetwork.Destroy(gameObject);
        }
        else if (targetTr)
        {
            transform.rotation = targetTr.rotation;
            // Lerp by Time.deltaTime closes that fraction of the remaining gap each frame, about
            // 1/60 at 60 fps, so position trails the target while rotation snaps to it.
            transform.position = Vector3.Lerp(transform.position, targetTr.position, Time.deltaTime);
        }
    }

    IEnumerator BiteDamage()
    {
        yield return new WaitForSeconds(1f);
        while (true)
        {
            if (DemoRPGMovement.instance.newPlayerObject == null)
            {
                DownPlayer();
                break;
            }

            if (tPv)
            {
                // Each hit is damage times (1 + 3 * count): with damage 10 the first hit sends 10
                // and the second 40, after which the loop ends.
                tPv.RPC("OnAttackDam", PhotonTargets.All, (float)damage + count * (float)damage * 3f, pvId);
                count++;
            }
            if (count >= 2)
            {

                DemoRPGMovement.instance.newPlayerObject.SendMessage("OnUnBite", SendMessageOptions.DontRequireReceiver);
                break;
            }
            yield return new WaitForSeconds(15f);
        }
    }


    public void OnMagnet(int _weight, GameObject target, float _damage, int vId)
    {
        weight = _weight;
        targetObj = target;
        tPv = target.GetPhotonView();
        pvId = vId;
        this.damage = _damage;
        this.jawNum = target.GetComponent<BiteCheck>().SetBite(_weight, photonView.viewID);
        target.GetPhotonView().RPC("SetBite", target.GetPhotonView().owner, _weight, photonView.viewID);
        // SetMagnet must run on every client, since each copy parents its own point and sets the
        // targetTr that Update follows.
        photonView.RPC("SetMagnet", PhotonTargets.All, target.GetPhotonView().viewID, jawNum);
        DemoRPGMovement.instance.camObj.SendMessage("Set_Camera_Target", target.transform);
        DemoRPGMovement.instance.camObj.SendMessage("Set_Distance", new Vector2(15f, 20f));
        DemoRPGMovement.instance.camObj.SendMessage("SetTargetOffsetY", 3);
        // Started last, after tPv, pvId and damage are set, because BiteDamage reads them.
        StartCoroutine(BiteDamage());
    }

    [PunRPC]
    public void DownPlayer()
    {
        Destroy(point);
        isDestroy = true;
        if (photonView.isMine)
        {
            // Only the owner notifies the target's owner, restores the camera and network-destroys
            // the jaw; other clients only drop their local point.
            targetObj.GetPhotonView().RPC("UnBite", targetObj.GetPhotonView().owner, weight, photonView.viewID);
            if (DemoRPGMovement.instance.newPlayerObject)
                DemoRPGMovement.instance.camObj.SendMessage("Set_Camera_Target", DemoRPGMovement.instance.newPlayerObject.transform);
            PhotonNetwork.Destroy(photonView);
        }
    }

    Transform targetTr;

    [PunRPC]
    public void SetMagnet(int viewID, int _jawNum)
    {
        var tar = PhotonView.Find(viewID).gameObject;
        transform.position = tar.transform.position;
        transform.localRotation = Quaternion.identity;
        targetTr = tar.transform;
        // Slots 1 to 3 pick a BiteCheck jaw point; any other value leaves the parent unchanged,
        // yet the local position is still zeroed.
        if (_jawNum == 1)
        {
            point.transform.parent = tar.GetComponent<BiteCheck>().JawPoint1.transform;
        }
        else if (_jawNum == 2)
        {
            point.transform.parent = tar.GetComponent<BiteCheck>().JawPoint2.transform;
        }
        else if (_jawNum == 3)
        {
            point.transform.parent = tar.GetComponent<BiteCheck>().JawPoint3.transform;
        }
        point.transform.localPosition = Vector3.zero;
    }
}

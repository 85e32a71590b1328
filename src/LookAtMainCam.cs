using UnityEngine;

/// <summary>
/// Keeps this object turned toward the main camera, for example for name labels.
/// </summary>
public class LookAtMainCam : MonoBehaviour
{
    Transform camTr;

    // Use this for initialization
    void Start()
    {
        // Cached once; if the main camera changes later, this keeps facing the old one.
        camTr = Camera.main.transform;
    }

    // Update is called once per frame
    void Update()
    {
        this.transform.LookAt(camTr);
    }
}

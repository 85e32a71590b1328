// Stand-in for the standard-assets image effect GrayscaleEffect: a plain component (only `enabled` is used).
using UnityEngine;

public class GrayscaleEffect : MonoBehaviour
{
}

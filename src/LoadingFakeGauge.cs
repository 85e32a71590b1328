using UnityEngine;

/// <summary>
/// Looping fill animation that shows no real progress.
/// </summary>
public class LoadingFakeGauge : MonoBehaviour
{
    public UISprite sprite;
    float g;
    // Update is called once per frame
    void Update()
    {
        // Fills in 2 seconds, then wraps back to empty.
        g += Time.deltaTime / 2f;
        if (g >= 1f)
        {
            g = 0f;
        }
        sprite.fillAmount = g;

    }
}

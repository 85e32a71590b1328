// Stand-in for NGUI 3's UISprite (sprite name and fill amount; nothing is drawn).
using UnityEngine;

public class UISprite : UIWidget
{
	public string spriteName;
	float mFillAmount = 1f;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}

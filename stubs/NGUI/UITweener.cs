// Stand-in for NGUI 3's UITweener: its factor runs from 0 to 1 (or back) over duration seconds of game time.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;

	float mFactor;
	float mDirection = 1f;

	public float factor { get { return mFactor; } }

	void Update()
	{
		mFactor += (duration > 0f ? Time.deltaTime / duration : 1f) * mDirection;
		Sample(Mathf.Clamp01(mFactor));
		if (mFactor > 1f || mFactor < 0f)
		{
			mFactor = Mathf.Clamp01(mFactor);
			enabled = false;
		}
	}

	public void Play()
	{
		mDirection = 1f;
		enabled = true;
	}

	public void PlayReverse()
	{
		mDirection = -1f;
		enabled = true;
	}

	public void ResetToBeginning()
	{
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor);
	}

	protected abstract void Sample(float factor);
}

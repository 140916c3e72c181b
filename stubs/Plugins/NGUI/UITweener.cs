// Stand-in for NGUI's UITweener: a factor that runs from 0 to 1 (or back) over duration seconds
// after delay seconds, advanced by Update while enabled. Subclasses apply the factor.
using UnityEngine;

public class UITweener : MonoBehaviour
{
	public float delay = 0f;
	public float duration = 1f;

	float mFactor = 0f;
	float mDirection = 1f;
	float mDelayLeft = -1f;

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		mDelayLeft = delay;
		enabled = true;
	}

	/// <summary>
	/// Goes back to the start of the current direction.
	/// </summary>
	public void ResetToBeginning()
	{
		mDelayLeft = delay;
		Sample(mDirection > 0f ? 0f : 1f);
	}

	protected virtual void OnUpdate(float factor)
	{
	}

	void Sample(float factor)
	{
		mFactor = Mathf.Clamp01(factor);
		OnUpdate(mFactor);
	}

	void Update()
	{
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= Time.deltaTime;
			return;
		}

		float step = (duration > 0f) ? Time.deltaTime / duration : 1f;
		Sample(mFactor + step * mDirection);

		if ((mDirection > 0f && mFactor >= 1f) || (mDirection < 0f && mFactor <= 0f))
		{
			enabled = false;
		}
	}
}

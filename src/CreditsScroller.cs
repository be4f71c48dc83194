/*
 * Scrolls a text label upward through a panel's box-collider window on a loop, from just below the
 * window to just above it. Awake measures the label and window once. Update advances a 0 to 1
 * fraction that SetScrollPos turns into a local y.
 */
using UnityEngine;

public class CreditsScroller : MonoBehaviour
{
	public UILabel oTextLabel;

	float mTextSize;
	float mWindowSize;
	float mScrollPercent;

	Transform _transform;

	Vector2 mCenterPos = Vector2.zero;
	Vector3 mTextPos   = Vector3.zero;

	float mScrollSpeed = 0.05f;

	void Awake()
	{
		if(oTextLabel == null)
		{ oTextLabel = GetComponent<UILabel>(); }

		mTextSize = oTextLabel.height * transform.localScale.y;
		Debug.Log("mTextSize : " + mTextSize);

		mWindowSize = (oTextLabel.panel.collider as BoxCollider).size.y;
		mCenterPos  = (oTextLabel.panel.collider as BoxCollider).center;

		_transform = transform;
		mTextPos.z = _transform.localPosition.z;
		SetScrollPos();
	}

	void SetScrollPos()
	{
		float startScroll    = -((mTextSize / 2f + mWindowSize / 2f));
		// With text 200 and window 100, y runs from -150 to +150 around the collider centre, and
		// at speed 0.05 one pass takes 20 seconds.
		float scrollDistance = (mTextSize + mWindowSize) * mScrollPercent;

		mTextPos.y = startScroll + scrollDistance + mCenterPos.y;
		_transform.localPosition = mTextPos;
	}

	void Update()
	{
		mScrollPercent += mScrollSpeed * Time.deltaTime;

		if(mScrollPercent > 1f)
		{ mScrollPercent = 0; }

		SetScrollPos();
	}
}

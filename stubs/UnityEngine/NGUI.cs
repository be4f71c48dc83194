// Stand-in for the NGUI widgets and tweens (global namespace): only the members the game calls, plus host setters. Nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public float alpha = 1f;
}

public class UILabel : UIWidget
{
	public string text;
	// Host: the height of the text in pixels.
	public int height;

	// The UIPanel on this object or its nearest parent.
	public UIPanel panel
	{
		get
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				UIPanel found = t.GetComponent<UIPanel>();
				if (found != null)
					return found;
			}
			return null;
		}
	}
}

public class UIPanel : MonoBehaviour {}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UISlider : MonoBehaviour
{
	public float value;
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
}

// Runs while enabled, on unscaled time. At the end it disables itself and calls callWhenFinished on eventReceiver.
// Enabled again after it finished, it starts over.
public class TweenAlpha : MonoBehaviour
{
	public int tweenGroup;
	public float duration = 1f;
	public float from = 1f;
	public float to = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	[System.NonSerialized] float m_Time;
	[System.NonSerialized] bool m_Finished;

	public void Reset()
	{
		m_Time = 0f;
		m_Finished = false;
	}

	protected internal override void OnEngineTick(float deltaTime, float unscaledDeltaTime)
	{
		if (m_Finished)
			Reset();
		m_Time += unscaledDeltaTime;
		float factor = duration > 0f ? Mathf.Clamp01(m_Time / duration) : 1f;
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
			widget.alpha = from + (to - from) * factor;
		if (factor < 1f)
			return;
		m_Finished = true;
		enabled = false;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished);
	}
}

// Stand-in for the NGUI widgets and events the game calls (global namespace, as NGUI): the listener of clicks,
// buttons, labels, sprites, panels, sliders, checkboxes and the colour tween. Plain: nothing is drawn.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		return listener != null ? listener : go.AddComponent<UIEventListener>();
	}

	/// <summary>Host-facing: a click on an NGUI object reaches onClick only where the object is active and its button, if any, enabled.</summary>
	public static void Click(GameObject go)
	{
		UIButton button = go.GetComponent<UIButton>();
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (go.activeInHierarchy && (button == null || button.isEnabled) && listener != null && listener.onClick != null)
			listener.onClick(go);
	}
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
}

public class UIButtonOffset : MonoBehaviour
{
	public void Reposition()
	{
	}
}

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UILabel : UIWidget
{
	public string text = "";
	public Color effectColor = Color.black;
	public int lineWidth;
}

public class UITiledSprite : UIWidget
{
}

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange;
}

public class UIRoot : MonoBehaviour
{
	public int activeHeight = 768;
}

public class UISlider : MonoBehaviour
{
	public delegate void OnValueChange(float val);

	public OnValueChange onValueChange;
	float value = 1;

	public float sliderValue
	{
		get { return value; }
		set
		{
			float v = Mathf.Clamp01(value);
			bool changed = v != this.value;
			this.value = v;
			if (changed && onValueChange != null)
				onValueChange(v);
		}
	}
}

public class UICheckbox : MonoBehaviour
{
	public bool isChecked = true;
}

public class TweenColor : MonoBehaviour
{
	Color from, to;
	float duration, elapsed;

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor tween = go.GetComponent<TweenColor>() ?? go.AddComponent<TweenColor>();
		UIWidget widget = go.GetComponent<UIWidget>();
		tween.from = widget != null ? widget.color : color;
		tween.to = color;
		tween.duration = duration;
		tween.elapsed = 0;
		tween.enabled = true;
		return tween;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
			widget.color = Color.Lerp(from, to, duration > 0 ? elapsed / duration : 1);
		if (elapsed >= duration)
			enabled = false;
	}
}

// Stand-in for the NGUI interface library: the widgets, panel and tweens the game uses, written
// from how the game calls them. Widgets keep their colour and text; tweens really move values.
using UnityEngine;

public class UISprite : MonoBehaviour
{
	public Color color = Color.white;
}

public class UILabel : MonoBehaviour
{
	public Color color = Color.white;
	public string text = "";
}

public class UIPanel : MonoBehaviour { }

/// <summary>Each frame sets its value from + (to - from) * animationCurve(elapsed / duration), then disables itself at the end.</summary>
public abstract class UITweener : MonoBehaviour
{
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
	public float duration = 1f;
	float elapsed;

	/// <summary>Reuses the object's tween of this kind or adds one, and starts it.</summary>
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.GetComponent<T>() ?? go.AddComponent<T>();
		tween.duration = duration;
		tween.elapsed = 0;
		tween.enabled = true;
		return tween;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float factor = duration > 0 ? System.Math.Min(elapsed / duration, 1f) : 1f;
		Apply(animationCurve.Evaluate(factor));
		if (factor >= 1f) enabled = false;
	}

	protected abstract void Apply(float factor);
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition tween = Begin<TweenPosition>(go, duration);
		tween.from = go.transform.localPosition;
		tween.to = pos;
		return tween;
	}

	protected override void Apply(float factor) => transform.localPosition = from + (to - from) * factor;
}

public class TweenRotation : UITweener
{
	public Quaternion from, to;

	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotation tween = Begin<TweenRotation>(go, duration);
		tween.from = go.transform.localRotation;
		tween.to = rot;
		return tween;
	}

	protected override void Apply(float factor) => transform.localRotation = Quaternion.Slerp(from, to, factor);
}

public class TweenScale : UITweener
{
	public Vector3 from, to;

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale tween = Begin<TweenScale>(go, duration);
		tween.from = go.transform.localScale;
		tween.to = scale;
		return tween;
	}

	protected override void Apply(float factor) => transform.localScale = from + (to - from) * factor;
}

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
	protected float elapsed;

	void Update()
	{
		elapsed += Time.deltaTime;
		float factor = duration > 0 ? System.Math.Min(elapsed / duration, 1f) : 1f;
		Apply(animationCurve.Evaluate(factor));
		if (factor >= 1f) enabled = false;
	}

	protected abstract void Apply(float factor);
}

public abstract class UITweener<T> : UITweener
{
	public T from, to;
	protected abstract T value { get; set; }

	/// <summary>Reuses the object's tween of this kind or adds one, and starts it from the current value.</summary>
	protected static TTween Begin<TTween>(GameObject go, float duration, T to) where TTween : UITweener<T>
	{
		TTween tween = go.GetComponent<TTween>() ?? go.AddComponent<TTween>();
		tween.duration = duration;
		tween.elapsed = 0;
		tween.enabled = true;
		tween.from = tween.value;
		tween.to = to;
		return tween;
	}
}

public class TweenPosition : UITweener<Vector3>
{
	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) => Begin<TweenPosition>(go, duration, pos);
	protected override Vector3 value { get => transform.localPosition; set => transform.localPosition = value; }
	protected override void Apply(float factor) => value = from + (to - from) * factor;
}

public class TweenRotation : UITweener<Quaternion>
{
	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot) => Begin<TweenRotation>(go, duration, rot);
	protected override Quaternion value { get => transform.localRotation; set => transform.localRotation = value; }
	protected override void Apply(float factor) => value = Quaternion.Slerp(from, to, factor);
}

public class TweenScale : UITweener<Vector3>
{
	public static TweenScale Begin(GameObject go, float duration, Vector3 scale) => Begin<TweenScale>(go, duration, scale);
	protected override Vector3 value { get => transform.localScale; set => transform.localScale = value; }
	protected override void Apply(float factor) => value = from + (to - from) * factor;
}

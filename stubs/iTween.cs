// Stand-in for the iTween tween library: a small working replacement written from the game's
// calls. Each tween is a component on the tweened object that advances every frame (unscaled with
// "ignoretimescale"), eases from the values it finds when it starts to its targets, and on
// completion sends "oncomplete" to "oncompletetarget" (the tweened object by default). Keys are
// read without regard to case. A new tween of the same kind on an object replaces the running one,
// unless its arguments are the same as the running one's: then it is dropped and the running one
// goes on, as the game repeats some tweens every frame.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInSine,
		easeOutSine,
		easeInOutSine
	}

	string kind;
	Hashtable args;
	float delay;
	float duration;
	float elapsed;
	bool running;
	bool finished;

	Vector3 fromVector, toVector;
	Color fromColor, toColor;
	float fromVolume, toVolume;

	/// <summary>Builds a table from name, value pairs; names are kept in lower case.</summary>
	public static Hashtable Hash(params object[] pairs)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < pairs.Length; i += 2)
			table[((string)pairs[i]).ToLowerInvariant()] = pairs[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }
	public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }

	/// <summary>Jumps to "scale" and returns to the scale the object has now.</summary>
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		Vector3 current = target.transform.localScale;
		target.transform.localScale = (Vector3)args["scale"];
		args["scale"] = current;
		Launch(target, "scale", args);
	}

	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, "color", args); }
	public static void ColorTo(GameObject target, Hashtable args) { Launch(target, "color", args); }
	public static void AudioTo(GameObject target, Hashtable args) { Launch(target, "audio", args); }

	/// <summary>Sends "onupdate" the value between "from" and "to" every frame.</summary>
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "value:" + args["onupdate"], args); }

	static void Launch(GameObject target, string kind, Hashtable args)
	{
		foreach (iTween running in target.GetComponents<iTween>())
			if (running.kind == kind && !running.finished)
			{
				if (SameArguments(running.args, args))
					return;
				running.Stop();
			}

		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.delay = Number(args, "delay", 0);
		tween.duration = Number(args, "time", 1);
		if (args.ContainsKey("speed") && !args.ContainsKey("time"))
		{
			tween.Begin();
			tween.duration = Vector3.Distance(tween.fromVector, tween.toVector) / Number(args, "speed", 1);
		}
		if (tween.delay <= 0 && tween.duration <= 0)
			tween.Advance(0);
	}

	static bool SameArguments(Hashtable a, Hashtable b)
	{
		if (a.Count != b.Count)
			return false;
		foreach (DictionaryEntry entry in a)
			if (!b.ContainsKey(entry.Key) || !Equals(entry.Value, b[entry.Key]))
				return false;
		return true;
	}

	static float Number(Hashtable args, string key, float fallback)
	{
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
	}

	void Stop()
	{
		finished = true;
		Destroy(this);
	}

	/// <summary>Reads the starting values and the targets, when the delay is over.</summary>
	void Begin()
	{
		running = true;
		switch (kind)
		{
			case "move":
				fromVector = transform.position;
				toVector = args.ContainsKey("position") ? (Vector3)args["position"] : fromVector;
				if (args.ContainsKey("x"))
					toVector.x = Convert.ToSingle(args["x"]);
				if (args.ContainsKey("y"))
					toVector.y = Convert.ToSingle(args["y"]);
				break;
			case "scale":
				fromVector = transform.localScale;
				toVector = (Vector3)args["scale"];
				break;
			case "color":
				Material[] tinted = TintedMaterials();
				fromColor = tinted.Length > 0 ? tinted[0].GetColor(ColorName) : Color.white;
				toColor = args.ContainsKey("color") ? (Color)args["color"] : fromColor;
				if (args.ContainsKey("alpha"))
					toColor.a = Convert.ToSingle(args["alpha"]);
				break;
			case "audio":
				fromVolume = GetComponent<AudioSource>().volume;
				toVolume = Convert.ToSingle(args["volume"]);
				break;
			default:
				fromColor = (Color)args["from"];
				toColor = (Color)args["to"];
				break;
		}
	}

	string ColorName { get { return args.ContainsKey("namedcolorvalue") ? (string)args["namedcolorvalue"] : "_Color"; } }

	Material[] TintedMaterials()
	{
		return Array.ConvertAll(GetComponentsInChildren<Renderer>(), r => r.material);
	}

	void Update()
	{
		bool unscaled = args.ContainsKey("ignoretimescale") && (bool)args["ignoretimescale"];
		Advance(unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
	}

	void Advance(float seconds)
	{
		if (finished)
			return;
		if (delay > 0)
		{
			delay -= seconds;
			if (delay > 0)
				return;
			seconds = -delay;
		}
		if (!running)
			Begin();
		elapsed += seconds;
		float t = duration <= 0 ? 1 : Mathf.Clamp(elapsed / duration, 0, 1);
		Apply(Ease(t));
		if (t >= 1)
		{
			finished = true;
			Destroy(this);
			if (args.ContainsKey("oncomplete"))
			{
				GameObject receiver = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
				receiver.SendMessage((string)args["oncomplete"], args["oncompleteparams"]);
			}
		}
	}

	float Ease(float t)
	{
		EaseType ease = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.linear;
		switch (ease)
		{
			case EaseType.easeInSine:
				return 1 - Mathf.Cos(t * Mathf.PI / 2);
			case EaseType.easeOutSine:
				return Mathf.Sin(t * Mathf.PI / 2);
			case EaseType.easeInOutSine:
				return (1 - Mathf.Cos(t * Mathf.PI)) / 2;
			default:
				return t;
		}
	}

	void Apply(float t)
	{
		switch (kind)
		{
			case "move":
				transform.position = Vector3.Lerp(fromVector, toVector, t);
				break;
			case "scale":
				transform.localScale = Vector3.Lerp(fromVector, toVector, t);
				break;
			case "color":
				foreach (Material m in TintedMaterials())
					m.SetColor(ColorName, Color.Lerp(fromColor, toColor, t));
				break;
			case "audio":
				GetComponent<AudioSource>().volume = fromVolume + (toVolume - fromVolume) * t;
				break;
			default:
				gameObject.SendMessage((string)args["onupdate"], Color.Lerp(fromColor, toColor, t));
				break;
		}
	}
}

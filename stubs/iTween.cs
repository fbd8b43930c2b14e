// Stand-in for the iTween tween library (a third-party engine script). After "delay" it moves the position,
// rotation or scale linearly over "time" seconds of frames to the x/y/z given (the others kept; "islocal"),
// then sends "oncomplete" with "oncompleteparams" to "oncompletetarget" (default: the tweened object).
// Every ease type runs linear.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutBack }

	char kind;
	Hashtable args;
	float start;
	bool begun;
	Vector3 from;

	public static Hashtable Hash(params object[] args)
	{
		var hash = new Hashtable();
		for (int i = 0; i < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}
	public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, 'm');
	public static void RotateTo(GameObject target, Hashtable args) => Launch(target, args, 'r');
	public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, 's');

	static void Launch(GameObject target, Hashtable args, char kind)
	{
		var tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.start = Time.time;
	}

	float Number(string key, float otherwise) => args.ContainsKey(key) ? Convert.ToSingle(args[key]) : otherwise;

	Vector3 Value
	{
		get => kind == 's' ? transform.localScale : kind == 'r' ? transform.localEulerAngles : args["islocal"] is true ? transform.localPosition : transform.position;
		set
		{
			if (kind == 's') transform.localScale = value;
			else if (kind == 'r') transform.localEulerAngles = value;
			else if (args["islocal"] is true) transform.localPosition = value;
			else transform.position = value;
		}
	}

	void Update()
	{
		float t = (Time.time - start - Number("delay", 0)) / Number("time", 1);
		if (t < 0) return;
		if (!begun) { begun = true; from = Value; }
		var to = new Vector3(Number("x", from.x), Number("y", from.y), Number("z", from.z));
		Value = from + (to - from) * Math.Min(t, 1);
		if (t < 1) return;
		Destroy(this);
		if (kind == 's') Engine.Say(name + (to.x > 0 ? " scaled in" : " scaled out"));
		if (args.ContainsKey("oncomplete"))
			((GameObject)(args["oncompletetarget"] ?? gameObject)).SendMessage((string)args["oncomplete"], args["oncompleteparams"]);
	}
}

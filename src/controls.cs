using System;
using UnityEngine;

/// <summary>
/// In-game controls: the buttons group and the level clock, counted down from targetTime (milliseconds)
/// by the stopwatch and shown as mm:ss.
/// </summary>
public class controls : MonoBehaviour
{
	public static bool showLevelSelection;
	public GameObject Allbtn;
	public TextMesh dispTime;
	public System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
	public bool isGameOver;
	public bool isLevelCleared;
	public TimeSpan tsTimeLeft;
	public int targetTime;

	void Update()
	{
		// Holds the full time until the stopwatch starts, and stops at zero.
		tsTimeLeft = TimeSpan.FromMilliseconds(targetTime) - stopWatch.Elapsed;
		if (tsTimeLeft < TimeSpan.Zero) {
			tsTimeLeft = TimeSpan.Zero;
		}
		dispTime.text = string.Format("{0:D2}:{1:D2}", tsTimeLeft.Minutes, tsTimeLeft.Seconds);
	}
}

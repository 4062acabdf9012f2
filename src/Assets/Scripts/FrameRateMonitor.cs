using System;
using UnityEngine;

[Serializable]
public class FrameRateMonitor : MonoBehaviour
{
	public float averageFps;

	private int frames;

	private float since;

	public virtual void Start()
	{
		since = Time.realtimeSinceStartup;
	}

	// Frames per second of real time, measured over each half second.
	public virtual void Update()
	{
		frames++;
		float now = Time.realtimeSinceStartup;
		if (now - since >= 0.5f)
		{
			averageFps = frames / (now - since);
			frames = 0;
			since = now;
		}
	}
}

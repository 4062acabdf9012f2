/*
 * Sets a limb's joint target rotation from its network inputs on each physics step.
 */
using System;
using UnityEngine;

[Serializable]
public class actuators : MonoBehaviour
{
	public float[] inputs;

	public float lowx;

	public float highx;

	public float limy;

	public float limz;

	public actuators()
	{
		inputs = new float[4];
	}

	// Inputs 0..2, each within -1..1, bend the joint within lowx..highx, -limy..limy and -limz..limz degrees.
	public virtual void FixedUpdate()
	{
		ConfigurableJoint joint = (ConfigurableJoint)GetComponent(typeof(ConfigurableJoint));
		// Maps -1..1 onto 0..1 before lerping: with lowx -30 and highx 60, input 0 gives 15 and
		// input 1 gives 60.
		float x = Mathf.Lerp(lowx, highx, (Mathf.Clamp(inputs[0], -1f, 1f) + 1f) / 2f);
		joint.targetRotation = Quaternion.Euler(x, Mathf.Clamp(inputs[1], -1f, 1f) * limy, Mathf.Clamp(inputs[2], -1f, 1f) * limz);
	}
}

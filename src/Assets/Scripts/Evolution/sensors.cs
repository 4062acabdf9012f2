using System;
using UnityEngine;

[Serializable]
public class sensors : MonoBehaviour
{
	public float[] outputs;

	public Transform tparent;

	public int sensortype;

	public Creature c;

	public Transform ttarget;

	public sensors head;

	public sensors()
	{
		outputs = new float[7];
	}

	// The direction to the target in the limb's frame, the distance to it, the height, and the bend against the
	// part the limb hangs on (for the body, its tilt).
	public virtual void FixedUpdate()
	{
		Vector3 toTarget = ttarget.position - transform.position;
		Vector3 direction = transform.InverseTransformDirection(toTarget.normalized);
		outputs[0] = direction.x;
		outputs[1] = direction.y;
		outputs[2] = direction.z;
		outputs[3] = toTarget.magnitude / creaturecare.targetdistance;
		outputs[4] = transform.position.y;
		Vector3 bend = tparent == null ? transform.up : tparent.InverseTransformDirection(transform.up);
		outputs[5] = bend.x;
		outputs[6] = bend.z;
	}
}

using System;
using UnityEngine;

[Serializable]
public class targettrack : MonoBehaviour
{
	public Transform ttarget;

	public int reached;

	private rootscript rootScript;

	public virtual void Start()
	{
		rootScript = (rootscript)GameObject.Find("aroot").GetComponent(typeof(rootscript));
	}

	// In Complex search, a target that the body reaches moves targetdistance away in a new direction.
	public virtual void FixedUpdate()
	{
		if (rootScript == null || rootScript.fitnesstype != 5)
		{
			return;
		}
		Vector3 offset = transform.position - ttarget.position;
		offset.y = 0f;
		if (offset.magnitude < 2f)
		{
			Vector3 away = Quaternion.Euler(0f, UnityEngine.Random.value * 360f, 0f) * new Vector3(0f, 0f, creaturecare.targetdistance);
			transform.position = new Vector3(ttarget.position.x + away.x, transform.position.y, ttarget.position.z + away.z);
			reached++;
		}
	}
}

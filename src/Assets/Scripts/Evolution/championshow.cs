/*
 * Runs a shown creature: Start puts every limb's rigidbody to sleep, and Update evaluates the
 * creature's network each frame once three seconds have passed since creature.starttime. Start
 * requires an object named "root".
 */
using System;
using UnityEngine;

[Serializable]
public class championshow : MonoBehaviour
{
	public Creature creature;

	public Transform flabel;

	public Vector3 startpos;

	public Vector3 distfit;

	public rootscript rootScript;

	public championshow()
	{
		startpos = new Vector3(0f, 0f, 0f);
		distfit = new Vector3(0f, 0f, 0f);
	}

	public virtual void Start()
	{
		rootScript = (rootscript)GameObject.Find("root").GetComponent(typeof(rootscript));
		Transform[] limbs = creature.limbs;
		int i = 0;
		for (int length = limbs.Length; i < length; i++)
		{
			limbs[i].rigidbody.Sleep();
		}
	}

	public virtual void Update()
	{
		if (!(Time.time <= creature.starttime + 3f))
		{
			creature.network.evaluate();
		}
	}
}

/*
 * Rotates its object 0.04 degrees about its local Y axis every frame.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class rotate : MonoBehaviour {
	public virtual void Update() {
		transform.Rotate((0), (0.04f), (0));
	}
}

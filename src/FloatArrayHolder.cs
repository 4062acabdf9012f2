/*
 * Serializable wrapper that holds one public float array.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class FloatArrayHolder {
	public float[] values;
}

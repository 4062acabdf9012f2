// Replacement for PlayerPrefsX (a PlayerPrefs helper that Unity projects copy in), written for this project: a float
// array is kept as one PlayerPrefs string of its values, each written so that it reads back exactly.
using System;
using System.Globalization;
using UnityEngine;

public static class PlayerPrefsX
{
	public static void SetFloatArray(string key, float[] floatArray) => PlayerPrefs.SetString(key, string.Join(" ", Array.ConvertAll(floatArray, f => f.ToString("R", CultureInfo.InvariantCulture))));

	public static float[] GetFloatArray(string key)
	{
		string text = PlayerPrefs.GetString(key);
		return text.Length == 0 ? new float[0] : Array.ConvertAll(text.Split(' '), s => float.Parse(s, CultureInfo.InvariantCulture));
	}
}

/*
 * Stores genomes in PlayerPrefs. The key "ccount" holds how many are stored, and each genome is a
 * float array under "c_" plus its index. loadGenome reads indices 0 to count−1 back into new
 * Genome objects in order. saveSingle appends one genome at the current count and then raises the
 * count, and saveGenome does this for each pool entry in turn. saveChanges deletes every indexed
 * key, resets the count to zero and rewrites the pool, but only when "ccount" already exists.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class GenomeStore : MonoBehaviour {
	public Hashtable genomeData = (new Hashtable());
	private Rect _Save = default(Rect) ;
	private Rect _SaveActive = default(Rect) ;
	private Rect _Load = default(Rect) ;
	private Rect _SaveMSG = default(Rect) ;
	private Rect _LoadMSG = default(Rect) ;
	private string _FileLocation = default(string) ;
	private string _FileName = (@"Champions.plist");
	public static Array loadGenome() {
		Array gds = default(Array) ;
		float[] floatArray = default(float[]) ;
		Genome gm = default(Genome) ;
		int i = default(int) ;
		gds = new Array();
		floatArray = null;
		gm = null;
		// With no "ccount" key, an empty Array is returned.
		if (PlayerPrefs.HasKey((@"ccount"))) {
			i = (0 );
			while (i < PlayerPrefs.GetInt((@"ccount"))) {
				floatArray = (PlayerPrefsX.GetFloatArray(((@"c_") + i.ToString())));
				gm = new Genome();
				gm.FromArray(floatArray);
				gds.Add((gm));
				++(i);
			}
		}
		return (gds);
	}
	public static void saveSingle(Genome genome) {
		int j = default(int) ;
		// Creates the counter on first save so the first genome lands at index 0.
		if (!(PlayerPrefs.HasKey((@"ccount")))) {
			PlayerPrefs.SetInt((@"ccount"), (0 ));
		}
		j = (PlayerPrefs.GetInt((@"ccount")));
		// The slot index is the current count, so with three stored genomes the new one goes to
		// "c_3" and the count becomes 4.
		PlayerPrefsX.SetFloatArray(((@"c_") + j.ToString()), ((float[] )(genome.ToArray((object )(genome)))));
		PlayerPrefs.SetInt((@"ccount"), (j + 1 ));
	}
	public static void saveGenome(Array pool) {
		Genome saved = default(Genome) ;
		int fg = default(int) ;
		saved = null;
		fg = (0 );
		while (fg < pool.length) {
			saved = ((Genome )(pool[fg]));
			GenomeStore.saveSingle(saved);
			fg++;
		}
	}
	public static void saveChanges(Array pool) {
		int i = default(int) ;
		// Nothing is cleared or written unless a count was stored before.
		if (PlayerPrefs.HasKey((@"ccount"))) {
			i = (0 );
			// The loop bound is reread each pass from the old count, which stays in place until
			// after the loop.
			while (i < PlayerPrefs.GetInt((@"ccount"))) {
				PlayerPrefs.DeleteKey(((@"c_") + i.ToString()));
				++(i);
			}
			PlayerPrefs.SetInt((@"ccount"), (0 ));
			GenomeStore.saveGenome(((Array )((((Array )(pool)).ToBuiltin(typeof(Genome))))));
		}
	}
}

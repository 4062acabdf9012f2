using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as example/ does: its scenes registered, the menu loaded, with settings of a test's own in a new
// PlayerPrefs file (small population, short evaluation) and a seeded Random.
static class Game
{
	static readonly string[] keys = { "topo", "gene", "gsize", "evaltime", "maxpop", "dlegs", "legs", "legParts", "fitnessType", "cont", "skin", "envir" };
	/// <summary>
	/// A default for each key, in the same order; the two arrays must keep the same length.
	/// </summary>
	static readonly int[] defaults = { 1, 0, 20, 5, 20, 0, 2, 2, 0, 0, 0, 0 };

	public static void Start(int seed, params (string key, int value)[] settings)
	{
		// A new file for each start, so no test sees another's settings or library.
		PlayerPrefs.path = Path.GetTempFileName();
		for (int i = 0; i < keys.Length; i++)
		{
			PlayerPrefs.SetInt(keys[i], defaults[i]);
		}
		foreach ((string key, int value) in settings)
		{
			PlayerPrefs.SetInt(key, value);
		}
		UnityEngine.Random.seed = seed;
		Scenes.Register();
		Engine.Load("menu");
		// Load builds the scene but runs no OnGUI pass; this frame draws the menu before a test
		// clicks.
		Engine.Frame();
	}

	public static void Train(int seed, params (string key, int value)[] settings)
	{
		Start(seed, settings);
		Engine.Click("Start training");
	}

	// Saves new genomes to the library, as the training's save button does; they are of generation 50, so that
	// their offspring can be told from new genomes.
	public static Genome[] Library(int count, float fitness)
	{
		Genome[] saved = new Genome[count];
		for (int i = 0; i < count; i++)
		{
			saved[i] = GenomeEvolver.generateGenome(2, 2, 0);
			saved[i].fitness = fitness;
			saved[i].generations = 50;
			GenomeStore.saveSingle(saved[i]);
		}
		return saved;
	}

	public static T Find<T>(string name) where T : Component => (T)GameObject.Find(name).GetComponent(typeof(T));

	public static rootscript Training => Find<rootscript>("aroot");

	public static creaturecare Care => Find<creaturecare>("aroot");

	public static Creature[] Living => Care.livingAr.Cast<Creature>().ToArray();

	public static bool Shows(string text) => Engine.screen.Any(line => line.Contains(text));

	public static float[] Data(Genome genome) => genome.ToArray(genome);
}

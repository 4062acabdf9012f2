/*
 * Clicks the training toolbar buttons, found by their labels or tooltips, and checks their effect
 * on the active creature, the genofond, the waiting offspring and the library. Each test starts
 * training with its own seed and waits for living creatures before it clicks.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ToolbarTests
{
	[Fact]
	public void NextAndPreviousBrowseTheLivingCreatures()
	{
		Game.Train(10);
		Engine.Wait(4);
		Creature first = Game.Care.activeCreature;
		Engine.Click("show next tested creature");
		Creature next = Game.Care.activeCreature;
		Assert.NotSame(first, next);
		// The camera is expected to be on the new creature's first limb.
		Assert.Same(next.limbs[0], Game.Find<camerafollow>("aMain Camera").target);
		Engine.Click("show previous tested creature");
		Assert.Same(first, Game.Care.activeCreature);
	}

	[Fact]
	public void TheCrownShowsTheChampion()
	{
		Game.Train(11);
		Engine.Wait(15.1f);
		Engine.Click("Shows the best creature");
		Assert.True(Game.Training.spectChampion);
		Engine.Wait(0.5f);
		Assert.Same(Game.Training.champion, Game.Care.activeCreature);
	}

	[Fact]
	public void LoveBreedsOffspringOfTheActiveCreature()
	{
		Game.Train(12);
		Engine.Wait(8);
		Creature loved = Game.Care.activeCreature;
		// A generation count of 1000 makes this creature's offspring recognisable above 1000.
		loved.genome.generations = 1000;
		float like = loved.genome.likeFitness;
		Engine.Click("Allows you to support a creature with love");
		rootscript root = Game.Training;
		Assert.Equal(like + 3f, loved.genome.likeFitness);
		// Love adds 3 to likeFitness and queues ten references to the genome in fresh.
		Assert.Equal(10, root.fresh.Cast<Genome>().Count(g => g == loved.genome));
		Assert.All(root.genopool.Cast<Genome>(), g => Assert.True(g.fitness <= loved.fitness));
		Engine.Wait(0.5f);
		Assert.Contains(root.fresh.Cast<Genome>(), g => g.generations > 1000);
	}

	[Fact]
	public void TrashKillsTheActiveCreatureAndDropsItsGenome()
	{
		Game.Train(13);
		Engine.Wait(4);
		Creature trashed = Game.Care.activeCreature;
		// The genome is added first so that its removal from the genofond can be seen.
		Game.Training.genopool.Add(trashed.genome);
		Engine.Click("Trashes the active creature");
		Assert.True(trashed.brain == null);
		Assert.Equal(-5f, trashed.genome.likeFitness);
		Assert.DoesNotContain(trashed.genome, Game.Training.genopool.Cast<Genome>());
		Assert.NotSame(trashed, Game.Care.activeCreature);
	}

	[Fact]
	public void SaveAndLoadCarryTheActiveCreatureThroughTheLibrary()
	{
		Game.Train(14);
		Engine.Wait(4);
		float[] active = Game.Data(Game.Care.activeCreature.genome);
		Engine.Click("Saves the creature you just see");
		Assert.Equal(active, Game.Data((Genome)GenomeStore.loadGenome()[0]));
		Engine.Click("Loads all the creatures");
		// Loaded genomes are new objects, so they are matched by their data.
		Assert.Contains(Game.Training.fresh.Cast<Genome>(), g => Game.Data(g).SequenceEqual(active));
	}

	[Fact]
	public void BackGoesToTheMenuAndSavesOnlyAfter300Seconds()
	{
		Game.Train(15, ("maxpop", 3));
		Engine.Wait(10);
		Engine.Click("Back to menu");
		Assert.Equal("menu", Application.loadedLevelName);
		// Leaving after 10 seconds writes no library, but leaving after 301 seconds does.
		Assert.False(PlayerPrefs.HasKey("ccount"));
		Engine.Click("Start training");
		Engine.Wait(301);
		Engine.Click("Back to menu");
		Assert.True(PlayerPrefs.GetInt("ccount") > 0);
	}
}

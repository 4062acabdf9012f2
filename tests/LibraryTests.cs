/*
 * Drives the library browser through the game's own buttons and keys: paging through saved
 * genomes, the fitness and print keys, choosing genomes to start evolution from, and trashing with
 * save or revert. Each test starts a fresh game and stores generation-50 genomes with Game.Library
 * before it clicks Browse library. Shown serialises the genome on screen so that it can be matched
 * against a saved one.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LibraryTests
{
	static libraryBrowse Library => Game.Find<libraryBrowse>("aroot");

	static float[] Shown => Game.Data(Game.Care.activeCreature.genome);

	[Fact]
	public void BrowsingShowsEachSavedCreatureInTurn()
	{
		Game.Start(20);
		Genome[] saved = Game.Library(3, 1f);
		Engine.Click("Browse library");
		Assert.Equal(Game.Data(saved[0]), Shown);
		Creature first = Game.Care.activeCreature;
		Engine.Click("show next");
		Assert.Equal(Game.Data(saved[1]), Shown);
		// The creature shown before is expected to have lost its brain.
		Assert.True(first.brain == null);
		Engine.Click("show previous");
		// Two steps back from index 1 of 3 go from 1 to 0 to 2, so previous wraps around to the
		// end.
		Engine.Click("show previous");
		Assert.Equal(Game.Data(saved[2]), Shown);
		Engine.Click("Show detailed creature info");
		Assert.True(Game.Shows("2 library index"));
	}

	[Fact]
	public void KeysRaiseAndClearTheFitnessAndPrintTheStoredCreature()
	{
		Game.Start(21);
		Game.Library(2, 1f);
		Engine.Click("Browse library");
		Engine.Key("i");
		// The i key lifts the fitness from 1 to 1.5, and the o key sets it to 0.
		Assert.Equal(1.5f, ((Genome)Library.genopool[0]).fitness, 4);
		Engine.Key("o");
		Assert.Equal(0f, ((Genome)Library.genopool[0]).fitness);
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		// Console output is caught in output while p runs and is then restored.
		Console.SetOut(output);
		Engine.Key("p");
		Console.SetOut(console);
		Assert.Contains(PlayerPrefs.GetString("c_0"), output.ToString());
	}

	[Fact]
	public void EvolutionStartsFromTheChosenCreatures()
	{
		Game.Start(22);
		Genome[] saved = Game.Library(3, 1f);
		Engine.Click("Browse library");
		Engine.Click("show next");
		Engine.Click("Choose this creature");
		Engine.Click("start evolution");
		Assert.Equal("trainground", Application.loadedLevelName);
		Assert.True(main_menu.cont);
		Genome chosen = (Genome)Game.Find<main_menu>("settings").choseng[0];
		Assert.Equal(Game.Data(saved[1]), Game.Data(chosen));
		Engine.Wait(3);
		// Every living creature is expected to descend from the library genomes, which start at
		// generation 50.
		Assert.All(Game.Living, c => Assert.True(c.genome.generations > 50));
	}

	[Fact]
	public void GenerationsStartFromAChosenCreatureThatWasNeverTested()
	{
		Game.Start(23, ("gene", 1));
		// Fitness 0 marks a genome that was never tested, and gene 1 selects generations
		// evolution.
		Game.Library(1, 0f);
		Engine.Click("Browse library");
		Engine.Click("Choose this creature");
		Engine.Click("start evolution");
		Engine.Wait(3);
		Assert.All(Game.Living, c => Assert.True(c.genome.generations > 50));
	}

	[Fact]
	public void WithNoneChosenEvolutionStartsFromTheShownCreaturesStrain()
	{
		Game.Start(23);
		Genome[] saved = Game.Library(3, 1f);
		Engine.Click("Browse library");
		Engine.Click("start evolution");
		UnityScript.Lang.Array choseng = Game.Find<main_menu>("settings").choseng;
		// With nothing chosen, the shown saved[0] is expected to be among the starting genomes.
		Assert.Contains(choseng.Cast<Genome>(), g => Game.Data(g).SequenceEqual(Game.Data(saved[0])));
	}

	[Fact]
	public void TrashIsKeptOnlyWhenTheLibraryIsSaved()
	{
		Game.Start(24);
		Genome[] saved = Game.Library(3, 1f);
		Engine.Click("Browse library");
		Engine.Click("trash this creature");
		Assert.Equal(2, Library.genopool.length);
		Assert.Equal(Game.Data(saved[1]), Shown);
		Engine.Click("revert library changes");
		Assert.Equal(3, Library.genopool.length);
		Engine.Click("trash this creature");
		Engine.Click("save library changes");
		// The count becomes 2 only when saving writes the library back.
		Assert.Equal(2, PlayerPrefs.GetInt("ccount"));
		Engine.Click("trash this creature");
		Engine.Click("Back to menu");
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.Equal(Game.Data(saved[2]), Game.Data((Genome)GenomeStore.loadGenome()[0]));
	}

	[Fact]
	public void RevertClearsTheChoicesAndTheLastCreatureIsKept()
	{
		Game.Start(24);
		Genome[] saved = Game.Library(2, 1f);
		Engine.Click("Browse library");
		Engine.Click("show next");
		Engine.Click("Choose this creature");
		Engine.Click("show previous");
		Engine.Click("trash this creature");
		// An image line appears after this trash, and revert is expected to remove it along with
		// the choice and to bring saved[0] back.
		Assert.True(Game.Shows("[image]"));
		Engine.Click("revert library changes");
		Assert.Equal(Game.Data(saved[0]), Shown);
		Assert.False(Game.Shows("[image]"));
		Engine.Click("trash this creature");
		// The second trash leaves the one remaining genome in place.
		Engine.Click("trash this creature");
		Assert.Equal(1, Library.genopool.length);
		Engine.Click("show next");
		Assert.Equal(Game.Data(saved[1]), Shown);
	}
}

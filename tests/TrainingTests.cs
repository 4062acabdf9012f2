/*
 * Runs the training scene and checks continuous and generations evolution, genofond trimming,
 * continuing from the library, water physics, champion timing, camera and input, and saving on
 * quit. Bred gathers the genomes waiting in fresh together with those of the living creatures,
 * which is where offspring can be found.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TrainingTests
{
	static Genome[] Bred(rootscript root) => root.fresh.Cast<Genome>().Concat(Game.Living.Select(c => c.genome)).ToArray();

	[Fact]
	public void ContinuousEvolutionTestsCreaturesThenBreedsFromTheGenofond()
	{
		Game.Train(2);
		rootscript root = Game.Training;
		Engine.Wait(12);
		Genome[] tested = root.genopool.Cast<Genome>().ToArray();
		Assert.True(tested.Length > 10);
		Assert.All(tested, g => Assert.True(g.tests >= 1));
		// More than five distinct fitness values show that the creatures were actually measured
		// and not left at one value.
		Assert.True(tested.Select(g => g.fitness).Distinct().Count() > 5);
		Engine.Wait(8);
		Assert.Contains(Bred(root), g => g.mutations + g.crossovers > 0);
	}

	[Fact]
	public void AFullGenofondLosesAQuarterEvenWhenTicksComeFasterThanTheCleanup()
	{
		Game.Train(10);
		rootscript root = Game.Training;
		for (int i = 0; i < 24; i++)
		{
			Genome genome = GenomeEvolver.generateGenome(2, 2, 0);
			genome.fitness = i;
			root.genopool.Add(genome);
		}
		root.carecontinuous();
		// Both ticks come before the engine runs a frame. The 24 genomes, with fitness 0 to 23,
		// are expected to lose a quarter (6) only once, leaving 18 with the lowest fitness at 6.
		root.carecontinuous();
		Engine.Wait(1);
		Assert.Equal(18, root.genopool.length);
		Assert.Equal(6f, root.genopool.Cast<Genome>().Min(g => g.fitness));
	}

	[Fact]
	public void GenerationsEvolutionMovesToGenerationTwo()
	{
		Game.Train(3, ("gene", 1));
		rootscript root = Game.Training;
		Engine.Wait(3);
		Assert.Equal(1, root.generations);
		// Waits one second at a time, for up to 60 seconds, until the second generation starts.
		for (int i = 0; i < 60 && root.generations < 2; i++)
		{
			Engine.Wait(1);
		}
		Assert.Equal(2, root.generations);
		// Each genome of generation 2 is expected to come from exactly one mutation or one
		// crossover.
		Assert.All(root.fresh.Cast<Genome>(), g => Assert.Equal(1, g.mutations + g.crossovers));
	}

	[Fact]
	public void ContinueBreedsFromTheSavedLibrary()
	{
		Game.Start(4, ("cont", 1));
		Game.Library(2, 0f);
		Engine.Click("Start training");
		Engine.Wait(4);
		// The library genomes start at generation 50, so a bred genome at 50 or more descends from
		// them.
		Assert.Contains(Bred(Game.Training), g => g.generations >= 50);
	}

	[Fact]
	public void WaterCreaturesFloatWithoutGravity()
	{
		Game.Train(5, ("envir", 1));
		Engine.Wait(3);
		Creature creature = Game.Living[0];
		Assert.All(creature.limbs, limb => Assert.False(limb.rigidbody.useGravity));
		Assert.All(creature.limbs, limb => Assert.Equal(2f, ((airdrag)limb.GetComponent(typeof(airdrag))).multiplier));
		Assert.True(RenderSettings.fog);
	}

	[Fact]
	public void TheChampionIsShownEveryEvaltimePlus5Point5Seconds()
	{
		Game.Train(6);
		rootscript root = Game.Training;
		Engine.Wait(15.1f);
		Creature first = root.champion;
		Assert.Equal(root.genopool.Cast<Genome>().Max(g => g.fitness), first.genome.fitness);
		Assert.Contains(first, Game.Living);
		// The 10.5 seconds are the default evaltime of 5 plus 5.5.
		Engine.Wait(10.5f);
		Assert.NotSame(first, root.champion);
	}

	[Fact]
	public void CameraSpotlightAndInfoFollowTheActiveCreature()
	{
		Game.Train(7);
		Engine.Wait(5);
		Transform body = Game.Care.activeCreature.limbs[0];
		Assert.Same(body, Game.Find<camerafollow>("aMain Camera").target);
		Assert.Equal(body.position.y + 20f, GameObject.Find("cspot").transform.position.y, 3);
		Engine.Click("Display the basic information");
		Assert.True(Game.Shows("body parts"));
		Assert.True(Game.Shows(" population"));
	}

	[Fact]
	public void ClickingALimbFollowsItsCreatureAndAxesOrbitAndZoom()
	{
		Game.Train(8);
		Engine.Wait(5);
		camerafollow camera = Game.Find<camerafollow>("aMain Camera");
		GameObject limb = GameObject.Find("limb(Clone)");
		Engine.Mouse("limb(Clone)");
		Assert.Same(limb.transform, camera.target);
		Assert.Same(((sensors)limb.GetComponent(typeof(sensors))).c, Game.Care.activeCreature);
		float distance = camera.distance;
		Engine.Axis("Mouse ScrollWheel", 0.5f);
		Engine.Axis("Mouse ScrollWheel", 0f);
		Assert.True(camera.distance < distance);
		float turn = camera.transform.eulerAngles.y;
		Engine.Axis("Horizontal", 1f);
		Engine.Wait(0.5f);
		Engine.Axis("Horizontal", 0f);
		// Repeat maps the change in yaw into the range -180 to 180, so wrapping past 360 does not
		// count as a turn: going from 350 to 5 gives 15.
		Assert.True(Mathf.Abs(Mathf.Repeat(camera.transform.eulerAngles.y - turn + 180f, 360f) - 180f) > 10f);
	}

	[Fact]
	public void QuittingTrainingSavesTheBestOfTheGenofond()
	{
		Game.Train(9);
		Engine.Wait(12);
		Genome best = Game.Training.genopool.Cast<Genome>().OrderBy(g => g.fitness).Last();
		Engine.Quit();
		// The loaded genome is a new object, so it is compared by its data.
		Assert.Contains(GenomeStore.loadGenome().Cast<Genome>(), g => Game.Data(g).SequenceEqual(Game.Data(best)));
	}
}

/*
 * Checks genome serialisation, deep copying and the GenomeEvolver operations: breeding counters,
 * strain selection, library storage, limb and link cleanup, morphological mutation, parent choice
 * and neuron edits. Each test seeds UnityEngine.Random, either directly or through Game.Start, so
 * its random genomes repeat on every run. AssertSame compares genomes field by field through
 * reflection, and AssertParents checks the Parent links of a limb tree.
 */
using System.Linq;
using System.Reflection;
using Xunit;
using Array = UnityScript.Lang.Array;

public class GenomeTests
{
	/// <summary>
	/// Fitness, likeFitness and tests get nonzero values so that a copy can be seen keeping them
	/// and a child can be seen resetting them.
	/// </summary>
	static Genome Evolved(int seed)
	{
		UnityEngine.Random.seed = seed;
		Genome genome = GenomeEvolver.generateGenome(3, 2, 1);
		for (int i = 0; i < 5; i++)
		{
			GenomeEvolver.mutate(genome, true);
		}
		genome.fitness = 2.5f;
		genome.likeFitness = 3f;
		genome.tests = 4;
		return genome;
	}

	// Every field of the two genomes, their neurons, links and limb trees, is equal.
	static void AssertSame(object a, object b)
	{
		// Only public fields are read. Parent is kept out of the plain comparison because a copy's
		// Parent is a different object from the original's, and AssertParents checks it instead.
		foreach (FieldInfo field in a.GetType().GetFields())
		{
			object x = field.GetValue(a);
			object y = field.GetValue(b);
			if (x is System.Array xs)
			{
				System.Array ys = (System.Array)y;
				Assert.Equal(xs.Length, ys.Length);
				for (int i = 0; i < xs.Length; i++)
				{
					// Primitive elements are compared as values, and other elements are compared
					// field by field in turn, so the comparison walks the whole tree.
					if (xs.GetValue(i).GetType().IsPrimitive)
					{
						Assert.Equal(xs.GetValue(i), ys.GetValue(i));
					}
					else
					{
						AssertSame(xs.GetValue(i), ys.GetValue(i));
					}
				}
			}
			else if (field.Name != "Parent")
			{
				Assert.Equal(x, y);
			}
		}
	}

	static void AssertParents(GenomeLimb limb)
	{
		foreach (GenomeLimb child in limb.limbs)
		{
			Assert.Same(limb, child.Parent);
			AssertParents(child);
		}
	}

	[Fact]
	public void FromArrayGivesBackTheGenomeThatToArrayStored()
	{
		Genome genome = Evolved(30);
		Genome back = new Genome();
		back.FromArray(genome.ToArray(genome));
		AssertSame(genome, back);
		Assert.Null(back.limbs[0].Parent);
		AssertParents(back.limbs[0]);
	}

	[Fact]
	public void ACopyIsDeepSoThatBreedingItLeavesTheOriginal()
	{
		Genome genome = Evolved(31);
		float[] before = Game.Data(genome);
		Genome copy = genome.Copy();
		AssertSame(genome, copy);
		AssertParents(copy.limbs[0]);
		for (int i = 0; i < 10; i++)
		{
			GenomeEvolver.mutate(copy, true);
		}
		// The mate is another copy, so nothing done to the mate can reach genome either.
		GenomeEvolver.crossover(copy, genome.Copy(), true);
		Assert.Equal(before, Game.Data(genome));
	}

	[Fact]
	public void BreedingResetsTheChildsFitnessAndCountsItsLineage()
	{
		Genome parent = Evolved(32);
		Genome child = GenomeEvolver.mutate(parent.Copy(), false)[0];
		// Each 6 is the five mutate calls in Evolved plus one for this breeding, and fitness and
		// tests go back to 0.
		Assert.Equal((0f, 0, 6, 6), (child.fitness, child.tests, child.mutations, child.generations));
		Genome first = parent.Copy();
		Genome mate = Evolved(33);
		GenomeEvolver.crossover(first, mate, false);
		Assert.Equal((0f, 0, 1, 6), (first.fitness, first.tests, first.crossovers, first.generations));
		Assert.Equal(1, mate.crossovers);
	}

	[Fact]
	public void AStrainKeepsThePrototypeAndDropsTheOtherEnvironment()
	{
		UnityEngine.Random.seed = 34;
		Genome prototype = GenomeEvolver.generateGenome(1, 1, 1);
		Genome twin = prototype.Copy();
		Genome ground = prototype.Copy();
		ground.environment = 0;
		// ground differs from prototype only in its environment, so prototype and twin are
		// expected back in their input order and ground is left out.
		Array strain = GenomeEvolver.findStrain(new Array(prototype, ground, twin), 0, 0.5f);
		Assert.Equal(new[] { prototype, twin }, strain.Cast<Genome>());
	}

	[Fact]
	public void SavingChangesReplacesTheStoredLibrary()
	{
		Game.Start(35);
		Genome[] saved = Game.Library(3, 1f);
		// Three genomes are stored and then only saved[2] is written back, so the count drops to
		// 1, the c_2 key goes, and the remaining genome loads first.
		GenomeStore.saveChanges(new Array(saved[2]));
		Assert.Equal(1, UnityEngine.PlayerPrefs.GetInt("ccount"));
		Assert.False(UnityEngine.PlayerPrefs.HasKey("c_2"));
		Assert.Equal(Game.Data(saved[2]), Game.Data((Genome)GenomeStore.loadGenome()[0]));
	}

	[Fact]
	public void RemovingALimbHandsItsChildrenToItsParent()
	{
		UnityEngine.Random.seed = 36;
		Genome genome = GenomeEvolver.generateGenome(1, 3, 0);
		GenomeLimb removed = genome.limbs[0].limbs[0];
		GenomeEvolver.removeLimb(genome, removed);
		Assert.DoesNotContain(removed, GenomeEvolver.getLimbsAll(genome));
		AssertParents(genome.limbs[0]);
	}

	[Fact]
	public void CleaningLinksKeepsOneLinkToEachInputOfEveryLimb()
	{
		UnityEngine.Random.seed = 37;
		Genome genome = GenomeEvolver.generateGenome(1, 3, 0);
		GenomeLimb[] limbs = GenomeEvolver.getLimbsAll(genome);
		int[] before = limbs.Select(limb => limb.links.Length).ToArray();
		GenomeEvolver.linksCleanup(genome);
		Assert.Equal(before, limbs.Select(limb => limb.links.Length));
		// Concatenating the first child's links with themselves doubles each of its links, and the
		// second cleanup must bring the counts back to what they were before.
		genome.limbs[0].limbs[0].links = genome.limbs[0].limbs[0].links.Concat(genome.limbs[0].limbs[0].links).ToArray();
		GenomeEvolver.linksCleanup(genome);
		Assert.Equal(before, limbs.Select(limb => limb.links.Length));
	}

	[Fact]
	public void MorphologicalMutationReshapesEveryLimbAndLeavesOneOfFourOnTheSameSpot()
	{
		UnityEngine.Random.seed = 38;
		Genome genome = GenomeEvolver.generateGenome(2, 2, 0);
		GenomeLimb[] limbs = GenomeEvolver.getLimbsAll(genome);
		float[] rots = limbs.Select(limb => limb.rot).ToArray();
		GenomeEvolver.morphologicalMutate(genome, 1f);
		Assert.All(limbs.Zip(rots), pair => Assert.NotEqual(pair.Second, pair.First.rot));
		GenomeLimb root = genome.limbs[0];
		// Four copies of one leg, each with the same scale and no children, make identical
		// siblings on one spot, and the check is expected to leave only one of them.
		root.limbs = Enumerable.Range(0, 4).Select(i => root.limbs[0].Copy(root)).ToArray();
		foreach (GenomeLimb leg in root.limbs)
		{
			leg.scale = new UnityEngine.Vector3(0.1f, 0.5f, 0.1f);
			leg.limbs = new GenomeLimb[0];
		}
		GenomeEvolver.checkLimbsSiblings(genome);
		Assert.Single(root.limbs);
	}

	[Fact]
	public void BreedingTakesBothParentsFromTheFit()
	{
		UnityEngine.Random.seed = 39;
		Genome fit = GenomeEvolver.generateGenome(2, 2, 0);
		fit.fitness = 1f;
		fit.generations = 10;
		Genome unfit = GenomeEvolver.generateGenome(2, 2, 0);
		unfit.generations = 20;
		Array offspring = new Array();
		for (int i = 0; i < 20; i++)
		{
			// newOffsprings is an iterator, and draining it with an empty loop runs all of its
			// steps at once, while the twenty rounds add to offspring.
			System.Collections.IEnumerator breeding = GenomeEvolver.newOffsprings(new Array(fit, unfit), offspring, 0f, false);
			while (breeding.MoveNext())
			{
			}
		}
		// fit is at generation 10 and unfit at 20, so a child at 10 and no child at 20 or above
		// mean that only fit was picked as a parent.
		Assert.Contains(offspring.Cast<Genome>(), child => child.generations == 10);
		Assert.All(offspring.Cast<Genome>(), child => Assert.True(child.generations < 20));
	}

	[Fact]
	public void ANewNeuronTakesOverALinkThatKeepsItsSource()
	{
		UnityEngine.Random.seed = 3;
		Genome genome = GenomeEvolver.generateGenome(1, 1, 0);
		int links = genome.links.Length;
		GenomeEvolver.newNeuron(genome);
		// The new neuron is the last one, and the added link is expected at the old link count,
		// pointing into that neuron from another one.
		int added = genome.neurons.Length - 1;
		Assert.Equal(links + 1, genome.links.Length);
		Assert.Equal(added, genome.links[links].outputn);
		Assert.NotEqual(added, genome.links[links].inputn);
	}

	[Fact]
	public void RemovingANeuronDropsALimbLinkThatLoopsOnItAndNoOther()
	{
		UnityEngine.Random.seed = 41;
		Genome genome = GenomeEvolver.generateGenome(1, 1, 0);
		GenomeLimb[] limbs = GenomeEvolver.getLimbsAll(genome);
		GenomeLimb leg = limbs[1];
		GenomeLink loop = new GenomeLink();
		GenomeLink sensor = new GenomeLink();
		sensor.inputdomain = 1;
		sensor.outputdomain = 1;
		// loop keeps every field at its default, while sensor differs only in its two domains set
		// to 1, and only loop is expected to go with neuron 0.
		leg.links = new[] { loop, sensor };
		GenomeEvolver.removeNeuron(genome, 0, limbs);
		Assert.Equal(new[] { sensor }, leg.links);
	}
}

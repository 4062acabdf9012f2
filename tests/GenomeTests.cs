using System.Linq;
using System.Reflection;
using Xunit;
using Array = UnityScript.Lang.Array;

public class GenomeTests
{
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
		GenomeEvolver.crossover(copy, genome.Copy(), true);
		Assert.Equal(before, Game.Data(genome));
	}

	[Fact]
	public void BreedingResetsTheChildsFitnessAndCountsItsLineage()
	{
		Genome parent = Evolved(32);
		Genome child = GenomeEvolver.mutate(parent.Copy(), false)[0];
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
		Array strain = GenomeEvolver.findStrain(new Array(prototype, ground, twin), 0, 0.5f);
		Assert.Equal(new[] { prototype, twin }, strain.Cast<Genome>());
	}

	[Fact]
	public void SavingChangesReplacesTheStoredLibrary()
	{
		Game.Start(35);
		Genome[] saved = Game.Library(3, 1f);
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
		genome.limbs[0].limbs[0].links = genome.limbs[0].limbs[0].links.Concat(genome.limbs[0].limbs[0].links).ToArray();
		GenomeEvolver.linksCleanup(genome);
		Assert.Equal(before, limbs.Select(limb => limb.links.Length));
	}
}

using System.Linq;
using UnityEngine;
using Xunit;

public class CreatureTests
{
	[Theory]
	[InlineData(0, 1f, 2f, 0f, 3f)]
	[InlineData(1, 2f, 3f, 0f, 6f)]
	[InlineData(2, 6f, 3f, 0f, 2f)]
	[InlineData(2, 6f, 0f, 0f, 0f)]
	[InlineData(3, 1f, 2f, 2.5f, 1f)]
	[InlineData(3, 1f, 1f, 2.5f, 0f)]
	[InlineData(4, 3f, 2f, 0f, 1f)]
	[InlineData(5, -2f, 0f, 0f, -1f)]
	[InlineData(6, 2f, 3f, 0f, 2f)]
	[InlineData(7, 2f, 3f, 0f, 3f)]
	[InlineData(8, -2f, 0f, 0f, 2f)]
	[InlineData(9, 1f, 3f, 0.25f, 1.5f)]
	[InlineData(10, Mathf.PI / 2f, 0f, 0f, 1f)]
	[InlineData(11, 0f, 0f, 0f, 1f)]
	[InlineData(12, 1f, 0f, 0f, Mathf.PI / 4f)]
	[InlineData(13, 0.5f, -0.5f, 0f, 0.5f)]
	[InlineData(14, 1f, 0f, 0f, 0.46211717f)]
	[InlineData(15, 7f, 1f, 0f, 7f)]
	[InlineData(15, 7f, -1f, 0f, 4f)]
	public void EachNeuronComputesItsFunction(int ntype, float a, float b, float c, float expected)
	{
		rNeuron neuron = new rNeuron();
		neuron.transcribe(new GenomeNeuron { ntype = ntype, inputs = new float[] { a, b, c } });
		// The second type 15 case expects this seed back: with b at -1 the neuron keeps its
		// previous output of 4, while with b at 1 it takes a (7).
		neuron.outputs[0] = 4f;
		neuron.compute();
		// Compared to five decimal places.
		Assert.Equal(expected, neuron.outputs[0], 5);
	}

	[Fact]
	public void OscillatorsRunOnGameTime()
	{
		Game.Start(40);
		Engine.Wait(1f);
		rNeuron wave = new rNeuron();
		// Dividing by Time.time fixes the phase whatever time has passed: π/2 for the wave,
		// expected at 1, and 0.25 for the saw, expected at -0.5.
		wave.transcribe(new GenomeNeuron { ntype = 16, inputs = new float[] { Mathf.PI / 2f / Time.time, 0f, 0f } });
		wave.compute();
		Assert.Equal(1f, wave.outputs[0], 4);
		rNeuron saw = new rNeuron();
		saw.transcribe(new GenomeNeuron { ntype = 17, inputs = new float[] { 0.25f / Time.time, 0f, 0f } });
		saw.compute();
		Assert.Equal(-0.5f, saw.outputs[0], 4);
	}

	[Fact]
	public void LinksCarryWeightedValuesAndUnlinkedInputsKeepTheirConstants()
	{
		GenomeNeuron fed = new GenomeNeuron { ntype = 0, inputs = new float[] { 9f, 0.1f, 0f } };
		rNeuron source = new rNeuron();
		source.transcribe(new GenomeNeuron { ntype = 0, inputs = new float[] { 0.5f, 0.25f, 0f } });
		rNeuron target = new rNeuron();
		target.transcribe(fed);
		NeuralNetwork network = new NeuralNetwork { neurons = new[] { source, target }, neuronCount = 2, linkCount = 1 };
		network.links = new[] { new rLink { input = source.outputs, output = target.inputs, weight = 2f } };
		// Worked values: type 0 adds its inputs, as the first neuron case expects (1 + 2 = 3), so
		// the source gives 0.75, the link writes 1.5 into the target's first input and the target
		// gives 1.5 + 0.1 = 1.6.
		network.evaluate();
		network.evaluate();
		Assert.Equal(1.6f, target.outputs[0], 5);
		// The link writes into the neuron's own inputs, so the genome's array must still hold 9.
		Assert.Equal(9f, fed.inputs[0]);
	}

	// A box body with a limb standing on it and no neurons: it rests where it is put.
	static Genome Statue()
	{
		GenomeLimb body = new GenomeLimb { limbtype = 0, scale = Vector3.one, outputscount = 7 };
		GenomeLimb top = new GenomeLimb { limbtype = 1, scale = new Vector3(0.5f, 1f, 0.5f), parentpos = new Vector3(0f, 0.5f, 0f), inputscount = 3, outputscount = 7, Parent = body };
		body.limbs = new[] { top };
		return new Genome { limbs = new[] { body } };
	}

	// A creature of the genome in training, tested for a second, with no other creatures.
	static Creature Place(int fitnesstype, Genome genome)
	{
		Game.Train(41);
		rootscript root = Game.Training;
		root.maxpopulation = 0f;
		root.fitnesstype = fitnesstype;
		Creature creature = Game.Care.addCreature(new Vector3(0f, 10f, 300f), Quaternion.identity, genome, 1f);
		// The test period counts from now, not from when the scene began.
		creature.starttime = Time.time;
		return creature;
	}

	// Tests the genome, moving its creature at 0.3 s.
	static void Test(int fitnesstype, Genome genome, Vector3 move)
	{
		Creature creature = Place(fitnesstype, genome);
		Engine.Wait(0.3f);
		foreach (Transform limb in creature.limbs)
		{
			limb.position += move;
		}
		// At most 100 frames, 2 s of game time at 0.02 s a frame.
		for (int i = 0; i < 100 && creature.brain != null; i++)
		{
			Engine.Frame();
		}
		Assert.True(creature.brain == null);
	}

	[Theory]
	[InlineData(0, 10f, 10f, 14f)]
	[InlineData(1, 10f, 10f, 2f)]
	[InlineData(2, 10f, 10f, 1f)]
	[InlineData(3, 10f, 10f, 0f)]
	[InlineData(4, 10f, 10f, 5.85f)]
	[InlineData(5, 0f, 19f, 20f)]
	public void EachFitnessFunctionMeasuresItsOwnRule(int fitnesstype, float x, float z, float expected)
	{
		Genome genome = Statue();
		// Type 0, for example, expects about 14, near the horizontal length √(10² + 10²) ≈ 14.1 of
		// this move; each case allows 0.2 either way.
		Test(fitnesstype, genome, new Vector3(x, 1f, z));
		Assert.Contains(genome, Game.Training.genopool.Cast<Genome>());
		Assert.Equal(1, genome.tests);
		Assert.InRange(genome.fitness, expected - 0.2f, expected + 0.2f);
	}

	[Fact]
	public void ASecondTestIsFoldedIntoTheRunningMean()
	{
		Genome genome = Statue();
		Test(0, genome, new Vector3(10f, 0f, 10f));
		float first = genome.fitness;
		// The unmoved test scores 0, so the mean of the two tests is half the first.
		Test(0, genome, Vector3.zero);
		Assert.Equal(2, genome.tests);
		Assert.Equal(first / 2f, genome.fitness, 5);
	}

	[Fact]
	public void SensorsReadTheTargetTheHeightAndTheTilt()
	{
		Creature creature = Place(0, Statue());
		Engine.Frame();
		float[] body = ((sensors)creature.limbs[0].GetComponent(typeof(sensors))).outputs;
		Assert.InRange(body[2], 0.99f, 1f);
		// A distance ratio of 1 means the target is targetdistance away, and 0.5 is the centre of
		// a unit box whose bottom is at y = 0; the zero tilt is the x and z of the unturned body's
		// up, (0, 1, 0).
		Assert.Equal(1f, body[3], 2);
		Assert.Equal(0.5f, body[4], 2);
		Assert.Equal((0f, 0f), (body[5], body[6]));
	}

	[Fact]
	public void ActuatorsBendTheJointWithinItsLimits()
	{
		Game.Start(42);
		GameObject limb = new GameObject("limb");
		ConfigurableJoint joint = limb.AddComponent<ConfigurableJoint>();
		actuators muscle = limb.AddComponent<actuators>();
		muscle.lowx = -30f;
		muscle.highx = 40f;
		muscle.limy = 20f;
		muscle.limz = 10f;
		muscle.inputs = new float[] { 5f, -5f, 0.5f, 0f };
		Engine.Frame();
		// Expected angles: input 5 on x is held at highx (40), -5 on y at -limy (-20), and 0.5 on
		// z gives half of limz (5).
		Assert.Equal(Quaternion.Euler(40f, -20f, 5f), joint.targetRotation);
	}

	[Fact]
	public void InvertScaleRotUndoesTheParentsRotation()
	{
		Transform parent = new GameObject("parent").transform;
		parent.rotation = Quaternion.Euler(0f, 90f, 0f);
		Transform child = new GameObject("child").transform;
		child.parent = parent;
		child.rotation = Quaternion.Euler(0f, 120f, 0f);
		((invertScaleRot)child.gameObject.AddComponent(typeof(invertScaleRot))).Start();
		Vector3 angles = child.eulerAngles;
		// A world turn of 120° under a parent turned 90° leaves 30°, the parent's turn taken off.
		Assert.Equal((0f, 30f, 0f), (angles.x, (float)System.Math.Round(angles.y, 3), angles.z));
	}
}

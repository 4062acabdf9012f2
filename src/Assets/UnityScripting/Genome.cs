/*
 * Holds a creature's genome: neurons, links and a tree of limbs, with its fitness record. Copy
 * gives an independent deep copy. ToArray flattens a genome into floats, each array preceded by
 * its length and limbs written depth first with their links and sub-limbs; FromArray reads that
 * same order back and restores each limb's Parent. A field added to one of the two must be added
 * to the other at the same place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Genome
{
	public GenomeNeuron[] neurons;

	public GenomeLink[] links;

	public GenomeLimb[] limbs;

	/// <summary>
	/// Holds the mean score of the tests runs so far; selffitness updates both fields at the end of
	/// each test.
	/// </summary>
	public float fitness;

	public float likeFitness;

	public int tests;

	public int mutations;

	public int crossovers;

	public int generations;

	public int environment;

	public Genome()
	{
		neurons = new GenomeNeuron[0];
		links = new GenomeLink[0];
		limbs = new GenomeLimb[0];
	}

	// A deep copy: its neurons, links and limbs are its own, and each Parent points inside it.
	public virtual Genome Copy()
	{
		Genome copy = (Genome)MemberwiseClone();
		// GenomeNeuron has no Copy, so each neuron is rebuilt here with cloned input arrays;
		// changing the copy's neurons leaves this genome's alone.
		copy.neurons = Array.ConvertAll(neurons, neuron => new GenomeNeuron { ntype = neuron.ntype, inputscount = neuron.inputscount, outputscount = neuron.outputscount, inputs = (float[])neuron.inputs.Clone(), inputsocc = (int[])neuron.inputsocc.Clone() });
		copy.links = Array.ConvertAll(links, link => link.Copy());
		// Top-level limbs get a null Parent, as FromArray gives them.
		copy.limbs = Array.ConvertAll(limbs, limb => limb.Copy(null));
		return copy;
	}

	// The genome as floats, in the order that FromArray reads them back.
	public virtual float[] ToArray(object genome)
	{
		// Writes its argument, not this genome. Counts and ints become floats, which hold them
		// exactly up to 16777216.
		Genome g = (Genome)genome;
		List<float> values = new List<float> { g.fitness, g.likeFitness, g.tests, g.mutations, g.crossovers, g.generations, g.environment, g.neurons.Length };
		foreach (GenomeNeuron neuron in g.neurons)
		{
			// A default neuron with three inputs takes 11 floats: four header values, three
			// inputs, a length and three occupancy values.
			values.AddRange(new float[] { neuron.ntype, neuron.inputscount, neuron.outputscount, neuron.inputs.Length });
			values.AddRange(neuron.inputs);
			values.Add(neuron.inputsocc.Length);
			values.AddRange(Array.ConvertAll(neuron.inputsocc, o => (float)o));
		}
		putLinks(values, g.links);
		putLimbs(values, g.limbs);
		return values.ToArray();
	}

	private static void putLinks(List<float> values, GenomeLink[] links)
	{
		values.Add(links.Length);
		foreach (GenomeLink link in links)
		{
			values.AddRange(new float[] { link.inputdomain, link.inputn, link.inputi, link.outputdomain, link.outputn, link.outputi, link.weight });
		}
	}

	private static void putLimbs(List<float> values, GenomeLimb[] limbs)
	{
		values.Add(limbs.Length);
		foreach (GenomeLimb limb in limbs)
		{
			// Each limb writes 23 fixed floats, bools as 1 or 0, then its inputs, occupancy, links
			// and sub-limbs, so the tree goes out depth first.
			values.AddRange(new float[] { limb.limbtype, limb.scale.x, limb.scale.y, limb.scale.z, limb.rot, limb.parentpos.x, limb.parentpos.y, limb.parentpos.z, limb.recupos.x, limb.recupos.y, limb.recupos.z, limb.recursion, limb.recuscale, limb.symm ? 1 : 0, limb.fromsym ? 1 : 0, limb.terminal ? 1 : 0, limb.jointmin, limb.jointmax, limb.jointy, limb.jointz, limb.inputscount, limb.outputscount, limb.inputs.Length });
			values.AddRange(limb.inputs);
			values.Add(limb.inputsocc.Length);
			values.AddRange(Array.ConvertAll(limb.inputsocc, o => (float)o));
			putLinks(values, limb.links);
			putLimbs(values, limb.limbs);
		}
	}

	// Rebuilds this genome from what ToArray gave.
	public virtual void FromArray(float[] floatArray)
	{
		int position = 0;
		// All local readers share one cursor, position, so reads must follow ToArray's order
		// exactly; one read too many or too few shifts every later value.
		float next() => floatArray[position++];
		float[] nextFloats()
		{
			float[] result = new float[(int)next()];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = next();
			}
			return result;
		}
		GenomeLink[] nextLinks()
		{
			GenomeLink[] result = new GenomeLink[(int)next()];
			for (int i = 0; i < result.Length; i++)
			{
				// Object initializers assign in the order written, which here matches the seven
				// floats putLinks writes.
				result[i] = new GenomeLink { inputdomain = (int)next(), inputn = (int)next(), inputi = (int)next(), outputdomain = (int)next(), outputn = (int)next(), outputi = (int)next(), weight = next() };
			}
			return result;
		}
		GenomeLimb[] nextLimbs(GenomeLimb parent)
		{
			GenomeLimb[] result = new GenomeLimb[(int)next()];
			for (int i = 0; i < result.Length; i++)
			{
				GenomeLimb limb = new GenomeLimb();
				// Sub-limbs read below get this limb as Parent through nextLimbs(limb), restoring
				// the references that ToArray does not write.
				limb.Parent = parent;
				limb.limbtype = (int)next();
				limb.scale = new Vector3(next(), next(), next());
				limb.rot = next();
				limb.parentpos = new Vector3(next(), next(), next());
				limb.recupos = new Vector3(next(), next(), next());
				limb.recursion = (int)next();
				limb.recuscale = next();
				// Any nonzero float reads as true.
				limb.symm = next() != 0f;
				limb.fromsym = next() != 0f;
				limb.terminal = next() != 0f;
				limb.jointmin = next();
				limb.jointmax = next();
				limb.jointy = next();
				limb.jointz = next();
				limb.inputscount = (int)next();
				limb.outputscount = (int)next();
				limb.inputs = nextFloats();
				limb.inputsocc = Array.ConvertAll(nextFloats(), f => (int)f);
				limb.links = nextLinks();
				limb.limbs = nextLimbs(limb);
				result[i] = limb;
			}
			return result;
		}
		fitness = next();
		likeFitness = next();
		tests = (int)next();
		mutations = (int)next();
		crossovers = (int)next();
		generations = (int)next();
		environment = (int)next();
		neurons = new GenomeNeuron[(int)next()];
		for (int i = 0; i < neurons.Length; i++)
		{
			neurons[i] = new GenomeNeuron { ntype = (int)next(), inputscount = (int)next(), outputscount = (int)next(), inputs = nextFloats(), inputsocc = Array.ConvertAll(nextFloats(), f => (int)f) };
		}
		links = nextLinks();
		limbs = nextLimbs(null);
	}
}

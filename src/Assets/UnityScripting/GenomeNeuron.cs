/*
 * Holds a neuron gene; defaults give the three inputs rNeuron.compute reads, and one output.
 */
using System;

[Serializable]
public class GenomeNeuron
{
	public int ntype;

	public int inputscount;

	public float[] inputs;

	public int[] inputsocc;

	public int outputscount;

	public GenomeNeuron()
	{
		inputs = new float[3];
		inputsocc = new int[3];
		outputscount = 1;
	}
}

/*
 * Holds one link's endpoint arrays, slots and weight for NeuralNetwork.evaluate.
 */
using System;

[Serializable]
public class rLink
{
	public float[] input;

	public float[] output;

	public int inputi;

	public int outputi;

	public float weight;
}

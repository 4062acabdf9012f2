/*
 * Runs one neuron of a creature's network: transcribe copies a GenomeNeuron's type and input
 * constants and sizes the outputs, then compute writes outputs[0] from inputs[0..2], which links
 * may overwrite between calls.
 */
using System;
using UnityEngine;

[Serializable]
public class rNeuron
{
	public int ntype;

	public float[] inputs;

	public float[] outputs;

	// Takes the neuron's type, and its input constants that no link overwrites.
	public virtual void transcribe(GenomeNeuron neuron)
	{
		ntype = neuron.ntype;
		// Cloned, so links writing into inputs leave the genome's constants untouched.
		inputs = (float[])neuron.inputs.Clone();
		outputs = new float[neuron.outputscount];
	}

	// The function that GenomeEvolver.neurontypes names for ntype.
	public virtual void compute()
	{
		float a = inputs[0];
		float b = inputs[1];
		float c = inputs[2];
		// An ntype outside 0..17 leaves outputs[0] as it was.
		switch (ntype)
		{
			case 0:
				outputs[0] = a + b;
				break;
			case 1:
				outputs[0] = a * b;
				break;
			case 2:
				outputs[0] = b != 0f ? a / b : 0f;
				break;
			case 3:
				outputs[0] = a + b > c ? 1f : 0f;
				break;
			case 4:
				outputs[0] = a > b ? 1f : 0f;
				break;
			case 5:
				outputs[0] = a > 0f ? 1f : (a < 0f ? -1f : 0f);
				break;
			case 6:
				outputs[0] = Mathf.Min(a, b);
				break;
			case 7:
				outputs[0] = Mathf.Max(a, b);
				break;
			case 8:
				outputs[0] = Mathf.Abs(a);
				break;
			case 9:
				// Blends a toward b by c: a 2, b 6, c 0.25 gives 3.
				outputs[0] = a + (b - a) * c;
				break;
			case 10:
				outputs[0] = Mathf.Sin(a);
				break;
			case 11:
				outputs[0] = Mathf.Cos(a);
				break;
			case 12:
				outputs[0] = Mathf.Atan(a);
				break;
			case 13:
				outputs[0] = 1f / (1f + Mathf.Exp(0f - (a + b)));
				break;
			case 14:
				outputs[0] = 2f / (1f + Mathf.Exp(0f - (a + b))) - 1f;
				break;
			case 15:
				// memory: takes a while b is positive, else keeps what it holds
				if (b > 0f)
				{
					outputs[0] = a;
				}
				break;
			case 16:
				outputs[0] = Mathf.Sin(Time.time * a);
				break;
			case 17:
				// A sawtooth from -1 to 1 at a cycles per second: at time 1.25 with a 1, Repeat
				// gives 0.25 and the output is -0.5.
				outputs[0] = Mathf.Repeat(Time.time * a, 1f) * 2f - 1f;
				break;
		}
	}
}

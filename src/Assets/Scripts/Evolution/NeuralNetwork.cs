using System;

[Serializable]
public class NeuralNetwork
{
	public rNeuron[] neurons;

	public rLink[] links;

	public int neuronCount;

	public int linkCount;

	public NeuralNetwork()
	{
		neurons = new rNeuron[0];
		links = new rLink[0];
	}

	// Each cycle the links carry their weighted values, then each neuron computes.
	public virtual void evaluate()
	{
		for (int cycle = 0; cycle < GenomeEvolver.BRAINCYCLES; cycle++)
		{
			for (int i = 0; i < linkCount; i++)
			{
				rLink link = links[i];
				link.output[link.outputi] = link.input[link.inputi] * link.weight;
			}
			for (int i = 0; i < neuronCount; i++)
			{
				neurons[i].compute();
			}
		}
	}
}

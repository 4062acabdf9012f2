/*
 * Holds one simulated creature's network, spawned limb transforms, target and scoring fields; the
 * constructor starts it with an empty network and no limbs.
 */
using System;
using UnityEngine;

[Serializable]
public class Creature
{
	public NeuralNetwork network;

	public Transform[] limbs;

	public Transform brain;

	public Transform targetpos;

	public float starttime;

	public float evaltime;

	public float fitness;

	public Genome genome;

	public int intersects;

	public int trainingslot;

	public int show;

	public float bodypress;

	public Creature()
	{
		network = new NeuralNetwork();
		limbs = new Transform[0];
	}
}

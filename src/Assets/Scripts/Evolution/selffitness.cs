/*
 * Scores one creature under test. Each physics step it runs the creature's network; when the
 * creature is not shown and a rootscript exists, it tracks the limbs' mean position, top height,
 * the highest its lowest point has risen and upright walking, and sets c.fitness by
 * rootscript.fitnesstype. Once evaltime has passed, it folds that score into the genome's mean,
 * adds the genome to genopool unless the creature is the champion, and has creaturecare kill the
 * creature. Start reads the limbs, so c must be set with its limbs first.
 */
using System;
using UnityEngine;

[Serializable]
public class selffitness : MonoBehaviour
{
	public Creature c;

	private rootscript rootScript;

	private creaturecare creatureCare;

	private Vector3 startpos;

	private Vector3 lastpos;

	private float startdistance;

	private float highest;

	private float jump;

	private float walked;

	public virtual void Start()
	{
		GameObject rootObject = GameObject.Find("aroot");
		rootScript = (rootscript)rootObject.GetComponent(typeof(rootscript));
		creatureCare = (creaturecare)rootObject.GetComponent(typeof(creaturecare));
		startpos = centre();
		lastpos = startpos;
		startdistance = Vector3.Distance(startpos, c.targetpos.position);
		highest = startpos.y;
		jump = lowest();
	}

	// The mean position of the creature's limbs.
	private Vector3 centre()
	{
		Vector3 sum = Vector3.zero;
		foreach (Transform limb in c.limbs)
		{
			sum += limb.position;
		}
		return sum / c.limbs.Length;
	}

	private float lowest()
	{
		float low = float.MaxValue;
		foreach (Transform limb in c.limbs)
		{
			low = Mathf.Min(low, limb.collider.bounds.min.y);
		}
		return low;
	}

	private static float horizontal(Vector3 move)
	{
		move.y = 0f;
		return move.magnitude;
	}

	// Runs the network; in training, measures the fitness function and ends the test after evaltime.
	public virtual void FixedUpdate()
	{
		c.network.evaluate();
		if (c.show != 0 || rootScript == null)
		{
			return;
		}
		Vector3 now = centre();
		float elapsed = Time.time - c.starttime;
		highest = Mathf.Max(highest, now.y);
		jump = Mathf.Max(jump, lowest());
		bool upright = true;
		foreach (Transform limb in c.limbs)
		{
			// The creature counts as upright only while no limb is above limbs[0]; steps taken
			// otherwise add nothing to walked, though lastpos still moves.
			upright = upright && limb.position.y <= c.limbs[0].position.y;
		}
		if (upright)
		{
			walked += horizontal(now - lastpos);
		}
		lastpos = now;
		float searched = startdistance - Vector3.Distance(now, c.targetpos.position);
		switch (rootScript.fitnesstype)
		{
			case 0:
				c.fitness = horizontal(now - startpos) / elapsed;
				break;
			case 1:
				c.fitness = highest;
				break;
			case 2:
				c.fitness = jump;
				break;
			case 3:
				c.fitness = walked / elapsed;
				break;
			case 4:
				c.fitness = searched;
				break;
			case 5:
				c.fitness = searched + creaturecare.targetdistance * ((targettrack)c.targetpos.GetComponent(typeof(targettrack))).reached;
				break;
		}
		if (elapsed > c.evaltime)
		{
			Genome genome = c.genome;
			// A running mean: fitness 4 over 1 test and a new score of 6 give (4*1+6)/2 = 5, with
			// tests then 2.
			genome.fitness = (genome.fitness * genome.tests + c.fitness) / (genome.tests + 1);
			genome.tests++;
			if (rootScript.champion != c)
			{
				rootScript.genopool.Add(genome);
			}
			creatureCare.killCreature(c);
		}
	}
}

/*
 * Builds creatures from genomes and removes them. addCreature turns genome neurons and links into
 * runtime neurons and links, then calls addLimb from the first genome limb, which instantiates
 * body parts recursively, joints them to parents, wires sensor and actuator links and sets physics
 * for the environment. The static myTransform is a shared placement cursor, so addCreature must
 * set it before addLimb runs. A creature whose parts overlapped during placement is destroyed at
 * once; otherwise it is lowered to the ground and bound to its head's selffitness. killCreature,
 * killOne and killAll tear creatures down.
 */
using Boo.Lang.Runtime;
using System;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class creaturecare : MonoBehaviour
{
	public Transform skin1a;

	public Transform skin1b;

	public Transform skin2a;

	public Transform skin2b;

	public Transform skin3a;

	public Transform skin3b;

	public Transform[][] skins;

	public int activeSkin;

	[NonSerialized]
	public static int targetdistance = 20;

	[NonSerialized]
	public static Transform myTransform;

	public Transform targetobject;

	public Array livingAr;

	public Creature activeCreature;

	public Array arrX;

	public int cspect;

	public creaturecare()
	{
		// The table is indexed as skins[activeSkin][limbtype]; addCreature rebuilds it from the
		// skin fields on each call, so later skin assignments take effect there.
		skins = new Transform[3][] { new Transform[2] { skin1a, skin1b }, new Transform[2] { skin2a, skin2b }, new Transform[2] { skin3a, skin3b } };
		activeSkin = 1;
		livingAr = new Array();
		arrX = new Array();
		cspect = -1;
	}

	public virtual string getInfoText(Creature c)
	{
		string result = null;
		float fitness = c.fitness;
		// Once the genome has finished at least one test, its stored fitness is shown instead of
		// the creature's live value.
		if (c.genome.tests > 0)
		{
			fitness = c.genome.fitness;
		}
		result = "Active creature: \n " + c.network.neurons.Length.ToString() + " neurons  \n " + c.genome.links.Length.ToString() + " brain links \n " + c.network.links.Length.ToString() + " links  \n " + c.limbs.Length.ToString() + " body parts  \n fitness \n" + fitness.ToString() + " \n\n " + c.genome.mutations.ToString() + " mutations \n " + c.genome.crossovers.ToString() + " crossovers \n " + c.genome.tests.ToString() + " tests finished ";
		return result;
	}

	/// <summary>
	/// Instantiates one part for limb at recursion depth recu, appends it to creature.limbs, adds
	/// its links to links, then recurses into its child genome limbs. It returns the new part so
	/// the caller can chain the next recursion step onto it. A null par makes a root part placed at
	/// the cursor with no joint.
	/// </summary>
	public virtual Transform addLimb(Transform par, GenomeLimb limb, int recu, bool symm, bool parentsymm, bool connect, Creature creature, Array links)
	{
		sensors limbSensors = null;
		actuators limbActuators = null;
		Vector3 offset = default(Vector3);
		Transform child = null;
		int side = 1;
		Transform newLimb = null;
		Vector3 scale = default(Vector3);
		if (par == null)
		{
			newLimb = (Transform)UnityEngine.Object.Instantiate(skins[activeSkin][limb.limbtype], myTransform.position, myTransform.rotation);
			newLimb.localScale = limb.scale;
		}
		else
		{
			// symm toggles the inherited mirror flag, so a mirror of a mirror lands on the
			// original side; side -1 marks a mirrored part.
			if (symm)
			{
				parentsymm = !parentsymm;
			}
			if (parentsymm)
			{
				side = -1;
			}
			// Depth 0 attaches at parentpos on the parent; later recursion steps attach at recupos
			// on the previous segment.
			if (recu == 0)
			{
				offset = new Vector3(limb.parentpos.x, limb.parentpos.y, limb.parentpos.z);
			}
			else
			{
				offset = new Vector3(limb.recupos.x, limb.recupos.y, limb.recupos.z);
			}
			if (parentsymm)
			{
				offset.x = 0f - offset.x;
			}
			scale = limb.scale;
			// Each recursion step multiplies the scale by recuscale: scale (1,2,1) with recuscale
			// 0.5 at recu 2 gives (0.25,0.5,0.25).
			for (int i = 0; i < recu; i++)
			{
				scale.x *= limb.recuscale;
				scale.y *= limb.recuscale;
				scale.z *= limb.recuscale;
			}
			myTransform.position = par.position;
			myTransform.rotation = par.rotation;
			// Moving by the unscaled offset and back only yields the direction from the parent to
			// the attach point; the real move uses the offset scaled by the parent's localScale.
			myTransform.Translate(offset);
			Quaternion direction = Quaternion.LookRotation(myTransform.position - par.position, new Vector3(1f, 0f, 0f));
			myTransform.Translate(-offset);
			Vector3 scaledOffset = new Vector3(offset.x * par.localScale.x, offset.y * par.localScale.y, offset.z * par.localScale.z);
			myTransform.Translate(scaledOffset);
			myTransform.rotation = direction;
			myTransform.Rotate(-90f, 0f, 0f);
			// Yaw is rot on the normal side and -180 minus rot on the mirrored side: side -1 with
			// rot 30 gives -90-90-30 = -210.
			myTransform.Rotate(0f, (float)(side * 90) - 90f + (float)(side * limb.rot), 0f);
			// The overlap probe sits 0.7 of the part's height along local -Y; after the later 0.2
			// step back, the part spawns 0.5 of its height out.
			Vector3 shift = new Vector3(0f, (0f - scale.y) * 0.7f, 0f);
			myTransform.Translate(shift);
			// Any collider inside a sphere of half min(max(x,z), y) marks the whole creature as
			// intersecting, which makes addCreature destroy it.
			if (Physics.CheckSphere(myTransform.position, Mathf.Min(Mathf.Max(scale.x, scale.z), scale.y) / 2f))
			{
				creature.intersects = 1;
			}
			shift = new Vector3(0f, scale.y * 0.2f, 0f);
			myTransform.Translate(shift);
			newLimb = (Transform)UnityEngine.Object.Instantiate(skins[activeSkin][limb.limbtype], myTransform.position, myTransform.rotation);
			newLimb.localScale = scale;
			ConfigurableJoint joint = (ConfigurableJoint)newLimb.GetComponent(typeof(ConfigurableJoint));
			joint.connectedBody = par.rigidbody;
		}
		newLimb.rigidbody.Sleep();
		if (limb.inputscount > 0)
		{
			// On the mirrored side the joint range is swapped and negated: min -30 and max 60
			// become -60..30.
			for (int i = 0; i < limb.inputscount; i++)
			{
				actuators inputActuators = (actuators)newLimb.GetComponent(typeof(actuators));
				inputActuators.inputs[i] = limb.inputs[i];
				if (side == 1)
				{
					inputActuators.lowx = limb.jointmin;
					inputActuators.highx = limb.jointmax;
				}
				else
				{
					inputActuators.lowx = 0f - limb.jointmax;
					inputActuators.highx = 0f - limb.jointmin;
				}
				inputActuators.limy = limb.jointy;
				inputActuators.limz = limb.jointz;
			}
		}
		limbSensors = (sensors)newLimb.GetComponent(typeof(sensors));
		// Limb type 0 gets no actuators reference and no tparent.
		if (limb.limbtype != 0)
		{
			limbActuators = (actuators)newLimb.GetComponent(typeof(actuators));
			limbSensors.tparent = par;
		}
		limbSensors.sensortype = limb.limbtype;
		limbSensors.c = creature;
		// Domain 0 names a brain neuron; domain 1 means this part's sensor outputs as input or its
		// actuator inputs as output. A link naming a neuron index past the network is dropped.
		for (int i = 0; i < limb.links.Length; i++)
		{
			bool keepLink = true;
			GenomeLink genomeLink = limb.links[i];
			rLink link = new rLink();
			link.inputi = genomeLink.inputi;
			link.outputi = genomeLink.outputi;
			link.weight = genomeLink.weight;
			int inputDomain = genomeLink.inputdomain;
			if (inputDomain == 0)
			{
				if (creature.network.neurons.Length > genomeLink.inputn)
				{
					link.input = creature.network.neurons[genomeLink.inputn].outputs;
				}
				else
				{
					keepLink = false;
				}
			}
			else if (inputDomain == 1)
			{
				link.input = limbSensors.outputs;
			}
			int outputDomain = genomeLink.outputdomain;
			if (outputDomain == 0)
			{
				if (creature.network.neurons.Length > genomeLink.outputn)
				{
					link.output = creature.network.neurons[genomeLink.outputn].inputs;
				}
				else
				{
					keepLink = false;
				}
				// Links into brain neurons are kept only on the last recursion step of a connected
				// copy, so a chain of segments or an unconnected mirror copy adds them once.
				if (!connect || recu != limb.recursion)
				{
					keepLink = false;
				}
			}
			else if (outputDomain == 1)
			{
				link.output = limbActuators.inputs;
				// For actuator outputs 0 and 1 a mirrored part negates the weight: 0.8 becomes
				// -0.8 when side is -1.
				if (link.outputi == 0 || link.outputi == 1)
				{
					link.weight = (float)side * link.weight;
				}
			}
			if (keepLink)
			{
				links.Add(link);
			}
		}
		airdrag airDrag = (airdrag)newLimb.gameObject.GetComponent(typeof(airdrag));
		// Environment 0 uses gravity, a mass floor of 0.15 and drag of 0.05 times the sum of face
		// products plus 0.5; a unit cube gets mass 1 and drag 0.65. Environment 1 drops gravity
		// and the 0.5, giving 0.15 for that cube.
		if (creature.genome.environment == 0)
		{
			airDrag.enabled = true;
			airDrag.multiplier = 0.2f;
			newLimb.rigidbody.mass = Mathf.Max(newLimb.localScale.x * newLimb.localScale.y * newLimb.localScale.z, 0.15f);
			newLimb.rigidbody.useGravity = true;
			newLimb.rigidbody.drag = 0.05f * (newLimb.localScale.x * newLimb.localScale.y + newLimb.localScale.y * newLimb.localScale.z + newLimb.localScale.x * newLimb.localScale.z) + 0.5f;
			newLimb.rigidbody.angularDrag = 0.05f * (newLimb.localScale.x * newLimb.localScale.y + newLimb.localScale.y * newLimb.localScale.z + newLimb.localScale.x * newLimb.localScale.z) + 0.5f;
		}
		if (creature.genome.environment == 1)
		{
			airDrag.enabled = true;
			airDrag.multiplier = 2f;
			newLimb.rigidbody.mass = Mathf.Max(newLimb.localScale.x * newLimb.localScale.y * newLimb.localScale.z, 0.05f);
			newLimb.rigidbody.useGravity = false;
			newLimb.rigidbody.drag = 0.05f * (newLimb.localScale.x * newLimb.localScale.y + newLimb.localScale.y * newLimb.localScale.z + newLimb.localScale.x * newLimb.localScale.z);
			newLimb.rigidbody.angularDrag = 0.05f * (newLimb.localScale.x * newLimb.localScale.y + newLimb.localScale.y * newLimb.localScale.z + newLimb.localScale.x * newLimb.localScale.z);
		}
		// Parts are appended in depth-first creation order, so limbs[0] is the root part that
		// addTarget and addCreature treat as the head.
		arrX = new Array(creature.limbs);
		arrX.Add(newLimb);
		creature.limbs = (Transform[])arrX.ToBuiltin(typeof(Transform));
		for (int i = 0; i < limb.limbs.Length; i++)
		{
			// Terminal children are built only on the last recursion step of this part;
			// non-terminal ones on every step.
			if (recu == limb.recursion || !limb.limbs[i].terminal)
			{
				child = newLimb;
				connect = false;
				// Of a symmetric pair, the plain copy connects to the brain unless fromsym is set,
				// and the mirrored copy connects only when it is; a non-symmetric child always
				// connects.
				if (!limb.limbs[i].symm || !limb.limbs[i].fromsym)
				{
					connect = true;
				}
				// Each step hangs on the previous one: recursion 2 builds three segments in a
				// chain.
				for (int step = 0; step <= limb.limbs[i].recursion; step++)
				{
					child = addLimb(child, limb.limbs[i], step, false, parentsymm, connect, creature, links);
				}
				if (limb.limbs[i].symm)
				{
					connect = false;
					if (limb.limbs[i].fromsym)
					{
						connect = true;
					}
					child = newLimb;
					for (int step = 0; step <= limb.limbs[i].recursion; step++)
					{
						child = addLimb(child, limb.limbs[i], step, true, parentsymm, connect, creature, links);
					}
				}
			}
		}
		return newLimb;
	}

	public virtual void putOnGround(Creature creature)
	{
		// Shifts every part so the lowest collider bottom rests at y 0, plus 3 units per
		// environment value: with environment 1 and lowest at -0.4, each part moves up 3.4.
		float lowest = 100000f;
		int lift = creature.genome.environment * 3;
		foreach (Transform limb in creature.limbs)
		{
			lowest = Mathf.Min(lowest, limb.rigidbody.collider.bounds.min.y);
		}
		foreach (Transform limb in creature.limbs)
		{
			limb.Translate(new Vector3(0f, (0f - lowest) + (float)lift, 0f), Space.World);
		}
	}

	public virtual void addTarget(Creature creature, float rad)
	{
		Transform head = creature.limbs[0];
		Vector3 targetPosition = new Vector3(0f, 0f, 1f);
		Transform target = null;
		targettrack tracker = null;
		sensors limbSensors = null;
		// The target lies rad units along world +Z from the head at height 0; every part's sensors
		// get it and the tracker follows the head.
		targetPosition *= rad;
		targetPosition.x += head.position.x;
		targetPosition.z += head.position.z;
		target = (Transform)UnityEngine.Object.Instantiate(targetobject, targetPosition, Quaternion.identity);
		tracker = (targettrack)target.GetComponent(typeof(targettrack));
		Transform[] limbs = creature.limbs;
		int i = 0;
		for (int length = limbs.Length; i < length; i++)
		{
			limbSensors = (sensors)limbs[i].GetComponent(typeof(sensors));
			limbSensors.ttarget = target;
		}
		tracker.ttarget = head;
		creature.targetpos = target;
	}

	public virtual Creature addCreature(Vector3 nposition, Quaternion rot, Genome genome, object evaltime)
	{
		Transform par = null;
		myTransform = base.transform;
		skins = new Transform[3][] { new Transform[2] { skin1a, skin1b }, new Transform[2] { skin2a, skin2b }, new Transform[2] { skin3a, skin3b } };
		Creature creature = new Creature();
		myTransform.position = nposition;
		myTransform.rotation = rot;
		Array neurons = new Array();
		Array links = new Array();
		sensors headSensors = null;
		selffitness headFitness = null;
		Transform brain = null;
		creature.genome = genome;
		// Runtime neurons keep genome order, so a link's inputn and outputn index this array
		// directly.
		foreach (GenomeNeuron genomeNeuron in genome.neurons)
		{
			rNeuron neuron = new rNeuron();
			neuron.transcribe(genomeNeuron);
			neurons.Add(neuron);
		}
		creature.network.neurons = (rNeuron[])neurons.ToBuiltin(typeof(rNeuron));
		creature.network.neuronCount = creature.network.neurons.Length;
		// Genome brain links go into the same list before any limb links added by addLimb.
		foreach (GenomeLink genomeLink in genome.links)
		{
			rLink link = new rLink();
			link.input = creature.network.neurons[genomeLink.inputn].outputs;
			link.output = creature.network.neurons[genomeLink.outputn].inputs;
			link.weight = genomeLink.weight;
			links.Add(link);
		}
		brain = addLimb(par, genome.limbs[0], 0, false, false, true, creature, links);
		creature.network.links = (rLink[])links.ToBuiltin(typeof(rLink));
		creature.network.linkCount = creature.network.links.Length;
		creature.brain = brain;
		creature.evaltime = RuntimeServices.UnboxSingle(evaltime);
		addTarget(creature, targetdistance);
		headSensors = (sensors)creature.limbs[0].GetComponent(typeof(sensors));
		foreach (Transform limb in creature.limbs)
		{
			((sensors)limb.GetComponent(typeof(sensors))).head = headSensors;
		}
		Creature result;
		// An intersecting creature is still returned, but with no limbs left.
		if (creature.intersects != 0)
		{
			killCreature(creature);
			result = creature;
		}
		else
		{
			putOnGround(creature);
			headFitness = (selffitness)brain.GetComponent(typeof(selffitness));
			headFitness.c = creature;
			result = creature;
		}
		return result;
	}

	public virtual void killCreature(Creature c)
	{
		// Removes only the first matching entry from livingAr, then destroys the target and every
		// part immediately and leaves limbs empty.
		for (int i = 0; i < livingAr.length; i++)
		{
			if (RuntimeServices.EqualityOperator(livingAr[i], c))
			{
				livingAr.RemoveAt(i);
				break;
			}
		}
		UnityEngine.Object.DestroyImmediate(c.targetpos.gameObject);
		foreach (Transform limb in c.limbs)
		{
			UnityEngine.Object.DestroyImmediate(limb.gameObject);
		}
		c.limbs = (Transform[])new Array().ToBuiltin(typeof(Transform));
	}

	public virtual void killOne()
	{
		GameObject gameObject = null;
		// Any object named "body(Clone)" is taken as a head, and the creature of its selffitness
		// is killed.
		gameObject = GameObject.Find("body(Clone)");
		if (gameObject != null)
		{
			selffitness headFitness = (selffitness)gameObject.GetComponent("selffitness");
			Creature c = headFitness.c;
			killCreature(c);
		}
	}

	public virtual void killAll()
	{
		GameObject gameObject = GameObject.Find("body(Clone)");
		// attempts counts down from 100 and the loop stops at 1, so at most 99 creatures are
		// killed per call even if bodies remain.
		int attempts = 100;
		while (true)
		{
			if (!(gameObject != null) || attempts <= 1)
			{
				break;
			}
			killOne();
			gameObject = GameObject.Find("body(Clone)");
			attempts--;
		}
	}
}

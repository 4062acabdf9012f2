/*
 * Generates, mutates and recombines genomes that pair a brain (a neuron array plus brain links)
 * with a tree of limbs that carry their own links into and out of the brain, and it also manages
 * pools of such genomes. generateGenome builds a random brain first, then a root limb (type 0) and
 * chains of type-1 limbs, and each limb gets random links as it is created. The inputsocc arrays
 * on neurons and limbs are shared state: code that claims an input slot sets it to 1 and removal
 * or rewiring code resets it to 0, so GetFreeInputs offers only unclaimed slots. newOffsprings is
 * a coroutine that picks two parents by a fitness-weighted draw, copies them, and then either
 * mutates (neural, then morphological, then optionally topological) or crosses them; it adds to
 * the target pool only the children that pass a limb check. findStrain scores similarity, and
 * sortByStrains and cleanLibrary use it to group or thin a pool.
 */
using Boo.Lang.Runtime;
using UnityScript.Lang;
using System.Collections;

[System.Serializable]
public class GenomeEvolver : UnityEngine.MonoBehaviour {
	/// <summary>
	/// Static tuning values that every genome shares; generateGenome can raise MAXLIMBS at run
	/// time, so it is not fixed for the life of the program.
	/// </summary>
	[System.NonSerialized]
	public static int BRAINCYCLES = 1;
	[System.NonSerialized]
	public static int MAXLIMBS = 3;
	/// <summary>
	/// Once the brain holds more neurons than this, neuralMutate runs its two pruning passes at
	/// five times the usual chance.
	/// </summary>
	[System.NonSerialized]
	public static int MAXNEURONSBRAIN = 80;
	[System.NonSerialized]
	public static int MAXLINKSLIMB = 8;
	/// <summary>
	/// GetRandomBrain draws up to this many neurons plus two for a new brain; the link count below
	/// works the same way.
	/// </summary>
	[System.NonSerialized]
	public static int MAXINITNEURONSBRAIN = 20;
	[System.NonSerialized]
	public static int MAXINITLINKSBRAIN = 30;
	/// <summary>
	/// Once there are more brain links than this, neuralMutate deletes links at five times the
	/// chance, and at 150 times once there are more than twice this many.
	/// </summary>
	[System.NonSerialized]
	public static int MAXLINKSBRAIN = 50;
	/// <summary>
	/// Multiplier applied to the per-genome mutation probability computed in mutate.
	/// </summary>
	[System.NonSerialized]
	public static float MPROB = 1.0f;
	/// <summary>
	/// Base joint range in degrees; RandomLimb and morphologicalMutate shrink it as recursion
	/// grows.
	/// </summary>
	[System.NonSerialized]
	public static float MAXLIMBANGLE = 70.0f;
	[System.NonSerialized]
	public static float MAXFIXEDLIMBANGLE = 10.0f;
	/// <summary>
	/// Upper clamp, in degrees, for jointy and jointz in morphologicalMutate.
	/// </summary>
	[System.NonSerialized]
	public static float MAXLIMBANGLEY = 60.0f;
	/// <summary>
	/// Each entry is a name and an input count. A neuron's ntype indexes this table, and element
	/// [1] supplies its inputscount, which is at most 3.
	/// </summary>
	[System.NonSerialized]
	public static object[][] neurontypes = new object[][] {new object[] {"sum", 2}, new object[] {"product", 2}, new object[] {"divide", 2}, new object[] {"sum-threshold", 3}, new object[] {"greater-than", 2}, new object[] {"sign-of", 1}, new object[] {"min", 2}, new object[] {" max", 2}, new object[] {"abs", 1}, new object[] {"interpolate", 3}, new object[] {"sin", 1}, new object[] {"cos", 1}, new object[] {"atan", 1}, new object[] {"sigmoid", 2}, new object[] {"sigmoid2", 2}, new object[] {"memory", 2}, new object[] {"oscillate-wave", 1}, new object[] {"oscillate-saw", 1}};
	/// <summary>
	/// Copies arr into a UnityScript Array, removes index i and converts the result to a built-in
	/// array of the given element type. A System.Array can't change length, so callers must store
	/// the returned array.
	/// </summary>
	public static System.Array RemoveArr(object arr, int i, object type) {
		UnityScript.Lang.Array list = new UnityScript.Lang.Array(new object[] {arr});
		list.RemoveAt(i);
		return list.ToBuiltin((System.Type)type);
	}
	/// <summary>
	/// Same round trip as RemoveArr, but appends item; callers assign the result back to the field.
	/// </summary>
	public static System.Array AddArr(object arr, object item, object type) {
		UnityScript.Lang.Array list = new UnityScript.Lang.Array(new object[] {arr});
		list.Add(item);
		return list.ToBuiltin((System.Type)type);
	}
	public static System.Array PushArr(object arr, object item, object type) {
		UnityScript.Lang.Array list = new UnityScript.Lang.Array(new object[] {arr});
		list.push(item);
		return list.ToBuiltin((System.Type)type);
	}
	/// <summary>
	/// Returns one built-in array holding the elements of arr followed by those of arr1.
	/// </summary>
	public static System.Array ConcatArr(object arr, object arr1, object type) {
		UnityScript.Lang.Array first = new UnityScript.Lang.Array(new object[] {arr});
		UnityScript.Lang.Array second = new UnityScript.Lang.Array(new object[] {arr1});
		return first.Concat(second).ToBuiltin((System.Type)type);
	}
	/// <summary>
	/// The integer Random.Range excludes its upper bound, so the first draw is a uniform index from
	/// 0 to 17. About a third of neurons are then forced to type 14, which makes type 14 roughly
	/// 0.33 + 0.67/18 ≈ 0.37 likely overall.
	/// </summary>
	public static GenomeNeuron RandomGenomeNeuron() {
		GenomeNeuron neuron = new GenomeNeuron();
		neuron.ntype = (UnityEngine.Random.Range(0, neurontypes.Length));
		if (!(UnityEngine.Random.value >= 0.33f)) neuron.ntype = 14;
		neuron.inputscount = RuntimeServices.UnboxInt32(neurontypes[neuron.ntype][1]);
		// The constants start uniform in [-1, 1]. Because the table allows up to three inputs,
		// inputs must hold at least three entries.
		for (int i = 0; i < neuron.inputscount; i++) neuron.inputs[i] = (UnityEngine.Random.value * 2 - 1);
		return neuron;
	}
	/// <summary>
	/// Each result is {domain, index, slot, occupancy array}. Domain 0 is brain neuron i and domain
	/// 1 is the limb, always with index 0. The occupancy array reference is included so a caller
	/// can mark the slot taken directly. The entries are snapshots, so callers either remove the
	/// entry they used or recheck the occupancy before claiming it.
	/// </summary>
	public static UnityScript.Lang.Array GetFreeInputs(GenomeNeuron[] neurons, GenomeLimb limb) {
		UnityScript.Lang.Array results = new UnityScript.Lang.Array();
		for (int i = 0; i < neurons.Length; i++) {
			for (int j = 0; j < neurons[i].inputscount; j++) if (neurons[i].inputsocc[j] == 0) {
				results.Add(new object[] {0, i, j, neurons[i].inputsocc});
			}
		}
		if (limb != null) {
			for (int j = 0; j < limb.inputscount; j++) if (limb.inputsocc[j] == 0) {
				results.Add(new object[] {1, 0, j, limb.inputsocc});
			}
		}
		return results;
	}
	/// <summary>
	/// Uses the same layout as GetFreeInputs, except that the fourth element is the neuron or limb
	/// itself. Outputs aren't tracked for occupancy because one output can feed many links, so
	/// every output slot is listed.
	/// </summary>
	public static UnityScript.Lang.Array GetOutputs(GenomeNeuron[] neurons, GenomeLimb limb) {
		UnityScript.Lang.Array results = new UnityScript.Lang.Array();
		for (int i = 0; i < neurons.Length; i++) {
			for (int j = 0; j < neurons[i].outputscount; j++) {
				results.Add(new object[] {0, i, j, neurons[i]});
			}
		}
		if (limb != null) {
			for (int j = 0; j < limb.outputscount; j++) {
				results.Add(new object[] {1, 0, j, limb});
			}
		}
		return results;
	}
	/// <summary>
	/// Adds at most one brain-to-brain link: a random neuron output feeds the chosen free slot. If
	/// that slot was claimed after flinks was built, nothing is added.
	/// </summary>
	public static void NewRandomLinkBrain(Genome b, UnityScript.Lang.Array flinks) {
		if (flinks.length > 0) {
			int index = UnityEngine.Random.Range(0, flinks.length - 1);
			object[] entry = (object[])flinks[index];
			int[] occupied = (int[])entry[3];
			// This recheck lets callers reuse a list of free inputs that has gone stale.
			if (occupied[RuntimeServices.UnboxInt32(entry[2])] == 0) {
				GenomeLink link = new GenomeLink();
				int source = UnityEngine.Random.Range(0, b.neurons.Length);
				// Brain link weights start in [0, 2]. The source output index is always 0.
				link.weight = (UnityEngine.Random.value * 2);
				link.inputdomain = 0;
				link.outputdomain = 0;
				link.inputn = source;
				link.inputi = 0;
				link.outputn = RuntimeServices.UnboxInt32(entry[1]);
				link.outputi = RuntimeServices.UnboxInt32(entry[2]);
				// Marks the slot taken and drops the entry so the same call list can't hand out
				// the slot again.
				occupied[RuntimeServices.UnboxInt32(entry[2])] = 1;
				flinks.RemoveAt(index);
				b.links = ((GenomeLink[])(AddArr(b.links, link, typeof(GenomeLink))));
			}
		}
	}
	/// <summary>
	/// randneurons is a float in [2, 22], and the loop runs while i is below it, so a draw of 7.3
	/// adds 8 neurons (i = 0..7). The new neurons are appended to any that already exist.
	/// </summary>
	public static void GetRandomBrain(Genome b) {
		float randneurons = (UnityEngine.Random.value * MAXINITNEURONSBRAIN + 2);
		float randlinks = (UnityEngine.Random.value * MAXINITLINKSBRAIN + 2);
		UnityScript.Lang.Array neurons = new UnityScript.Lang.Array(b.neurons);
		for (int i = 0; i < randneurons; i++) neurons.Add(RandomGenomeNeuron());
		b.neurons = ((GenomeNeuron[])(neurons.ToBuiltin(typeof(GenomeNeuron))));
		// The free list is built once and shared by every link attempt; NewRandomLinkBrain
		// consumes one entry per success, so fewer than randlinks links result when the free slots
		// run out.
		UnityScript.Lang.Array free = GetFreeInputs(b.neurons, null);
		for (int i = 0; i < randlinks; i++) NewRandomLinkBrain(b, free);
	}
	/// <summary>
	/// inputs entries are link targets and outputs entries are link sources. A link is created only
	/// when the target slot is still free and at least one end is in the limb domain, so this
	/// method never makes a brain-to-brain link.
	/// </summary>
	public static void NewRandomLinkLimb(Genome b, UnityScript.Lang.Array inputs, UnityScript.Lang.Array outputs, GenomeLimb limb) {
		if (inputs.length > 0 && outputs.length > 0) {
			int inputIndex = UnityEngine.Random.Range(0, inputs.length - 1);
			int outputIndex = UnityEngine.Random.Range(0, outputs.length - 1);
			object[] input = (object[])inputs[inputIndex];
			object[] output = (object[])outputs[outputIndex];
			int[] occ = (int[])input[3];
			if (occ[RuntimeServices.UnboxInt32(input[2])] == 0) if (RuntimeServices.EqualityOperator(input[0], 1) || RuntimeServices.EqualityOperator(output[0], 1)) {
				GenomeLink newlink = new GenomeLink();
				newlink.inputdomain = RuntimeServices.UnboxInt32(output[0]);
				newlink.inputn = RuntimeServices.UnboxInt32(output[1]);
				newlink.inputi = RuntimeServices.UnboxInt32(output[2]);
				newlink.outputdomain = RuntimeServices.UnboxInt32(input[0]);
				newlink.outputn = RuntimeServices.UnboxInt32(input[1]);
				newlink.outputi = RuntimeServices.UnboxInt32(input[2]);
				// Limb link weights start in [-2, 0].
				newlink.weight = ((UnityEngine.Random.value - 1) * 2);
				occ[RuntimeServices.UnboxInt32(input[2])] = 1;
				// Only the input entry is consumed; output entries remain in the list because one
				// output may drive several links.
				inputs.RemoveAt(inputIndex);
				limb.links = ((GenomeLink[])(AddArr(limb.links, newlink, typeof(GenomeLink))));
			}
		}
	}
	/// <summary>
	/// Builds four candidate lists: every free input (brain and limb), every output (brain and
	/// limb), and the limb-only version of each. Each round first tries a link into one of this
	/// limb's inputs from any output, then a link from one of this limb's outputs into any free
	/// input.
	/// </summary>
	public static void newRandomLinksLimb(Genome genome, GenomeLimb limb, int linkcount) {
		GenomeNeuron[] noNeurons = new GenomeNeuron[0];
		UnityScript.Lang.Array inputs = GetFreeInputs(genome.neurons, limb);
		UnityScript.Lang.Array outputs = GetOutputs(genome.neurons, limb);
		UnityScript.Lang.Array limbInputs = GetFreeInputs(noNeurons, limb);
		UnityScript.Lang.Array limbOutputs = GetOutputs(noNeurons, limb);
		for (int i = 0; i < linkcount; i++) {
			if (limbInputs.length > 0 && outputs.length > 0) {
				NewRandomLinkLimb(genome, limbInputs, outputs, limb);
				// Overwrites the weight of the last link in limb.links; (value - 15) * 30 always
				// falls between -450 and -420.
				limb.links[limb.links.Length - 1].weight = ((UnityEngine.Random.value - 15) * 30);
			}
			if (inputs.length > 0 && limbOutputs.length > 0) NewRandomLinkLimb(genome, inputs, limbOutputs, limb);
		}
	}
	/// <summary>
	/// par is used only for type 1, where it is cast to the parent limb; generateGenome passes a
	/// boxed 0 for the root.
	/// </summary>
	public static GenomeLimb RandomLimb(Genome genome, object par, int limbtype) {
		GenomeLimb limb;
		limb = new GenomeLimb();
		limb.limbtype = limbtype;
		// Clamping a uniform draw piles every draw below 0.2 (0.35 for y) onto that minimum, so
		// each side is 0.2 to 1.0 with a spike at the low end.
		limb.scale.x = (UnityEngine.Mathf.Clamp(UnityEngine.Random.value, 0.2f, 1.0f));
		limb.scale.y = (UnityEngine.Mathf.Clamp(UnityEngine.Random.value, 0.35f, 1.0f));
		limb.scale.z = (UnityEngine.Mathf.Clamp(UnityEngine.Random.value, 0.2f, 1.0f));
		limb.rot = ((UnityEngine.Random.value - 0.5f) * 360);
		int linkcount;
		// Range(0, 2) yields 0 or 1, so a new limb gets at most one round of random links.
		linkcount = (UnityEngine.Random.Range(0, 2));
		switch (limb.limbtype) {
			// Type 0 is the root: it has seven outputs, no inputs and no recursion, and its Parent
			// is left unset.
			case 0:
			{
				limb.inputscount = 0;
				limb.outputscount = 7;
				limb.recursion = 0;
				break;
			}
			case 1:
			{
				limb.scale.x = limb.scale.x / 1.2f;
				limb.scale.z = limb.scale.z / 1.2f;
				// Four input constants and a four-slot occupancy array are allocated, but only
				// three inputs are counted, so GetFreeInputs lists slots 0 to 2.
				limb.inputs = (new float[] {(UnityEngine.Random.value - 0.5f), (UnityEngine.Random.value - 0.5f), (UnityEngine.Random.value - 0.5f), (UnityEngine.Random.value - 0.5f)});
				limb.inputscount = 3;
				limb.inputsocc = new int[4];
				limb.outputscount = 7;
				limb.Parent = (GenomeLimb)par;
				// Range(0, 2) gives 0 or 1, and a 1 survives only when value ≤ 0.4, so recursion
				// is 1 about 20% of the time.
				limb.recursion = (UnityEngine.Random.Range(0, 2));
				if (!(UnityEngine.Random.value <= 0.4f)) limb.recursion = 0;
				limb.recuscale = (0.7f + UnityEngine.Random.value * 0.4f);
				if (!(UnityEngine.Random.value <= 0.5f)) limb.recupos = (MutateParentPos(limb.recupos, false));
				// Each flag is set when the draw exceeds its threshold: symm about 25% of the
				// time, fromsym 50%, and terminal is cleared 20%.
				if (!(UnityEngine.Random.value <= 0.75f)) limb.symm = true;
				if (!(UnityEngine.Random.value <= 0.5f)) limb.fromsym = true;
				if (!(UnityEngine.Random.value <= 0.8f)) limb.terminal = false;
				float rang;
				// With recursion 0 the range is 70 degrees; with recursion 1 it is 70 · (4/3) / 2
				// ≈ 46.7 degrees.
				rang = ((MAXLIMBANGLE * (limb.recursion / 3f + 1)) / (limb.recursion + 1));
				limb.jointmin = (UnityEngine.Random.value * 2 * rang - rang);
				limb.jointmax = (UnityEngine.Random.value * 2 * rang - rang);
				limb.jointy = (UnityEngine.Random.value * 2 * rang - rang);
				limb.jointz = (UnityEngine.Random.value * 2 * rang - rang);
				// Negative jointy or jointz draws are floored at 0, so both lie in [0, rang].
				if (!(limb.jointy >= 0)) limb.jointy = 0;
				if (!(limb.jointz >= 0)) limb.jointz = 0;
				// An inverted pair collapses to a single angle. For example, min 30 and max -10
				// give max = 30 + (-10 / 2) · 0.1 = 29.5, and min becomes 29.5 as well.
				if (!(limb.jointmin <= limb.jointmax)) {
					limb.jointmax = (limb.jointmin + limb.jointmax / 2 * 0.1f);
					limb.jointmin = limb.jointmax;
				}
				// The final clamps keep jointmin ≤ 0.15·rang and jointmax ≥ -0.15·rang; with rang
				// 70 that is min ≤ 10.5 and max ≥ -10.5.
				limb.jointmin = (UnityEngine.Mathf.Clamp(limb.jointmin, -rang, rang * 0.15f));
				limb.jointmax = (UnityEngine.Mathf.Clamp(limb.jointmax, -rang * 0.15f, rang));
				break;
			}
		}
		// Links are drawn last because newRandomLinksLimb reads inputscount, outputscount and
		// inputsocc, which the switch has just set. The links are stored on the limb even though
		// it isn't attached to any parent yet.
		newRandomLinksLimb(genome, limb, linkcount);
		return limb;
	}
	/// <summary>
	/// Returns a point on a face of a cube of side 1 centred on the parent. One coordinate is ±0.5
	/// (rz) and the other two are uniform in [-0.5, 0.5]; p chooses which axis gets ±0.5: z when p
	/// &lt; 0.333, y when p &lt; 0.666, otherwise x.
	/// </summary>
	public static UnityEngine.Vector3 RandomizeParentPos(object allowy) {
		float rx;
		rx = (UnityEngine.Random.value - 0.5f);
		float ry;
		ry = (UnityEngine.Random.value - 0.5f);
		float rz;
		rz = (UnityEngine.Mathf.Sign(UnityEngine.Random.value - 0.5f) * 0.5f);
		float p;
		p = UnityEngine.Random.value;
		UnityEngine.Vector3 result;
		result = new UnityEngine.Vector3();
		if (!(p >= 0.333f)) {
			// When allowy is false the y coordinate is capped at 0.1 in the z-face and x-face
			// cases, and in the y-face case it is forced to -0.5, the bottom face.
			if (!RuntimeServices.ToBool(allowy)) rx = (UnityEngine.Mathf.Clamp(rx, -0.5f, 0.1f));
			result = new UnityEngine.Vector3(ry, rx, rz);
		} else if (!(p >= 0.666f)) {
			if (!RuntimeServices.ToBool(allowy)) rz = -0.5f;
			result = new UnityEngine.Vector3(rx, rz, ry);
		} else {
			if (!RuntimeServices.ToBool(allowy)) rx = (UnityEngine.Mathf.Clamp(rx, -0.5f, 0.1f));
			result = new UnityEngine.Vector3(rz, rx, ry);
		}
		return result;
	}
	/// <summary>
	/// 20% of the time the position is redrawn outright, which is the only path that reads allowy.
	/// Otherwise the coordinate lying on a face (|c| ≈ 0.5) is kept and the other two are jittered
	/// by up to 0.15 (0.45 on the wide step), clamped to the cube.
	/// </summary>
	public static UnityEngine.Vector3 MutateParentPos(UnityEngine.Vector3 pos, object allowy) {
		int changecoord;
		changecoord = 0;
		float rx;
		float ry;
		float rz;
		UnityEngine.Vector3 result;
		result = new UnityEngine.Vector3(0, -0.5f, 0);
		UnityEngine.Vector3 result0;
		if (!(UnityEngine.Random.value >= 0.2f)) result0 = (RandomizeParentPos(allowy)); else {
			// Later tests override earlier ones, so a corner position keeps z over y over x. When
			// no coordinate is on a face, changecoord stays 0 and x is kept.
			if (UnityEngine.Mathf.Approximately(UnityEngine.Mathf.Abs(pos.x), 0.5f)) changecoord = 0;
			if (UnityEngine.Mathf.Approximately(UnityEngine.Mathf.Abs(pos.y), 0.5f)) changecoord = 1;
			if (UnityEngine.Mathf.Approximately(UnityEngine.Mathf.Abs(pos.z), 0.5f)) changecoord = 2;
			rx = (mfloatr(pos.x, -0.5f, 0.5f, 0.15f));
			ry = (mfloatr(pos.y, -0.5f, 0.5f, 0.15f));
			rz = (mfloatr(pos.z, -0.5f, 0.5f, 0.15f));
			if (changecoord == 0) result = new UnityEngine.Vector3(pos.x, ry, rz);
			if (changecoord == 1) result = new UnityEngine.Vector3(rx, pos.y, rz);
			if (changecoord == 2) result = new UnityEngine.Vector3(rx, ry, pos.z);
			result0 = (result);
		}
		return result0;
	}
	/// <summary>
	/// Mutates with probability prob (a draw below prob), and otherwise returns f unchanged.
	/// </summary>
	public static float MutateFloatInRangeWithChance(float f, float prob, float minimum, float maximum, float variability) => UnityEngine.Random.value >= prob ? f : (mfloatr(f, minimum, maximum, variability));
	/// <summary>
	/// 80% of steps are uniform within ±variability and 20% within ±3·variability, then the result
	/// is clamped. For example, f = 0.3 with variability 0.15 lands in [0.15, 0.45] on a small
	/// step.
	/// </summary>
	public static float mfloatr(float f, float minimum, float maximum, float variability) {
		float m;
		m = UnityEngine.Random.value;
		if (!(m >= 0.8f)) f = f + (UnityEngine.Random.value - 0.5f) * 2 * variability; else f = f + (UnityEngine.Random.value - 0.5f) * 6 * variability;
		f = (UnityEngine.Mathf.Clamp(f, minimum, maximum));
		return f;
	}
	public static float MutateFloatWithChance(float f, float prob) => UnityEngine.Random.value >= prob ? f : (mfloat(f));
	public static float mfloat(float f) {
		float m;
		m = UnityEngine.Random.value;
		// The common step scales f by a factor in [0.75, 1.25], which cannot change its sign or
		// move it off zero. The rare step adds an offset of up to ±2.5, which can.
		if (!(m >= 0.8f)) f = f * (1 + (UnityEngine.Random.value - 0.5f) * 0.5f); else f = f + (UnityEngine.Random.value - 0.5f) * (UnityEngine.Random.value * 5);
		return f;
	}
	public static UnityEngine.Vector3 MutateVector3WithChance(UnityEngine.Vector3 v, float prob) => UnityEngine.Random.value >= prob ? v : (mVec(v));
	/// <summary>
	/// Always mutates all three components, each independently through mfloat.
	/// </summary>
	public static UnityEngine.Vector3 mVec(UnityEngine.Vector3 v) {
		UnityEngine.Vector3 new_f;
		new_f = new UnityEngine.Vector3();
		UnityEngine.Vector3 new_f0;
		new_f0 = new_f;
		new_f0.x = (mfloat(v.x));
		new_f0.y = (mfloat(v.y));
		new_f0.z = (mfloat(v.z));
		return new_f0;
	}
	/// <summary>
	/// Walks neuron indices from highest to lowest so that the index shift inside removeNeuron
	/// touches only indices already checked. A neuron counts as connected if any brain or limb link
	/// uses it, in domain 0, as a source or a target.
	/// </summary>
	public static void removeUnconnectedNeurons(Genome genome) {
		GenomeLimb[] limbs;
		limbs = getLimbsAll(genome);
		UnityScript.Lang.Array links1;
		// The link list is gathered once before the loop. Its entries are the same link objects
		// that removeNeuron renumbers.
		links1 = ((UnityScript.Lang.Array)getLinksAll(genome));
		GenomeLink link;
		link = null;
		int n;
		n = 0;
		bool isolated;
		isolated = true;
		n = genome.neurons.Length - 1;
		for (; n > -1; n--) {
			isolated = true;
			for (int i = 0; i < links1.length; i++) {
				link = (GenomeLink)links1[i];
				if (link.inputdomain == 0 && link.inputn == n || link.outputdomain == 0 && link.outputn == n) isolated = false;
			}
			if (isolated) removeNeuron(genome, n, limbs);
		}
	}
	/// <summary>
	/// Removes neurons that no link reads from (inputdomain 0 with inputn equal to the neuron);
	/// links into a neuron don't keep it alive. Neurons are scanned from the top down, as in
	/// removeUnconnectedNeurons.
	/// </summary>
	public static void removeNeuronsWithoutOutput(Genome genome) {
		GenomeLimb[] limbs;
		limbs = getLimbsAll(genome);
		GenomeLink[] links;
		links = getLinksAll(genome);
		int n;
		n = 0;
		int h;
		h = 0;
		bool isolated;
		n = genome.neurons.Length - 1;
		for (; n > -1; n--) {
			isolated = true;
			h = links.Length - 1;
			for (; h > -1; h--) if (links[(int)h].inputdomain == 0 && links[(int)h].inputn == n) isolated = false;
			if (isolated) removeNeuron(genome, n, limbs);
		}
	}
	/// <summary>
	/// Walks the limb tree breadth-first from genome.limbs, so the result lists the top-level limbs
	/// first and then their descendants level by level. Index 0 is therefore the root, and
	/// neuralMutate, findStrain and newOffsprings rely on that.
	/// </summary>
	public static GenomeLimb[] getLimbsAll(Genome genome) {
		UnityScript.Lang.Array q;
		q = new UnityScript.Lang.Array();
		UnityScript.Lang.Array crew;
		crew = new UnityScript.Lang.Array();
		q = new UnityScript.Lang.Array(genome.limbs);
		crew = new UnityScript.Lang.Array(genome.limbs);
		int restack;
		restack = 0;
		GenomeLimb l;
		l = null;
		// restack caps the walk at 50 dequeued limbs, so children of limbs beyond that point are
		// never added to the result.
		while (q.length > 0 && restack < 50) {
			restack++;
			l = (GenomeLimb)q.Shift();
			q = q.Concat(new UnityScript.Lang.Array(l.limbs));
			crew = crew.Concat(new UnityScript.Lang.Array(l.limbs));
		}
		return ((GenomeLimb[])(crew.ToBuiltin(typeof(GenomeLimb))));
	}
	/// <summary>
	/// Same breadth-first walk, but it starts from this limb's children, so the limb itself is not
	/// in the result.
	/// </summary>
	public static GenomeLimb[] getLimbsAllLimb(GenomeLimb limb) {
		UnityScript.Lang.Array q;
		UnityScript.Lang.Array crew;
		q = new UnityScript.Lang.Array(limb.limbs);
		crew = new UnityScript.Lang.Array(limb.limbs);
		int restack;
		restack = 0;
		GenomeLimb l;
		l = null;
		while (q.length > 0 && restack < 50) {
			restack++;
			l = (GenomeLimb)q.Shift();
			q = q.Concat(l.limbs);
			crew = crew.Concat(l.limbs);
		}
		return ((GenomeLimb[])(crew.ToBuiltin(typeof(GenomeLimb))));
	}
	/// <summary>
	/// Brain links come first, then each limb's links in breadth-first limb order. The array is
	/// new, but its elements are the genome's own link objects, so editing them edits the genome;
	/// limbCrossover depends on this.
	/// </summary>
	public static GenomeLink[] getLinksAll(Genome genome) {
		GenomeLimb[] limbs;
		limbs = getLimbsAll(genome);
		UnityScript.Lang.Array links1;
		links1 = new UnityScript.Lang.Array();
		foreach (GenomeLink link in genome.links) {
			links1.Add(link);
		}
		foreach (GenomeLimb limb in limbs)
		foreach (GenomeLink link in limb.links) {
			links1.Add(link);
		}
		return ((GenomeLink[])(links1.ToBuiltin(typeof(GenomeLink))));
	}
	/// <summary>
	/// A size score that mutate uses to scale the mutation rate: 1 + inputscount per neuron, 4 per
	/// brain link, and 25 + inputscount + link count per limb. For example, 10 two-input neurons
	/// (30), 15 links (60) and two limbs with 3 inputs and 2 links each (60) give 150. This walk
	/// has no depth cap.
	/// </summary>
	public static int countGenome(Genome genome) {
		int sum;
		sum = 0;
		foreach (GenomeNeuron neuron in genome.neurons) sum += 1 + neuron.inputscount;
		foreach (GenomeLink link in genome.links) sum = sum + 4;
		UnityScript.Lang.Array q;
		q = new UnityScript.Lang.Array();
		q = q.Concat(genome.limbs);
		while (q.length > 0) {
			GenomeLimb l = (GenomeLimb)q.Shift();
			q = q.Concat(l.limbs);
			sum = sum + 25 + l.inputscount + l.links.Length;
		}
		return sum;
	}
	/// <summary>
	/// The root (type 0) is never removed. Otherwise the limb is found among its parent's children,
	/// neuron slots its links wrote into are freed, the limb is dropped, and its children are
	/// re-parented and appended to the parent's child list. If the limb isn't among its parent's
	/// children, nothing changes.
	/// </summary>
	public static void removeLimb(Genome genome, GenomeLimb limb) {
		int i;
		i = 0;
		UnityScript.Lang.Array p;
		p = null;
		UnityScript.Lang.Array limbs;
		limbs = null;
		if (limb.limbtype != 0) for (i = 0; i < limb.Parent.limbs.Length; i++) if (RuntimeServices.EqualityOperator(limb.Parent.limbs[(int)i], limb)) {
			// Slots in the limb's own domain need no reset because they disappear with the limb.
			foreach (GenomeLink nextlink in limb.links) if (nextlink.outputdomain == 0) genome.neurons[(int)nextlink.outputn].inputsocc[(int)nextlink.outputi] = 0;
			p = new UnityScript.Lang.Array(limb.Parent.limbs);
			((System.Collections.CollectionBase)p).RemoveAt(i);
			limbs = ((UnityScript.Lang.Array)limb.limbs);
			foreach (GenomeLimb child in limb.limbs) child.Parent = limb.Parent;
			p = p.Concat(limbs);
			limb.Parent.limbs = ((GenomeLimb[])(p.ToBuiltin(typeof(GenomeLimb))));
		}
	}
	/// <summary>
	/// prob is tripled first, so each test below fires at a multiple of the rate passed in:
	/// position tests at 6×, scale at 9×, and the rest at 3×.
	/// </summary>
	public static void morphologicalMutate(Genome genome, float prob) {
		GenomeLimb limb;
		limb = null;
		int i;
		i = 0;
		GenomeLimb[] limbs;
		limbs = getLimbsAll(genome);
		prob *= 3;
		i = 0;
		for (; i < limbs.Length; i++) {
			limb = limbs[(int)i];
			// && evaluates left to right, so limb.Parent is read only for non-root limbs, whose
			// Parent is set when they are created. Upward offsets are allowed only when the parent
			// is the root.
			if (!(UnityEngine.Random.value >= prob * 2) && limb.limbtype != 0) limb.parentpos = (MutateParentPos(limb.parentpos, limb.Parent.limbtype == 0));
			if (!(UnityEngine.Random.value >= prob * 2)) limb.recupos = (MutateParentPos(limb.recupos, false));
			limb.rot = (MutateFloatInRangeWithChance(limb.rot, prob, -360, 360, 120));
			float miny;
			miny = 0.12f;
			float maxy;
			maxy = 3f;
			// The root gets a slightly larger minimum width (0.15 instead of 0.12). Heights stay
			// at 0.3 or more for every limb, and all sides are capped at 3.
			if (limb.limbtype == 0) miny = 0.15f;
			limb.scale.x = (MutateFloatInRangeWithChance(limb.scale.x, prob * 3, miny, maxy, 0.2f));
			limb.scale.y = (MutateFloatInRangeWithChance(limb.scale.y, prob * 3, 0.3f, maxy, 0.2f));
			limb.scale.z = (MutateFloatInRangeWithChance(limb.scale.z, prob * 3, miny, maxy, 0.2f));
			// Occasionally copies the whole scale from a randomly chosen limb, which may be this
			// limb itself.
			if (!(UnityEngine.Random.value >= prob)) {
				GenomeLimb r;
				r = limbs[(int)(UnityEngine.Random.Range(0, limbs.Length))];
				limb.scale.x = r.scale.x;
				limb.scale.y = r.scale.y;
				limb.scale.z = r.scale.z;
			}
			if (limb.limbtype != 0) {
				limb.recuscale = (MutateFloatInRangeWithChance(limb.recuscale, prob, 0.7f, 1.1f, 0.1f));
				float rang;
				// Uses the same joint range as RandomLimb, so the current recursion shrinks the
				// allowed angles.
				rang = ((MAXLIMBANGLE * (limb.recursion / 3f + 1)) / (limb.recursion + 1));
				limb.jointmin = (MutateFloatInRangeWithChance(limb.jointmin, prob, -rang, rang * 0.15f, 30));
				limb.jointmax = (MutateFloatInRangeWithChance(limb.jointmax, prob, -rang * 0.15f, rang, 30));
				// Swapping the two limits restores jointmin ≤ jointmax after independent mutation.
				if (!(limb.jointmin <= limb.jointmax)) {
					float temp;
					temp = limb.jointmin;
					limb.jointmin = limb.jointmax;
					limb.jointmax = temp;
				}
				limb.jointy = (MutateFloatInRangeWithChance(limb.jointy, prob, 0, MAXLIMBANGLEY, 15));
				limb.jointz = (MutateFloatInRangeWithChance(limb.jointz, prob, 0, MAXLIMBANGLEY, 15));
			}
		}
		// The scale fix runs before the overlap check so sibling distances are measured with the
		// adjusted widths. Both passes run once, after every limb has been changed.
		checkLimbsScale(genome);
		checkLimbsSiblings(genome);
	}
	public static void topologicalMutate(Genome genome, float prob) {
		float modprob;
		modprob = prob;
		GenomeLimb limb;
		limb = null;
		int i;
		i = 0;
		int o;
		o = 1;
		GenomeLimb nlimb;
		nlimb = null;
		UnityScript.Lang.Array limbs;
		limbs = ((UnityScript.Lang.Array)getLimbsAll(genome));
		UnityScript.Lang.Array p;
		p = null;
		UnityScript.Lang.Array limbps;
		int count;
		count = 0;
		// Estimates how many parts the body builds: each limb counts recursion + 1, and a symm
		// limb adds its child count + 1 + recursion on top. For example, a symm limb with
		// recursion 1 and two children counts 2 + 4 = 6.
		foreach (GenomeLimb counted in limbs) {
			if (counted.symm) {
				count += counted.limbs.Length + 1 + counted.recursion;
			}
			count += counted.recursion + 1;
		}
		// Iterates a snapshot of the tree from the last breadth-first entry back to the root.
		// Limbs created during the pass aren't visited, while limbs removed during the pass still
		// are.
		for (i = limbs.length - 1; i > -1; i--) {
			limb = (GenomeLimb)limbs[i];
			if (!(UnityEngine.Random.value >= prob) && limb.limbtype != 0) {
				GenomeLimb lim;
				lim = RandomLimb(genome, limb, 1);
				// The face choice for the new child uses whether this limb's own parent is the
				// root.
				lim.parentpos = RandomizeParentPos(limb.Parent.limbtype == 0);
				p = new UnityScript.Lang.Array(limb.limbs);
				p.push(lim);
				limb.limbs = ((GenomeLimb[])(p.ToBuiltin(typeof(GenomeLimb))));
			}
			if (limb.limbtype != 0) {
				// Each of these draws is independent and later ones override earlier ones. A +1
				// step rescales by r/(r+1) using the new value, so going from 0 to 1 halves each
				// side and going from 1 to 2 multiplies each side by 2/3.
				if (!(UnityEngine.Random.value >= prob)) limb.recursion = (UnityEngine.Random.Range(0, 3));
				if (!(UnityEngine.Random.value >= prob / 5)) limb.recursion = 0;
				if (!(UnityEngine.Random.value >= prob) && limb.recursion < 3) {
					limb.recursion = limb.recursion + 1;
					limb.scale.x = limb.scale.x * limb.recursion / (limb.recursion + 1);
					limb.scale.y = limb.scale.y * limb.recursion / (limb.recursion + 1);
					limb.scale.z = limb.scale.z * limb.recursion / (limb.recursion + 1);
				}
				if (!(UnityEngine.Random.value >= prob / 1.1f)) limb.symm = !limb.symm;
				if (!(UnityEngine.Random.value >= prob)) limb.terminal = !limb.terminal;
				modprob = prob;
				// Removal pressure grows with the estimated part count. With MAXLIMBS = 3, a count
				// of 3 gives 1.5×, a count of 4 to 6 gives 2×, and a count of 7 or more gives
				// 100×. The chance is then divided by the number of limbs.
				if (!(count <= MAXLIMBS / 1.5f)) modprob = prob * 1.5f;
				if (count > MAXLIMBS) modprob = prob * 2;
				if (count > MAXLIMBS + 3) modprob = prob * 100;
				if (!(UnityEngine.Random.value >= modprob / limbs.length) && limbs.length > 1) removeLimb(genome, limb);
				modprob = prob * 1;
				// MAXLIMBS / 4 is integer division. With MAXLIMBS = 3 it is 0; the small boost
				// applies to a single-limb tree only once MAXLIMBS reaches 8.
				if (limbs.length < (MAXLIMBS / 4)) modprob = prob * 1.05f;
				// Replaces the children array with a one-element array holding a copy of this
				// limb, so this limb no longer lists its previous children.
				if (!(UnityEngine.Random.value >= modprob / limbs.length)) limb.limbs = ((GenomeLimb[])((new UnityScript.Lang.Array(new GenomeLimb[] {limb.Copy(limb)})).ToBuiltin(typeof(GenomeLimb))));
				// Grafts a copy of this limb under a random limb from the snapshot, which can be
				// the root or this limb itself.
				if (!(UnityEngine.Random.value >= modprob / limbs.length)) {
					nlimb = limb.Copy(limb);
					nlimb.parentpos = (RandomizeParentPos(limb.Parent.limbtype == 0));
					GenomeLimb par = (GenomeLimb)limbs[UnityEngine.Random.Range(0, limbs.length)];
					nlimb.Parent = par;
					limbps = new UnityScript.Lang.Array(par.limbs);
					limbps.Add(nlimb);
					par.limbs = ((GenomeLimb[])(limbps.ToBuiltin(typeof(GenomeLimb))));
				}
				// Unrolls recursion into explicit parts. Recursion is zeroed before copying, and
				// the limb variable walks down the new chain; with r = 2 the result is limb → copy
				// → copy of the copy.
				if (limb.recursion > 0 && !(UnityEngine.Random.value >= prob * 4)) {
					int r;
					r = limb.recursion;
					limb.recursion = 0;
					o = 0;
					for (; o < r; o++) {
						limb.limbs = ((GenomeLimb[])((new UnityScript.Lang.Array(new GenomeLimb[] {limb.Copy(limb)})).ToBuiltin(typeof(GenomeLimb))));
						limb = limb.limbs[0];
					}
				}
			}
		}
	}
	/// <summary>
	/// Deletes neuron i, every link touching it, and the slot claims those links made, then lowers
	/// every higher neuron index by one so the remaining links still point at the same neurons. The
	/// links are handled before the neuron is removed because the slot accesses use the old
	/// indices.
	/// </summary>
	public static void removeNeuron(Genome genome, int i, GenomeLimb[] limbs) {
		GenomeLink link;
		link = null;
		GenomeLimb limb;
		limb = null;
		int index;
		// Loops run from the end because RemoveArr shifts later entries down.
		for (index = (genome.links.Length - 1); index > -1; index--) {
			link = genome.links[(int)index];
			if (link.inputn == i || link.outputn == i) {
				genome.neurons[(int)link.outputn].inputsocc[(int)link.outputi] = 0;
				genome.links = ((GenomeLink[])(RemoveArr(genome.links, index, typeof(GenomeLink))));
			}
			if (link.inputn > i) link.inputn = link.inputn - 1;
			if (link.outputn > i) link.outputn = link.outputn - 1;
		}
		foreach (GenomeLimb item in limbs) {
			limb = item;
			for (index = (limb.links.Length - 1); index > -1; index--) {
				link = limb.links[(int)index];
				// A limb link that reads from neuron i has its target in the limb domain here, so
				// the freed slot is the limb's; continue skips the renumbering for the link just
				// dropped.
				if (link.inputdomain == 0 && link.inputn == i) {
					limb.inputsocc[(int)link.outputi] = 0;
					limb.links = ((GenomeLink[])(RemoveArr(limb.links, index, typeof(GenomeLink))));
					continue;
				}
				if (link.outputdomain == 0 && link.outputn == i) {
					genome.neurons[(int)link.outputn].inputsocc[(int)link.outputi] = 0;
					limb.links = ((GenomeLink[])(RemoveArr(limb.links, index, typeof(GenomeLink))));
				}
				if (link.inputdomain == 0 && link.inputn > i) link.inputn = link.inputn - 1;
				if (link.outputdomain == 0 && link.outputn > i) link.outputn = link.outputn - 1;
			}
		}
		genome.neurons = ((GenomeNeuron[])(RemoveArr(genome.neurons, i, typeof(GenomeNeuron))));
	}
	/// <summary>
	/// Rebuilds every occupancy array from scratch (three slots per neuron, four per limb) and then
	/// replays the links. The first link to claim a slot keeps it and later duplicates are deleted.
	/// Limb links are replayed before brain links, so a limb link wins a neuron slot over a brain
	/// link. Arrays are walked from the end, so within one array the later link wins; for example,
	/// brain links [A→n2.0, B→n2.0] keep B.
	/// </summary>
	public static void linksCleanup(Genome genome) {
		GenomeLink link;
		link = null;
		GenomeLimb limb;
		limb = null;
		GenomeNeuron neuron;
		neuron = null;
		int n;
		GenomeLimb[] limbs;
		limbs = getLimbsAll(genome);
		foreach (GenomeNeuron item in genome.neurons) {
			neuron = item;
			neuron.inputsocc = (new int[3]);
		}
		foreach (GenomeLimb item in limbs) {
			limb = item;
			limb.inputsocc = (new int[4]);
		}
		foreach (GenomeLimb item in limbs) {
			limb = item;
			for (n = (limb.links.Length - 1); n > -1; n--) {
				link = limb.links[(int)n];
				if (link.outputdomain == 0) if (genome.neurons[(int)link.outputn].inputsocc[(int)link.outputi] == 1) {
					limb.links = ((GenomeLink[])(RemoveArr(limb.links, n, typeof(GenomeLink))));
				} else genome.neurons[(int)link.outputn].inputsocc[(int)link.outputi] = 1; else if (limb.inputsocc[(int)link.outputi] == 1) {
					limb.links = ((GenomeLink[])(RemoveArr(limb.links, n, typeof(GenomeLink))));
				} else limb.inputsocc[(int)link.outputi] = 1;
			}
		}
		for (n = (genome.links.Length - 1); n > -1; n--) {
			link = genome.links[(int)n];
			if (genome.neurons[(int)link.outputn].inputsocc[(int)link.outputi] == 1) {
				genome.links = ((GenomeLink[])(RemoveArr(genome.links, n, typeof(GenomeLink))));
			} else genome.neurons[(int)link.outputn].inputsocc[(int)link.outputi] = 1;
		}
	}
	/// <summary>
	/// Appends a random neuron and then gives it an input and an output. The first new link is
	/// redirected to target the new neuron, and the slot it first claimed is released. A second
	/// link, if one was added, gets the new neuron as its source.
	/// </summary>
	public static void newNeuron(Genome genome) {
		GenomeLink link;
		link = null;
		GenomeNeuron neuron;
		neuron = null;
		neuron = RandomGenomeNeuron();
		genome.neurons = ((GenomeNeuron[])(AddArr(genome.neurons, neuron, typeof(GenomeNeuron))));
		UnityScript.Lang.Array link_inputs;
		link_inputs = GetFreeInputs(genome.neurons, null);
		NewRandomLinkBrain(genome, link_inputs);
		link = genome.links[(int)(genome.links.Length - 1)];
		genome.neurons[(int)link.outputn].inputsocc[(int)link.outputi] = 0;
		link.outputn = genome.neurons.Length - 1;
		// The integer Range excludes its upper bound, so a three-input neuron receives this link
		// on slot 0 or 1.
		link.outputi = (UnityEngine.Random.Range(0, neuron.inputscount - 1));
		neuron.inputsocc[(int)link.outputi] = 1;
		GenomeLink first = link;
		NewRandomLinkBrain(genome, link_inputs);
		link = genome.links[(int)(genome.links.Length - 1)];
		// The reference comparison detects whether the second NewRandomLinkBrain call actually
		// appended a link.
		if (link != first)
		link.inputn = genome.neurons.Length - 1;
	}
	/// <summary>
	/// Runs in a fixed order: neuron types and constants, pruning and growth of neurons, optional
	/// wholesale rewiring of limbs, per-link changes to brain links, one new brain link, and then
	/// per-limb changes to inputs and links. limbs is a snapshot taken at the start.
	/// </summary>
	public static void neuralMutate(Genome genome, float prob) {
		int i;
		i = 0;
		int c;
		c = 0;
		UnityScript.Lang.Array links;
		UnityScript.Lang.Array nlinks;
		GenomeLimb limb;
		limb = null;
		GenomeLimb morph;
		morph = null;
		int linkto;
		linkto = 0;
		GenomeLink link;
		link = null;
		GenomeLink rlink;
		rlink = null;
		GenomeNeuron neuron;
		neuron = null;
		float modprob;
		modprob = prob;
		GenomeLimb[] limbs;
		limbs = getLimbsAll(genome);
		UnityScript.Lang.Array new_q;
		UnityScript.Lang.Array new_crew;
		object[] new_inp;
		int i_ony;
		int i_onx;
		int i_offy;
		int i_offx;
		int[] i_mem;
		int index;
		object[] nnlinks;
		int freen;
		int freei;
		foreach (GenomeNeuron item in genome.neurons) {
			neuron = item;
			if (!(UnityEngine.Random.value >= prob)) {
				// Re-rolling the type also resets inputscount from the table, so the number of
				// mutated constants follows the new type.
				neuron.ntype = (UnityEngine.Random.Range(0, neurontypes.Length));
				neuron.inputscount = ((int)RuntimeServices.UnboxInt32(neurontypes[(int)neuron.ntype][1]));
			}
			i = 0;
			for (; i < (int)neuron.inputscount; i++) neuron.inputs[(int)i] = (MutateFloatWithChance(neuron.inputs[(int)i], prob));
		}
		// A brain larger than MAXNEURONSBRAIN gets five times the pruning chance.
		if (genome.neurons.Length > MAXNEURONSBRAIN) modprob = prob * 5;
		if (!(UnityEngine.Random.value >= modprob / 2)) removeUnconnectedNeurons(genome);
		if (!(UnityEngine.Random.value >= modprob / 2)) removeNeuronsWithoutOutput(genome);
		if (!(UnityEngine.Random.value >= prob * 3)) newNeuron(genome);
		if (!(UnityEngine.Random.value >= prob * 2)) {
			// The loop bound calls Random.Range again on each pass, so the loop stops at the first
			// draw that is not above i; a first draw of 0 stops it at once. Removal is skipped
			// while three or fewer neurons remain.
			for (i = 0; i < (int)(UnityEngine.Random.Range(0, 15)); i++) if (genome.neurons.Length > 3) removeNeuron(genome, UnityEngine.Random.Range(0, genome.neurons.Length - 1), limbs);
			for (i = 0; i < (int)(UnityEngine.Random.Range(0, 15)); i++) newNeuron(genome);
			// Every limb loses all its links, with their slots freed, and then receives two fresh
			// rounds of random links against the renumbered brain.
			foreach (GenomeLimb item in limbs) {
				limb = item;
				for (c = limb.links.Length - 1; c > -1; c--) {
					link = limb.links[(int)c];
					if (link.outputdomain == 0) genome.neurons[(int)link.outputn].inputsocc[(int)link.outputi] = 0; else limb.inputsocc[(int)link.outputi] = 0;
					limb.links = ((GenomeLink[])(RemoveArr(limb.links, c, typeof(GenomeLink))));
				}
				newRandomLinksLimb(genome, limb, 1);
				newRandomLinksLimb(genome, limb, 1);
			}
		}
		if (!(UnityEngine.Random.value >= prob)) removeNeuron(genome, UnityEngine.Random.Range(0, genome.neurons.Length - 1), limbs);
		// Runs from the end because deletion at the bottom of the loop shifts later links down.
		for (c = genome.links.Length - 1; c > -1; c--) {
			link = genome.links[(int)c];
			link.weight = (MutateFloatWithChance(link.weight, prob));
			if (!(UnityEngine.Random.value >= prob)) link.inputn = (UnityEngine.Random.Range(0, genome.neurons.Length));
			// Swapping target slots between two links leaves the set of occupied slots unchanged,
			// so inputsocc needs no update. The source swap below works the same way.
			if (!(UnityEngine.Random.value >= prob * 3)) {
				rlink = genome.links[(int)(UnityEngine.Random.Range(0, genome.links.Length - 1))];
				linkto = rlink.outputn;
				i = rlink.outputi;
				rlink.outputn = link.outputn;
				rlink.outputi = link.outputi;
				link.outputn = linkto;
				link.outputi = i;
			}
			if (!(UnityEngine.Random.value >= prob * 3)) {
				rlink = genome.links[(int)(UnityEngine.Random.Range(0, genome.links.Length - 1))];
				i_ony = rlink.inputn;
				i_onx = rlink.inputi;
				rlink.inputn = link.inputn;
				rlink.inputi = link.inputi;
				link.inputn = i_ony;
				link.inputi = i_onx;
			}
			// Moves the target to a freshly listed free slot: the old slot is released and the new
			// one claimed.
			if (!(UnityEngine.Random.value >= prob)) {
				nlinks = (GetFreeInputs(genome.neurons, null));
				if (nlinks.length > 0) {
					index = (UnityEngine.Random.Range(0, nlinks.length - 1));
					nnlinks = (object[])nlinks[index];
					freen = (RuntimeServices.UnboxInt32(nnlinks[1]));
					freei = (RuntimeServices.UnboxInt32(nnlinks[2]));
					if (genome.neurons[freen].inputsocc[freei] == 0) {
						genome.neurons[(int)link.outputn].inputsocc[(int)link.outputi] = 0;
						link.outputn = freen;
						link.outputi = freei;
						genome.neurons[freen].inputsocc[freei] = 1;
					} else UnityEngine.MonoBehaviour.print("wrong input passed");
				}
			}
			modprob = prob;
			// The deletion chance is divided by the link count. For example, prob 0.01 with 40
			// links gives 0.01/40; above 50 links it is five times that, and above 100 links it is
			// 150 times.
			if (genome.links.Length > MAXLINKSBRAIN) modprob = prob * 5;
			if (genome.links.Length > MAXLINKSBRAIN * 2) modprob = prob * 150;
			if (!(UnityEngine.Random.value >= modprob / genome.links.Length)) {
				genome.neurons[(int)link.outputn].inputsocc[(int)link.outputi] = 0;
				genome.links = ((GenomeLink[])(RemoveArr(genome.links, c, typeof(GenomeLink))));
			}
		}
		if (!(UnityEngine.Random.value >= (prob * 1.5f))) {
			nlinks = (GetFreeInputs(genome.neurons, null));
			NewRandomLinkBrain(genome, nlinks);
		}
		foreach (GenomeLimb item in limbs) {
			limb = item;
			for (i = 0; i < (int)limb.inputscount; i++) limb.inputs[(int)i] = (MutateFloatWithChance(limb.inputs[(int)i], prob));
			for (c = limb.links.Length - 1; c > -1; c--) {
				link = limb.links[(int)c];
				link.weight = (MutateFloatWithChance(link.weight, prob));
				// The limb's own free slots are already in GetFreeInputs(neurons, limb) once, and
				// five more copies are added, so each limb slot is six times as likely as a neuron
				// slot. For example, 10 free neuron slots and 2 limb slots give a list of 22
				// entries, 12 of them limb slots.
				if (!(UnityEngine.Random.value >= prob * 1.5f)) {
					new_q = GetFreeInputs(new GenomeNeuron[0], limb);
					new_crew = (GetFreeInputs(genome.neurons, limb).Concat(new_q).Concat(new_q).Concat(new_q).Concat(new_q).Concat(new_q));
					if (new_crew.length > 0) {
						new_inp = (object[])new_crew[UnityEngine.Random.Range(0, new_crew.length - 1)];
						i_mem = (int[])new_inp[3];
						if (i_mem[(int)RuntimeServices.UnboxInt32(new_inp[2])] == 0) {
							if (link.outputdomain == 0) genome.neurons[link.outputn].inputsocc[link.outputi] = 0; else limb.inputsocc[link.outputi] = 0;
							link.outputdomain = (int)RuntimeServices.UnboxInt32(new_inp[0]);
							link.outputn = (int)RuntimeServices.UnboxInt32(new_inp[1]);
							link.outputi = (int)RuntimeServices.UnboxInt32(new_inp[2]);
							i_mem[(int)RuntimeServices.UnboxInt32(new_inp[2])] = 1;
						}
					}
				}
				// Source changes weight limb outputs six times as well. There is no occupancy to
				// update because outputs can be shared.
				if (!(UnityEngine.Random.value >= prob * 1.5f)) {
					new_q = GetOutputs(new GenomeNeuron[0], limb);
					new_crew = (GetOutputs(genome.neurons, limb).Concat(new_q).Concat(new_q).Concat(new_q).Concat(new_q).Concat(new_q));
					if (new_crew.length > 0) {
						nnlinks = (object[])new_crew[UnityEngine.Random.Range(0, new_crew.length - 1)];
						link.inputdomain = (int)RuntimeServices.UnboxInt32(nnlinks[0]);
						link.inputn = (int)RuntimeServices.UnboxInt32(nnlinks[1]);
						link.inputi = (int)RuntimeServices.UnboxInt32(nnlinks[2]);
					}
				}
				if (!(UnityEngine.Random.value >= prob * 3)) {
					rlink = limb.links[(int)(UnityEngine.Random.Range(0, limb.links.Length - 1))];
					i_offy = rlink.outputdomain;
					i_ony = rlink.outputn;
					i_onx = rlink.outputi;
					rlink.outputdomain = link.outputdomain;
					rlink.outputn = link.outputn;
					rlink.outputi = link.outputi;
					link.outputdomain = i_offy;
					link.outputn = i_ony;
					link.outputi = i_onx;
				}
				if (!(UnityEngine.Random.value >= prob * 3)) {
					rlink = limb.links[(int)(UnityEngine.Random.Range(0, limb.links.Length - 1))];
					i_offx = rlink.inputdomain;
					i_ony = rlink.inputn;
					i_onx = rlink.inputi;
					rlink.inputdomain = link.inputdomain;
					rlink.inputn = link.inputn;
					rlink.inputi = link.inputi;
					link.inputdomain = i_offx;
					link.inputn = i_ony;
					link.inputi = i_onx;
				}
				// A link with both ends in the brain is moved to the end of this limb's array
				// rather than deleted. Since c counts down, it isn't visited again in this pass.
				// Any other link may be deleted with a chance divided by the link count.
				if (link.inputdomain == 0 && link.outputdomain == 0) {
					limb.links = ((GenomeLink[])(RemoveArr(limb.links, c, typeof(GenomeLink))));
					limb.links = ((GenomeLink[])(AddArr(limb.links, link, typeof(GenomeLink))));
				} else if (!(UnityEngine.Random.value >= prob / limb.links.Length)) {
					if (link.outputdomain == 0) genome.neurons[(int)link.outputn].inputsocc[(int)link.outputi] = 0; else limb.inputsocc[(int)link.outputi] = 0;
					limb.links = ((GenomeLink[])(RemoveArr(limb.links, c, typeof(GenomeLink))));
				}
			}
			if (!(UnityEngine.Random.value >= prob * 3) && limb.limbtype != 0) {
				// Range(1, length - 1) skips index 0, the root in getLimbsAll order.
				morph = limbs[(int)(UnityEngine.Random.Range(1, limbs.Length - 1))];
				links = ((UnityScript.Lang.Array)limb.links);
				limb.links = morph.links;
				morph.links = ((GenomeLink[])(links.ToBuiltin(typeof(GenomeLink))));
			}
			if (!(UnityEngine.Random.value >= prob * 1.5f)) newRandomLinksLimb(genome, limb, 1);
			// Replaces this limb's links with copies of the other limb's links that target a limb
			// slot (outputdomain 1). The old claims are released first, and then the copied slot
			// numbers are claimed on this limb.
			if (!(UnityEngine.Random.value >= prob * 2.5f) && limb.limbtype != 0) {
				morph = limbs[(int)(UnityEngine.Random.Range(1, limbs.Length - 1))];
				if (!RuntimeServices.EqualityOperator(morph, limb) && morph.links.Length > 0) {
					foreach (GenomeLink old in limb.links) if (old.outputdomain == 0) genome.neurons[old.outputn].inputsocc[old.outputi] = 0; else limb.inputsocc[old.outputi] = 0;
					limb.links = (new GenomeLink[0]);
					i = 0;
					for (; i < morph.links.Length; i++) if (morph.links[(int)i].outputdomain == 1) limb.links = ((GenomeLink[])(AddArr(limb.links, morph.links[(int)i].Copy(), typeof(GenomeLink))));
					foreach (GenomeLink copied in limb.links) limb.inputsocc[copied.outputi] = 1;
				}
			}
			if (!(UnityEngine.Random.value >= prob)) limb.fromsym = !limb.fromsym;
		}
	}
	/// <summary>
	/// Grafts a non-root limb subtree of genome2 (index ≥ 1) under a random limb of genome1, which
	/// may be the root. Half the time, dad's descendants are removed first, deepest breadth-first
	/// entries first. genome2 is changed in place, so newOffsprings passes it a copy.
	/// </summary>
	public static void limbCrossover(Genome genome1, Genome genome2) {
		GenomeLink l;
		l = null;
		UnityScript.Lang.Array orglimbs1;
		orglimbs1 = ((UnityScript.Lang.Array)getLimbsAll(genome1));
		UnityScript.Lang.Array orglimbs2;
		orglimbs2 = ((UnityScript.Lang.Array)getLimbsAll(genome2));
		float mex;
		mex = UnityEngine.Mathf.Round(UnityEngine.Random.Range(0, orglimbs1.length));
		float mex2;
		mex2 = UnityEngine.Mathf.Round(UnityEngine.Random.Range(1, orglimbs2.length));
		GenomeLimb dad_limb = (GenomeLimb)orglimbs1[(int)mex];
		GenomeLimb mom_limb = (GenomeLimb)orglimbs2[(int)mex2];
		UnityScript.Lang.Array lis;
		int j;
		if (UnityEngine.Random.value < 0.5f) {
			lis = ((UnityScript.Lang.Array)getLimbsAllLimb(dad_limb));
			for (j = lis.length - 1; j > -1; j--) {
				removeLimb(genome1, (GenomeLimb)lis[j]);
			}
		}
		mom_limb.parentpos = (RandomizeParentPos(dad_limb.limbtype == 0));
		int sumNeur;
		sumNeur = genome1.neurons.Length;
		// genome2's neurons are appended after genome1's, so every domain-0 index in genome2's
		// links is shifted by sumNeur. For example, with 12 neurons in genome1, genome2's neuron 3
		// becomes 15.
		genome1.neurons = ((GenomeNeuron[])(ConcatArr(genome1.neurons, genome2.neurons, typeof(GenomeNeuron))));
		GenomeLink[] links2;
		links2 = getLinksAll(genome2);
		foreach (GenomeLink item in links2) {
			l = item;
			if (l.inputdomain == 0) l.inputn = l.inputn + sumNeur;
			if (l.outputdomain == 0) l.outputn = l.outputn + sumNeur;
		}
		// Only genome2's brain links are merged here. Limb links travel with mom_limb's subtree,
		// which is attached next.
		genome1.links = ((GenomeLink[])(ConcatArr(genome1.links, genome2.links, typeof(GenomeLink))));
		dad_limb.limbs = ((GenomeLimb[])(AddArr(dad_limb.limbs, mom_limb, typeof(GenomeLimb))));
		mom_limb.Parent = dad_limb;
		if (!(UnityEngine.Random.value >= 0.3f)) removeUnconnectedNeurons(genome1);
		if (!(UnityEngine.Random.value >= 0.15f)) removeNeuronsWithoutOutput(genome1);
	}
	/// <summary>
	/// First evens out the limb counts by deleting random non-root limbs from the larger tree; for
	/// example, 5 against 3 removes limbs at i = 4 and 3. It then swaps link arrays between limbs
	/// at the same breadth-first index and finally exchanges the whole brains, so both genomes
	/// change.
	/// </summary>
	public static void neuralCrossover(Genome genome1, Genome genome2) {
		int i;
		i = 0;
		GenomeLimb[] morphs1;
		morphs1 = getLimbsAll(genome1);
		GenomeLimb[] morphs2;
		morphs2 = getLimbsAll(genome2);
		UnityScript.Lang.Array links;
		int mex2;
		if (morphs2.Length > morphs1.Length) {
			i = morphs2.Length - 1;
			for (; i > morphs1.Length - 1; i--) {
				mex2 = UnityEngine.Random.Range(1, morphs2.Length - 1);
				removeLimb(genome2, morphs2[(int)mex2]);
				morphs2 = ((GenomeLimb[])(RemoveArr(morphs2, mex2, typeof(GenomeLimb))));
			}
		} else if (morphs1.Length > morphs2.Length) {
			i = morphs1.Length - 1;
			for (; i > morphs2.Length - 1; i--) {
				mex2 = UnityEngine.Random.Range(1, morphs1.Length - 1);
				removeLimb(genome1, morphs1[(int)mex2]);
				morphs1 = ((GenomeLimb[])(RemoveArr(morphs1, mex2, typeof(GenomeLimb))));
			}
		}
		i = morphs2.Length - 1;
		for (; i > -1; i--) {
			links = (new UnityScript.Lang.Array(morphs1[(int)i].links));
			morphs1[(int)i].links = morphs2[(int)i].links;
			morphs2[(int)i].links = ((GenomeLink[])(links.ToBuiltin(typeof(GenomeLink))));
		}
		GenomeNeuron[] temp1;
		temp1 = genome1.neurons;
		links = (new UnityScript.Lang.Array(genome1.links));
		genome1.neurons = (genome2.neurons);
		genome1.links = (genome2.links);
		genome2.neurons = temp1;
		genome2.links = ((GenomeLink[])(links.ToBuiltin(typeof(GenomeLink))));
	}
	/// <summary>
	/// genome1's fitness and tests are reset so that it is evaluated afresh, while genome2 only has
	/// its crossover count raised. With topology enabled, limb crossover runs half the time and
	/// yields genome1 alone; neural crossover yields both genomes.
	/// </summary>
	public static UnityScript.Lang.Array crossover(Genome genome1, Genome genome2, bool topoenabled) {
		genome1.fitness = 0;
		genome1.tests = 0;
		genome1.crossovers = genome1.crossovers + 1;
		genome2.crossovers = genome2.crossovers + 1;
		genome1.generations = genome1.generations + 1;
		float ptel;
		ptel = 0.5f;
		if (!topoenabled) ptel = 0;
		UnityScript.Lang.Array obs;
		if (!(UnityEngine.Random.value >= ptel)) {
			limbCrossover(genome1, genome2);
			obs = (new UnityScript.Lang.Array(new Genome[] {genome1}));
		} else {
			neuralCrossover(genome1, genome2);
			obs = (new UnityScript.Lang.Array(new Genome[] {genome1, genome2}));
		}
		return obs;
	}
	public static Genome[] mutate(Genome genome, bool topoenabled) {
		genome.fitness = 0;
		genome.tests = 0;
		genome.generations = genome.generations + 1;
		genome.mutations = genome.mutations + 1;
		float prob;
		// The per-site rate shrinks with genome size. For example, a draw of 0.5 with MPROB 1 and
		// countGenome 150 gives 1/150 ≈ 0.0067, and the neural pass gets twice that.
		prob = ((UnityEngine.Random.value * 2 * MPROB * 1) / countGenome(genome));
		neuralMutate(genome, prob * 2);
		morphologicalMutate(genome, prob);
		if (topoenabled) topologicalMutate(genome, prob);
		return new Genome[] {genome};
	}
	/// <summary>
	/// A Unity coroutine: each yield return null pauses until the next frame, which spreads one
	/// offspring's work over many frames. It returns immediately on an empty source pool.
	/// </summary>
	public static System.Collections.IEnumerator newOffsprings(UnityScript.Lang.Array sourcepool, UnityScript.Lang.Array targetpool, float minfitness, object TOPOENABLED) {
		yield return null;
		Genome parentA;
		parentA = null;
		Genome parentB;
		parentB = null;
		Genome candidate;
		int foundA;
		foundA = 0;
		int foundB;
		foundB = 0;
		int index;
		UnityScript.Lang.Array offspring;
		if (sourcepool.length <= 0) yield break;
		// A candidate is accepted when fitness × random > minfitness / 1.5; with minfitness 3, a
		// genome of fitness 4 passes when the draw exceeds 0.5. Both slots are redrawn every round
		// and a later success replaces an earlier one. The loop ends only if some genome's fitness
		// exceeds that threshold.
		while (foundA == 0 || foundB == 0) {
			index = UnityEngine.Random.Range(0, sourcepool.length);
			candidate = (Genome)sourcepool[index];
			if (!(candidate.fitness * UnityEngine.Random.value <= minfitness / 1.5f)) {
				parentA = candidate;
				foundA = 1;
			}
			index = UnityEngine.Random.Range(0, sourcepool.length);
			candidate = (Genome)sourcepool[index];
			if (!(candidate.fitness * UnityEngine.Random.value <= minfitness / 1.5f)) {
				parentB = (Genome)sourcepool[index];
				foundB = 1;
			}
		}
		float mutationChance;
		mutationChance = 0.75f;
		yield return null;
		// Work is done on the copy returned by Copy rather than on the pool entry. parentB is
		// copied only on the crossover path.
		parentA = parentA.Copy();
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		if (UnityEngine.Random.value < mutationChance) {
			yield return null;
			yield return null;
			offspring = ((UnityScript.Lang.Array)mutate(parentA, RuntimeServices.UnboxBoolean(TOPOENABLED)));
			yield return null;
			yield return null;
		} else {
			yield return null;
			parentB = parentB.Copy();
			yield return null;
			yield return null;
			yield return null;
			yield return null;
			yield return null;
			yield return null;
			offspring = crossover(parentA, parentB, RuntimeServices.UnboxBoolean(TOPOENABLED));
			yield return null;
		}
		for (index = 0; index < offspring.length; index++) {
			Genome child = (Genome)offspring[index];
			// A child is kept only if its root has at least one child limb and its whole tree has
			// at most MAXLIMBS limbs.
			if (child.limbs[0].limbs.Length > 0 && getLimbsAll(child).Length <= MAXLIMBS) targetpool.Add(offspring[(int)index]);
		}
	}
	public static UnityEngine.Vector3 randV() => new UnityEngine.Vector3(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value);
	/// <summary>
	/// Attachment points are scaled by each parent's size, and mzz is half the largest sum of the
	/// two limbs' horizontal sides. Limbs farther apart than that pass. Otherwise both are narrowed
	/// to mzz / 1.8, or the call returns true (too small to narrow) when that is under 0.15. For
	/// example, sides 0.6/0.4 and 0.5/0.5 give mzz 0.55, so closer attachments narrow both limbs to
	/// about 0.306.
	/// </summary>
	public static bool checkLimbsDistance(GenomeLimb limb1, GenomeLimb limb2) {
		float mxx;
		float mzz;
		UnityEngine.Vector3 dist1;
		dist1 = limb1.parentpos;
		dist1.x = dist1.x * limb1.Parent.scale.x;
		dist1.y = dist1.y * limb1.Parent.scale.y;
		dist1.z = dist1.z * limb1.Parent.scale.z;
		UnityEngine.Vector3 dist2;
		dist2 = limb2.parentpos;
		dist2.x = dist2.x * limb2.Parent.scale.x;
		dist2.y = dist2.y * limb2.Parent.scale.y;
		dist2.z = dist2.z * limb2.Parent.scale.z;
		mzz = UnityEngine.Mathf.Max(limb1.scale.x + limb2.scale.x, limb1.scale.x + limb2.scale.z, limb1.scale.z + limb2.scale.x, limb1.scale.z + limb2.scale.z) / 2;
		if ((dist2 - dist1).magnitude >= mzz) return false; else {
			mxx = (mzz / 1.8f);
			if (mxx < 0.15f) return true;
			limb1.scale.x = UnityEngine.Mathf.Clamp(limb1.scale.x, 0, mxx);
			limb1.scale.z = UnityEngine.Mathf.Clamp(limb1.scale.z, 0, mxx);
			limb2.scale.x = UnityEngine.Mathf.Clamp(limb2.scale.x, 0, mxx);
			limb2.scale.z = UnityEngine.Mathf.Clamp(limb2.scale.z, 0, mxx);
		}
		return false;
	}
	/// <summary>
	/// Compares each pair of siblings under every limb and removes l2 when checkLimbsDistance
	/// reports an overlap it can't fix by narrowing. The negated-x position is also tested for
	/// whichever limb has symm set, and each flip is undone right after. limbs[i].limbs is re-read
	/// on each step, so removals shorten the scan. The return value is always false.
	/// </summary>
	public static bool checkLimbsSiblings(Genome genome) {
		GenomeLimb[] limbs;
		limbs = getLimbsAll(genome);
		GenomeLimb l1;
		l1 = null;
		GenomeLimb l2;
		l2 = null;
		int i;
		i = 0;
		int j;
		j = 0;
		int k;
		bool remove;
		i = limbs.Length - 1;
		for (; i > -1; i--) if (limbs[(int)i].limbs.Length > 1) for (j = limbs[(int)i].limbs.Length - 1; j > 0; j--) {
			l1 = limbs[(int)i].limbs[(int)j];
			for (k = limbs[(int)i].limbs.Length - 2; k > -1; k--) {
				l2 = limbs[(int)i].limbs[(int)k];
				remove = false;
				if (!RuntimeServices.EqualityOperator(l1, l2)) {
					if (checkLimbsDistance(l1, l2)) remove = true;
					if (l1.symm && !l2.symm) {
						l1.parentpos.x = -l1.parentpos.x;
						if (checkLimbsDistance(l1, l2)) remove = true;
						l1.parentpos.x = -l1.parentpos.x;
					}
					if (l2.symm && !l1.symm) {
						l2.parentpos.x = -l2.parentpos.x;
						if (checkLimbsDistance(l1, l2)) remove = true;
						l2.parentpos.x = -l2.parentpos.x;
					}
					if (l2.symm && l1.symm) {
						l2.parentpos.x = -l2.parentpos.x;
						l1.parentpos.x = -l1.parentpos.x;
						if (checkLimbsDistance(l1, l2)) remove = true;
						l2.parentpos.x = -l2.parentpos.x;
						l1.parentpos.x = -l1.parentpos.x;
					}
					if (remove) {
						removeLimb(genome, l2);
						if (k < j) j--;
						remove = false;
					}
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Skips index 0, the root. For a symm limb attached inside the parent (|x| &lt; 0.5) whose
	/// half-width reaches past the parent's x = 0 plane, the width becomes twice that distance. For
	/// example, parentpos.x 0.2 with a parent width of 1 turns a side of 0.6 into 0.4. If that
	/// width would be 0.1 or less, symm is cleared instead.
	/// </summary>
	public static void checkLimbsScale(Genome genome) {
		UnityScript.Lang.Array limbs;
		limbs = ((UnityScript.Lang.Array)getLimbsAll(genome));
		GenomeLimb l;
		l = null;
		int i;
		i = 1;
		for (; i < limbs.length; i++) {
			l = (GenomeLimb)limbs[i];
			if (l.symm) {
				if (!(UnityEngine.Mathf.Abs(l.parentpos.x * l.Parent.scale.x) >= l.scale.x / 2) && !(UnityEngine.Mathf.Abs(l.parentpos.x) >= 0.5f)) if (!(UnityEngine.Mathf.Abs(l.parentpos.x * l.Parent.scale.x * 2) <= 0.1f)) l.scale.x = (UnityEngine.Mathf.Abs(l.parentpos.x * l.Parent.scale.x * 2)); else l.symm = false;
				if (!(UnityEngine.Mathf.Abs(l.parentpos.x * l.Parent.scale.x) >= l.scale.z / 2) && !(UnityEngine.Mathf.Abs(l.parentpos.x) >= 0.5f)) if (!(UnityEngine.Mathf.Abs(l.parentpos.x * l.Parent.scale.x * 2) <= 0.1f)) l.scale.z = (UnityEngine.Mathf.Abs(l.parentpos.x * l.Parent.scale.x * 2)); else l.symm = false;
			}
		}
	}
	public static Genome generateGenome(int limbs_count, int limb_parts, int environment) {
		// value is in [0, 1], so the default is 1 or 2 branches, and 3 only when the draw is
		// exactly 1.
		if (limbs_count == 0) limbs_count = (int)(UnityEngine.Random.value * 2 + 1);
		// MAXLIMBS is static and only grows here, so a large request raises the limit for every
		// later genome and offspring check. For example, 2 branches of 3 parts make it at least 8.
		MAXLIMBS = ((int)UnityEngine.Mathf.Max(MAXLIMBS, limbs_count * limb_parts + 2));
		GenomeLimb limb;
		limb = null;
		GenomeLimb newlimb;
		newlimb = null;
		GenomeLimb limb0;
		limb0 = null;
		int limbrecu;
		UnityEngine.Vector3 curpos;
		Genome genome;
		genome = null;
		int i;
		int j;
		int roll;
		float seed;
		limb = new GenomeLimb();
		genome = new Genome();
		genome.environment = environment;
		GetRandomBrain(genome);
		limb0 = RandomLimb(genome, 0, 0);
		genome.limbs = ((GenomeLimb[])(PushArr(genome.limbs, limb0, typeof(GenomeLimb))));
		// Rolls of 6 to 9 (40%) may insert a spine of 0 or 1 extra limbs. limb0 then moves to the
		// end of the spine so that branches attach there.
		roll = UnityEngine.Random.Range(0, 10);
		if (roll > 5) {
			i = UnityEngine.Random.Range(0, 2);
			seed = UnityEngine.Random.value;
			j = 0;
			for (; j < i; j++) {
				limb = RandomLimb(genome, limb0, 1);
				if (!(seed <= 0.6f)) limb.parentpos = (RandomizeParentPos(true));
				limb0.limbs = ((GenomeLimb[])(PushArr(limb0.limbs, limb, typeof(GenomeLimb))));
				limb0 = limb;
			}
		}
		limb0.scale = limb0.scale * 1.15f;
		j = 0;
		for (; j < limbs_count; j++) {
			limb = RandomLimb(genome, limb0, 1);
			limb.parentpos = (RandomizeParentPos(limb0.limbtype == 0));
			// Range(0, 1) always returns 0, so with limb_parts 0 each branch is a single limb;
			// otherwise each branch is a chain of limb_parts limbs.
			if (limb_parts == 0) limbrecu = (UnityEngine.Random.Range(0, 1)); else limbrecu = limb_parts - 1;
			limb0.limbs = ((GenomeLimb[])(PushArr(limb0.limbs, limb, typeof(GenomeLimb))));
			i = 0;
			for (; i < limbrecu; i++) {
				newlimb = RandomLimb(genome, limb, 1);
				// && binds tighter than ||, so a part is repositioned (without upward offsets)
				// when its parent recurses and it isn't terminal, or whenever it is symm.
				if (limb.recursion > 0 && !newlimb.terminal || newlimb.symm) newlimb.parentpos = (RandomizeParentPos(false));
				limb.limbs = ((GenomeLimb[])(PushArr(limb.limbs, newlimb, typeof(GenomeLimb))));
				limb = newlimb;
			}
			curpos = (randV());
		}
		checkLimbsScale(genome);
		checkLimbsSiblings(genome);
		return genome;
	}
	/// <summary>
	/// True only when b lies strictly between 0.8a and 1.2a; for a = 10 that is (8, 12). For zero
	/// or negative a the interval is empty, so the result is false.
	/// </summary>
	public static bool similar(float a, float b) => !(a * 1.2f <= b) && !(b <= a * 0.8f);
	/// <summary>
	/// Scores every pool genome, the prototype included, as matches over possible matches. There
	/// are three whole-genome checks plus eleven per limb pair by breadth-first index, and each
	/// unmatched limb adds 2 to the denominator. A different environment subtracts 20, which pushes
	/// the ratio below zero. Genomes whose ratio exceeds simlimit form the strain.
	/// </summary>
	public static UnityScript.Lang.Array findStrain(UnityScript.Lang.Array pool, int protoindex, float simlimit) {
		Genome genome2;
		genome2 = null;
		Genome genome1 = (Genome)pool[protoindex];
		GenomeLimb[] limbs1;
		limbs1 = getLimbsAll(genome1);
		GenomeLimb[] limbs2;
		limbs2 = null;
		int j;
		j = 0;
		int h;
		h = 0;
		GenomeLimb limb1;
		limb1 = null;
		GenomeLimb limb2;
		limb2 = null;
		UnityScript.Lang.Array strain;
		strain = new UnityScript.Lang.Array();
		float vsc;
		vsc = 0;
		float max;
		max = 0;
		h = 0;
		for (; h < pool.length; h++) {
			genome2 = (Genome)pool[h];
			limbs2 = getLimbsAll(genome2);
			vsc = 0;
			max = 0;
			if (genome1.environment != genome2.environment) vsc -= 20;
			if (limbs2.Length == limbs1.Length) vsc += 1;
			max += 1;
			if ((similar(genome1.neurons.Length, genome2.neurons.Length))) vsc += 1;
			max += 1;
			if ((similar(genome1.links.Length, genome2.links.Length))) vsc += 1;
			max += 1;
			for (j = 0; j < (int)(UnityEngine.Mathf.Min(limbs2.Length, limbs1.Length)); j++) {
				limb1 = limbs1[(int)j];
				limb2 = limbs2[(int)j];
				if (limb1.limbs.Length == limb2.limbs.Length) vsc += 1;
				max += 1;
				if ((similar(limb1.scale.x, limb2.scale.x))) vsc += 1;
				max += 1;
				if ((similar(limb1.scale.y, limb2.scale.y))) vsc += 1;
				max += 1;
				if ((similar(limb1.scale.z, limb2.scale.z))) vsc += 1;
				max += 1;
				if (limb1.symm == limb2.symm) vsc += 1;
				max += 1;
				if (limb1.recursion == limb2.recursion) vsc += 1;
				max += 1;
				if (limb1.terminal == limb2.terminal) vsc += 1;
				max += 1;
				if ((similar(limb1.parentpos.x, limb2.parentpos.x))) vsc += 1;
				max += 1;
				if ((similar(limb1.parentpos.y, limb2.parentpos.y))) vsc += 1;
				max += 1;
				if ((similar(limb1.parentpos.z, limb2.parentpos.z))) vsc += 1;
				max += 1;
				if ((similar(limb1.rot, limb2.rot))) vsc += 1;
				max += 1;
			}
			max += 2 * UnityEngine.Mathf.Abs(limbs2.Length - limbs1.Length);
			if (!(vsc / max <= simlimit)) strain.Add(genome2);
		}
		return strain;
	}
	public static void sortByFitness(UnityScript.Lang.Array pool) {
		int i;
		i = 0;
		Genome g1;
		g1 = null;
		Genome g2;
		int t;
		// Bubble-sort passes put the highest fitness × min(5, tests) first. For example, fitness
		// 10 with 2 tests (20) ranks below fitness 6 with 8 tests (30). Running 5 × length passes
		// is more than a full sort needs.
		for (i = 0; i < (int)pool.length * 5; i++) {
			for (t = 0; t < (int)pool.length - 1; t++) {
				g1 = (Genome)pool[t];
				g2 = (Genome)pool[t + 1];
				if (!(g1.fitness * UnityEngine.Mathf.Min(5, g1.tests) >= g2.fitness * UnityEngine.Mathf.Min(5, g2.tests))) {
					pool[(int)t] = pool[(int)(t + 1)];
					pool[(int)(t + 1)] = g1;
				}
			}
		}
	}
	public static void removeFromPool(Genome g, UnityScript.Lang.Array pool) {
		int i;
		i = 0;
		Genome gg;
		for (i = 0; i < (int)pool.length; i++) {
			gg = (Genome)pool[i];
			// Entries are matched with RuntimeServices equality, and every match found during the
			// scan is removed.
			if (RuntimeServices.EqualityOperator(g, gg)) ((System.Collections.CollectionBase)pool).RemoveAt(i);
		}
	}
	public static int getPoolPosition(Genome g, UnityScript.Lang.Array pool) {
		int i;
		i = 0;
		Genome gg;
		gg = null;
		for (i = 0; i < (int)pool.length; i++) {
			gg = (Genome)pool[i];
			if (RuntimeServices.EqualityOperator(g, gg)) return i;
		}
		// A genome that isn't found also gets 0, the same as one found at the front.
		return 0;
	}
	/// <summary>
	/// Regroups the pool so that each strain sits together, taking pool[0] as the next prototype
	/// each round. The pool shrinks only when the strain includes pool[0] itself, which needs its
	/// self-score to exceed simprobability. The grouped order is then appended back into the
	/// emptied pool.
	/// </summary>
	public static void sortByStrains(UnityScript.Lang.Array pool, object simprobability) {
		int j;
		j = 0;
		int i;
		i = 0;
		UnityScript.Lang.Array newpool;
		newpool = new UnityScript.Lang.Array();
		Genome g;
		g = null;
		UnityScript.Lang.Array strained;
		while (pool.length > 0) {
			strained = findStrain(pool, 0, (RuntimeServices.UnboxSingle(simprobability)));
			for (i = 0; i < (int)strained.length; i++) {
				g = (Genome)strained[i];
				removeFromPool(g, pool);
				newpool.Add(g);
			}
		}
		for (j = 0; j < (int)newpool.length; j++) pool.Add(newpool[(int)j]);
	}
	public static void cleanLibrary(UnityScript.Lang.Array pool, float simprobability) {
		int j;
		j = 0;
		int i;
		i = 0;
		UnityEngine.Debug.Log(pool.length);
		Genome g;
		g = null;
		UnityScript.Lang.Array newpool;
		// After sorting, findStrain lists members in fitness order, so keeping strain entry 0 and
		// removing the rest keeps the best-ranked genome of each strain. pool.length is re-read on
		// each pass as the pool shrinks.
		sortByFitness(pool);
		sortByFitness(pool);
		j = 0;
		for (; j < (int)pool.length; j++) {
			newpool = findStrain(pool, UnityEngine.Random.Range(0, pool.length), simprobability);
			if (newpool.length > 1) {
				i = 1;
				for (; i < (int)newpool.length; i++) {
					g = (Genome)newpool[i];
					removeFromPool(g, pool);
				}
			}
		}
		UnityEngine.Debug.Log(pool.length);
	}
}

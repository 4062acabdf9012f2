/*
 * Drives an evolutionary creature simulation. Awake copies settings from main_menu's statics,
 * builds a grid of spawn slots and schedules repeating callbacks. Genomes queued in fresh are
 * spawned one at a time by keepPopulation and addPool through creaturecare. caregenerations runs
 * batch generations and carecontinuous a steady-state loop, and both refill fresh from random
 * genomes or GenomeEvolver offspring. They also track the genopool fitness range and trim pools
 * with cleanGenes. presentChampion spawns the best pooled genome, and spectActive points the
 * camera, spotlight and info text at one creature.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class rootscript : MonoBehaviour {
	/// <summary>
	/// Spawn slots form a tx by ty grid spaced tsize apart, so 14×14 gives 196 slots.
	/// </summary>
	private int tx = 14;
	private int ty = 14;
	private int tsize = 28;
	public float maxpopulation = 60.0f;
	public int maxpopulationtotal = 60;
	private int genopoolsize = 150;
	private int generationsize = 150;
	private int championpoolsize = 10;
	/// <summary>
	/// These statics are overwritten from main_menu in Awake.
	/// </summary>
	[NonSerialized]
	public static bool genapproach = (true );
	[NonSerialized]
	public static int evaltime = (60 );
	public bool TOPOENABLED = (false);
	public int STARTLIMBS = (2);
	public int STARTLIMBPARTS = (2);
	public int generationpause = (0);
	/// <summary>
	/// Holds the current pool's minimum fitness and sets the breeding threshold; it is reset to 0
	/// at each new generation.
	/// </summary>
	public float minfitness = (-1.0001f);
	public float maxfitness = (1.0f);
	public int generations = (0);
	public Transform invtargetobject;
	public int fitnesstype = (0);
	public int environment = (0);
	public bool cont = (false);
	public Quaternion initrot = (Quaternion.identity);
	public Array fresh = (new Array());
	public Array genopool = (new Array());
	public Array championpool = (new Array());
	public Array trainingslots = (new Array());
	/// <summary>
	/// Index of the next training slot; it wraps to 0 after the last one.
	/// </summary>
	public int tslot = (0);
	public CreatureGui infoGui;
	private camerafollow cf;
	public FrameRateMonitor fpsCounter;
	public creaturecare creatureCare;
	private GameObject mycam;
	public main_menu sett;
	public lightfollow spotLight;
	public Creature champion;
	public bool spectChampion = (false);
	/// <summary>
	/// Genomes loaded from PlayerPrefs when continuing a previous run.
	/// </summary>
	private Array ng;
	/// <summary>
	/// Set while a cleanGenes coroutine is pruning, so carecontinuous does not start another.
	/// </summary>
	private bool cleaning = (false);

	public virtual void Awake() {
		GameObject cspot = default(GameObject) ;
		int x = default(int) ;
		int y = default(int) ;
		Time.maximumDeltaTime = (0.66f);
		cspot = GameObject.Find((@"cspot"));
		spotLight = ((lightfollow )(cspot.GetComponent((@"lightfollow"))));
		GameObject settings = GameObject.Find((@"settings"));
		sett = ((main_menu )(settings.GetComponent((@"main_menu"))));
		mycam = GameObject.Find((@"aMain Camera"));
		cf = ((camerafollow )(mycam.GetComponent(typeof(camerafollow))));
		infoGui = ((CreatureGui )(transform.GetComponent(typeof(CreatureGui))));
		fpsCounter = ((FrameRateMonitor )(transform.GetComponent(typeof(FrameRateMonitor))));
		creatureCare = ((creaturecare )(transform.GetComponent(typeof(creaturecare))));
		genapproach = (main_menu.enableGenerations == (1 ));
		genopoolsize = (main_menu.genopoolsize );
		generationsize = (main_menu.genopoolsize );
		evaltime = (main_menu.evaltime );
		maxpopulationtotal = (main_menu.maxpopulationtotal );
		maxpopulation = (main_menu.maxpopulationtotal );
		if (main_menu.defineLegs) {
			STARTLIMBS = (main_menu.legs );
			STARTLIMBPARTS = (main_menu.legParts );
		}
		TOPOENABLED = (main_menu.enableTopo );
		fitnesstype = (main_menu.fitnessType );
		environment = (main_menu.environment );
		// In environment 1, fitness type 1 is remapped to type 4, which also skips the target
		// assignment below because only types under 4 get one.
		if ((environment == (1 )) && (fitnesstype == (1 ))) {
			fitnesstype = (4 );
		}
		if (environment == (1 )) {
			RenderSettings.fog = (true );
		} else {
			RenderSettings.fog = (false );
		}
		cont = (main_menu.cont );
		if (cont) {
			ng = GenomeStore.loadGenome();
		}
		creatureCare.activeSkin = (main_menu.activeSkin );
		if (fitnesstype < (4 )) {
			creatureCare.targetobject = (invtargetobject);
		}
		// All simulation work runs through these timers rather than Update.
		InvokeRepeating((@"spectActive"), ((float )(3 )), (0.4f));
		InvokeRepeating((@"keepPopulation"), ((float )(2 )), (0.25f));
		// The repeat interval follows evaltime, e.g. 60 gives a champion every 65.5 seconds after
		// a 15 second delay.
		InvokeRepeating((@"presentChampion"), ((float )(15 )), (evaltime + 5.5f));
		// Exactly one of the two care loops runs, chosen from the menu's generations setting.
		if (genapproach) {
			InvokeRepeating((@"caregenerations"), (0.125f), (0.25f));
		} else {
			InvokeRepeating((@"carecontinuous"), (0.125f), (0.25f));
		}
		x = (0 );
		while (x < tx) {
			y = (0 );
			while (y < ty) {
				// Slots are centred on the origin at height 20: with 14 and 28, x and z run from
				// (0−7)·28 = −196 to (13−7)·28 = 168.
				Vector3 pos = (new Vector3(((float )((x - (tx / 2 )) * tsize)), ((float )(20 )), ((float )((y - (ty / 2 )) * tsize))));
				trainingslots.Add((pos));
				++(y);
			}
			++(x);
		}
	}
	/// <summary>
	/// Spawns at most one queued genome per call, after waiting one frame.
	/// </summary>
	public virtual IEnumerator addPool() {
		Array creaturesZygote = default(Array) ;
		Genome gnm = default(Genome) ;
		Vector3 slt = default(Vector3) ;
		Creature crt = default(Creature) ;
		yield return null;
		creaturesZygote = (new Array());
		gnm = null;
		slt = default(Vector3) ;
		crt = null;
		if (fresh.length > (0 )) {
			gnm = ((Genome )(fresh.Shift()));
			slt = ((Vector3 )(trainingslots[tslot]));
			// Jitter of up to ±10 units on x and z keeps creatures from stacking exactly on the
			// slot centre.
			slt.x += (UnityEngine.Random.value - 0.5f) * 20;
			slt.z += (UnityEngine.Random.value - 0.5f) * 20;
			++(tslot);
			crt = creatureCare.addCreature((slt), (initrot), (gnm), ((object )(evaltime )));
			// A creature built with no limbs gives its slot back and is not tracked as living.
			if (crt.limbs.Length == (0 )) {
				--(tslot);
			} else {
				creatureCare.livingAr.Add((crt));
				creaturesZygote.Add((crt));
			}
			// Wraps after slot tx·ty−1, i.e. 195.
			if (tslot > ((tx * ty) - 1)) {
				tslot = (0 );
			}
		}
		foreach ( Creature second in creaturesZygote ) {
			second.starttime = (Time.time);
		}
		yield return null;
		yield break;
	}

	/// <summary>
	/// Queues one random genome built with the starting limb counts, one frame later.
	/// </summary>
	public virtual IEnumerator newGenes() {
		yield return null;
		fresh.Add((GenomeEvolver.generateGenome(STARTLIMBS, STARTLIMBPARTS, environment)));
		yield break;
	}
	/// <summary>
	/// Scans the pool once and returns [min fitness, max fitness, min genome, max genome, min
	/// index, max index]; callers read these by position.
	/// </summary>
	public virtual Array fitnesslimits(Array pool) {
		Genome minimal = default(Genome) ;
		float minx = default(float) ;
		float maxx = default(float) ;
		Genome maximal = default(Genome) ;
		int minindex = default(int) ;
		int maxindex = default(int) ;
		Genome temp = default(Genome) ;
		minimal = null;
		minx = 1e+22f;
		// Max starts at 0, so if no fitness is above 0 the max genome stays null and its index 0.
		maxx = (0 );
		maximal = null;
		minindex = default(int) ;
		maxindex = default(int) ;
		temp = default(Genome) ;
		{
			int temp2_ = 0;
			while (temp2_ < pool.length) {
				int i = temp2_;
				temp = ((Genome )(pool[i]));
				if (!(temp.fitness >= minx)) {
					minx = (temp.fitness);
					minimal = (temp);
					minindex = (i);
				}
				if (!(temp.fitness <= maxx)) {
					maxx = (temp.fitness);
					maximal = (temp);
					maxindex = (i);
				}
				temp2_ ++;
			}
		}
		return ((new Array(new object[] {minx, maxx, minimal, maximal, minindex, maxindex, })));
	}
	/// <summary>
	/// Requeues genomes whose fitness is above 90% of the min–max range (e.g. above 0.9 for range 0
	/// to 1) if they have been tested fewer than twice.
	/// </summary>
	public virtual IEnumerator retestChamps() {
		yield return null;
		foreach ( Genome gom in genopool ) {
			if (!(gom.fitness <= (minfitness + (((maxfitness - minfitness)) * ((float )(0.9f )))))) {
				if (gom.tests < (2 )) {
					print((@"retesting champion"));
					print((new float[] {gom.tests, gom.fitness}));
					fresh.Add((gom));
				}
			}
		}
		yield break;
	}
	/// <summary>
	/// Removes the lowest-fitness entry howmany times, waiting three frames before each removal and
	/// recomputing the limits each time.
	/// </summary>
	public virtual IEnumerator cleanGenes(Array pool, int howmany) {
		int i = default(int) ;
		object[] data = new object[0];
		yield return null;
		data = new object[0];
		i = (0 );
		while (i < howmany) {
			yield return null;
			yield return null;
			yield return null;
			data = ((object[] )(fitnesslimits(pool).ToBuiltin(typeof(object))));
			pool.RemoveAt((int )(data[4]));
			++(i);
		}
		// This flag is cleared after any pool is pruned, including the champion pool.
		cleaning = (false);
		yield break;
	}
	/// <summary>
	/// Called every 0.25 s; spawns only below the population cap and outside a generation pause.
	/// </summary>
	public virtual void keepPopulation() {
		if (!(creatureCare.livingAr.length >= maxpopulation)) {
			if ((fresh.length > (0 )) && (generationpause == (0 ))) {
				StartCoroutine_Auto(addPool());
			}
		}
	}
	/// <summary>
	/// Needs at least two pooled genomes and picks the one with the highest fitness above 0,
	/// spawning it apart from the training grid.
	/// </summary>
	public virtual void presentChampion() {
		float mx = default(float) ;
		Genome chmp = default(Genome) ;
		Vector3 position = default(Vector3) ;
		Creature crt = default(Creature) ;
		if (genopool.length > (1 )) {
			mx = (0 );
			chmp = null;
			foreach ( Genome candidate in genopool ) {
				if (!(candidate.fitness <= mx)) {
					mx = (candidate.fitness);
					chmp = (candidate);
				}
			}
			position = (new Vector3((0 ), (10 ), ((-220 ))));
			crt = creatureCare.addCreature((position), (initrot), (chmp), ((object )(evaltime )));
			// A limbless champion is discarded and champion is cleared.
			if (crt.limbs.Length != (0 )) {
				foreach ( Transform limb in crt.limbs ) {
					crt.starttime = (Time.time);
				}
				champion = (crt);
				creatureCare.livingAr.Add((crt));
			} else {
				champion = null;
				print((@"champion not added"));
			}
		}
	}
	/// <summary>
	/// Called every 0.4 s. When spectating, the champion takes focus. Otherwise a creature with no
	/// brain is replaced by the most recently added living one.
	/// </summary>
	public virtual void spectActive() {
		if (!(null == (champion))) {
			if (spectChampion) {
				creatureCare.activeCreature = (champion);
			}
		}
		if (creatureCare.activeCreature.brain == null) {
			if ((!(spectChampion)) && (creatureCare.livingAr.length > (0 ))) {
				creatureCare.activeCreature = (((Creature )(creatureCare.livingAr[creatureCare.livingAr.length - 1 ])));
			}
		}
		// The camera and spotlight follow the first limb, and the info text appends average fps
		// and the population count.
		if (!(creatureCare.activeCreature.brain == null)) {
			if (creatureCare.activeCreature.limbs.Length > (0 )) {
				cf.target = creatureCare.activeCreature.limbs[(0)];
				spotLight.targetob = creatureCare.activeCreature.limbs[(0)];
				infoGui.infoText = (creatureCare.getInfoText(creatureCare.activeCreature)) + ((((("\n \n ") + (fpsCounter.averageFps )) + (" fps \n ")) + (creatureCare.livingAr.length )) + (@" population"));
			}
		}
	}
	/// <summary>
	/// The steady-state loop, called every 0.25 s.
	/// </summary>
	public virtual void carecontinuous() {
		int z = default(int) ;
		Array pair = default(Array) ;
		z = (0 );
		pair = null;
		// An empty pool is seeded from the menu's chosen genomes.
		if (genopool.length == (0 )) {
			if (sett.choseng.length > (0 )) {
				genopool = genopool.Concat(sett.choseng);
			}
		}
		// Keeps the spawn queue below min(80, genopoolsize).
		if (fresh.length < UnityEngine.Mathf.Min((80), (genopoolsize))) {
			z = (0 );
			// This loop body runs once per call.
			while (z < 1) {
				// Breeding from the pool starts only once it holds more than half of genopoolsize.
				if (genopool.length > (genopoolsize / 2 )) {
					StartCoroutine(GenomeEvolver.newOffsprings((genopool), (fresh), (minfitness), ((object )(TOPOENABLED))));
				}
				// New material is injected while the pool's minimum fitness is below 0.2 or during
				// the first 10 seconds.
				if ((minfitness < 0.2f) || (!(Time.time >= 10 ))) {
					if (!(main_menu.cont)) {
						StartCoroutine(newGenes());
					} else if (sett.choseng.length > (0 )) {
						StartCoroutine(GenomeEvolver.newOffsprings(sett.choseng, fresh, (-1000f), ((object )(TOPOENABLED))));
					} else {
						// Without chosen genomes, the two last stored genomes are bred, the last
						// is requeued unchanged and a random genome is added.
						pair = (new Array(new object[] {ng[ng.length - 1], ng[ng.length - 2], }));
						fresh.Add((ng[ng.length - 1]));
						StartCoroutine(GenomeEvolver.newOffsprings((pair), (fresh), (-1000f), ((object )(TOPOENABLED))));
						StartCoroutine_Auto(newGenes());
					}
				}
				++(z);
			}
		}
		// An overfull pool loses a quarter of its entries to pruning, e.g. 151 entries lose 37
		// (151/4 truncated).
		if (genopool.length > genopoolsize && !(cleaning)) {
			cleaning = (true);
			StartCoroutine(cleanGenes((genopool), ((int )(genopool.length / 4 )))); 
		} else if (genopool.length > (10 )) {
			Array limits = fitnesslimits((genopool));
			maxfitness = ((float )(limits[1]));
			minfitness = ((float )(limits[0]));
		}
	}
	/// <summary>
	/// The batch loop, called every 0.25 s, driven by generationpause: 0 means evaluating and 1
	/// means building the next generation.
	/// </summary>
	public virtual void caregenerations() {
		int z = default(int) ;
		Array poollimits = default(Array) ;
		if (fresh.length == (0 )) {
			// A generation ends when the queue is empty and at most one creature is alive.
			if ((creatureCare.livingAr.length <= (1 )) && (generationpause == (0 ))) {
				generationpause = (1 );
				poollimits = fitnesslimits((genopool));
				maxfitness = ((float )(poollimits[1]));
				minfitness = ((float )(poollimits[0]));
				// With probability about 0.67, after the second generation, three random champions
				// (repeats possible) are put back into the pool.
				if (!(UnityEngine.Random.value <= 0.33f)) {
					if (generations > (1 )) {
						genopool.Add((championpool[UnityEngine.Random.Range((0), (((int )(championpool.length )))) ]));
						genopool.Add((championpool[UnityEngine.Random.Range((0), (((int )(championpool.length )))) ]));
						genopool.Add((championpool[UnityEngine.Random.Range((0), (((int )(championpool.length )))) ]));
					}
				}
				// Truncating the max fitness means only a best genome with fitness of at least 1
				// joins the champion pool, so 0.8 adds nothing.
				z = ((int )((float )(poollimits[1])));
				if (z > (0 )) {
					championpool.Add((poollimits[3]));
				}
				// The champion pool is trimmed back by dropping its weakest member.
				if (championpool.length > (championpoolsize)) {
					StartCoroutine(cleanGenes((championpool), (1 )));
				}
			}
		}
		// While paused, fill the queue toward generationsize.
		if (generationpause != (0 )) {
			if (fresh.length < generationsize) {
				// The first generation starts from random genomes, offspring of chosen genomes, or
				// repeated copies of the stored genomes.
				if (generations == (0 )) {
					if (!(main_menu.cont)) {
						z = (0 );
						while (z < 5) {
							StartCoroutine(newGenes());
							++(z);
						}
					} else if (sett.choseng.length > (0 )) {
						z = (0 );
						while (z < 5) {
							StartCoroutine(GenomeEvolver.newOffsprings(sett.choseng, fresh, (-1000f), ((object )(TOPOENABLED))));
							++(z);
						}
					} else {
						Array ar = GenomeStore.loadGenome();
						z = (0 );
						// Copies the stored set generationsize / count times, e.g. 150 / 10 gives
						// 15 copies.
						while (z < (generationsize / ar.length)) {
							fresh = fresh.Concat((ar));
							++(z);
						}
					}
				} else {
					// Later generations breed five offspring batches per call from the previous
					// pool.
					z = (0 );
					while (z < 5) {
						StartCoroutine(GenomeEvolver.newOffsprings((genopool), (fresh), (minfitness), ((object )(TOPOENABLED))));
						++(z);
					}
					// A random genome is added when the pool is under half the generation size or
					// max fitness is below 0.01.
					if ((genopool.length < (generationsize / 2 )) || (!(maxfitness >= 0.01f))) {
						StartCoroutine(newGenes());
					}
				}
			}
		}
		// A full queue starts the next generation: the counter goes up and the pool is emptied to
		// collect the new results.
		if (fresh.length >= generationsize) {
			if (generationpause == (1 )) {
				generationpause = (0 );
				generations++;
				genopool.Clear();
				minfitness = (0 );
			}
		}
	}
}

/*
 * Holds one node of a genome's limb tree: a limb's shape, placement, joint limits and inputs, with
 * its own links and sub-limbs and a Parent reference back up the tree. Copy clones the arrays and
 * recurses into the sub-limbs, giving each copied child the new copy as Parent, so the copy shares
 * no arrays or limbs with the original.
 */
using System;
using UnityEngine;

[Serializable]
public class GenomeLimb
{
	public int limbtype;

	public Vector3 scale;

	public float rot;

	public Vector3 parentpos;

	public Vector3 recupos;

	public int recursion;

	public float recuscale;

	public bool symm;

	public bool fromsym;

	public bool terminal;

	public float jointmin;

	public float jointmax;

	public float jointy;

	public float jointz;

	public int inputscount;

	public int outputscount;

	public float[] inputs;

	public int[] inputsocc;

	public GenomeLink[] links;

	public GenomeLimb[] limbs;

	public GenomeLimb Parent;

	public GenomeLimb()
	{
		parentpos = new Vector3(0f, -0.5f, 0f);
		recupos = new Vector3(0f, -0.5f, 0f);
		recuscale = 1f;
		terminal = true;
		inputs = new float[4];
		inputsocc = new int[4];
		links = new GenomeLink[0];
		limbs = new GenomeLimb[0];
	}

	// A deep copy of this limb and its sub-limbs, hanging on parent.
	public virtual GenomeLimb Copy(GenomeLimb parent)
	{
		GenomeLimb copy = (GenomeLimb)MemberwiseClone();
		copy.Parent = parent;
		copy.inputs = (float[])inputs.Clone();
		copy.inputsocc = (int[])inputsocc.Clone();
		copy.links = Array.ConvertAll(links, link => link.Copy());
		copy.limbs = Array.ConvertAll(limbs, limb => limb.Copy(copy));
		return copy;
	}
}

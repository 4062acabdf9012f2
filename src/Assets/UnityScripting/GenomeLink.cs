/*
 * Holds a weighted link gene between two endpoints; a shallow clone is enough since every field is
 * a value.
 */
using System;

[Serializable]
public class GenomeLink
{
	public int inputdomain;

	public int inputn;

	public int inputi;

	public int outputdomain;

	public int outputn;

	public int outputi;

	public float weight;

	public virtual GenomeLink Copy()
	{
		return (GenomeLink)MemberwiseClone();
	}
}

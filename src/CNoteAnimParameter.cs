/*
 * Plain data record: a named animation with a state name, state hash and length for each layer.
 */
using System.Collections.Generic;

public class CNoteAnimParameter
{
	public class LayerData
	{
		public string statename;

		public int statehash;

		public float length;
	}

	public string name;

	public List<LayerData> layer;
}

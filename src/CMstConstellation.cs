/*
 * Holds constellation master rows, each an ID and a name.
 */
using UnityEngine;

public class CMstConstellation
{
	public class CMstConstellationData
	{
		public int id;
		public string name;
	};

	public CMstConstellationData[] mst_constellation = null;
}

/*
 * Holds the background, motion, atlas sprite and attachable objects for one gacha ID and class ID.
 */
using UnityEngine;

public class CGachaWaitResource
{
	public class CGachaObjectList		//Object
	{
		public int						ID;
		public string					Attach;
	}

	public int GachaID;
	public int ClassID;

	public int BgID;
	public int BgMotID;
	public int AtlasID;
	public string SpriteName;

	public int ObjctNum;
	public CGachaObjectList[]	ObjList = null;
}

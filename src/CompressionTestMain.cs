/*
 * Two buttons zip the sample character folder under persistent data into one archive and unpack
 * that archive back into the same folder.
 */
using UnityEngine;

public class CompressionTestMain : MonoBehaviour {

	private string kCmpTarget;
	private string kCmpOutput;
	private string kDcmpOutput;

	void Start ()
	{
		kCmpTarget = Application.persistentDataPath + "/AssetBundle/Data/3D/chara/99_sample/";
		kCmpOutput = Application.persistentDataPath + "/AssetBundle/Data/3D/chara/compressionFiles.zip";
		kDcmpOutput = Application.persistentDataPath + "/AssetBundle/Data/3D/chara/99_sample/";
	}
	public void OnClickButtonOne()
	{
		CZip.Compression(kCmpTarget, kCmpOutput, true);
	}
	public void OnClickButtonTwo()
	{
		CZip.Decompression(kCmpOutput, kDcmpOutput);
	}


}

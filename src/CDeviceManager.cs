/*
 * Caches the device model plus an OS name and version parsed from Unity's SystemInfo. Start fills
 * them once through UpdateDevice, and the getters return the last stored values, which are null
 * before that.
 */
using UnityEngine;

public class CDeviceManager : CMonoSingleton<CDeviceManager> 
{
	private string m_ModelName;
	
	private string m_OSName;
	private string m_OSVersion;
	
	public string GetModelName()
	{
	    return m_ModelName;
	}
	public string GetOSName()
	{
	    return m_OSName;
	}
	public string GetOSVersion()
	{
	    return m_OSVersion;
	}
	
	// Use this for initialization
	void Start () 
	{
		UpdateDevice();
	}
	
	//端末情報の更新
	public void UpdateDevice()
	{
		m_ModelName				= SystemInfo.deviceModel;
			
		string testName = SystemInfo.operatingSystem;

		// The split is on single spaces. For "A B C" the OS name is "A" and the version is the
		// third token "C". With two or fewer tokens the tokens are logged and the version stays
		// empty.
		string[] osNames = testName.Split(' ');
		if (osNames.Length <= 2)
		{
		    Debug.LogError("Target Operating System List Miss Match");
		    for (int num = 0; num < osNames.Length; num++)
		    {
		        Debug.LogError(num + ":" + osNames[num]);
		    }
		}
		m_OSName = osNames[0];
		
		m_OSVersion				= (osNames.Length > 2) ? osNames[2] : string.Empty;
		Debug.Log ("OS:" + m_OSName);
		Debug.Log ("Version:" + m_OSVersion);
	}
}

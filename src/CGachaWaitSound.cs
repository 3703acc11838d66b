/*
 * Plays one-shot sound effects through CSoundManager by cue id, then sets the volume of the voice
 * number that Play returns. PlaySound and PlaySoundHalfVol pass the same second argument, 7, and
 * differ only in volume, 1 against 0.5, while PlaySoundFixed passes 8 at full volume.
 */
using UnityEngine;

public class CGachaWaitSound : MonoBehaviour {

	//SE流す
	public void PlaySound(int a_cueid)
	{
		int voicenum = CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_SE,7,a_cueid,false,0,false,0);
		CMonoSingleton<CSoundManager>.Instance.SetVolume(CSoundManager.eSoundType.eST_SE,voicenum,1f,true);
	}

	public void PlaySoundHalfVol(int a_cueid)
	{
		int voicenum = CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_SE,7,a_cueid,false,0,false,0);
		CMonoSingleton<CSoundManager>.Instance.SetVolume(CSoundManager.eSoundType.eST_SE,voicenum,0.5f,true);
	}

	public void PlaySoundFixed(int a_cueid)
	{
		int voicenum = CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_SE,8,a_cueid,false,0,false,0);
		CMonoSingleton<CSoundManager>.Instance.SetVolume(CSoundManager.eSoundType.eST_SE,voicenum,1f,true);
	}
}

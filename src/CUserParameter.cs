/// <summary>
/// Saved user settings and state: several sort-setting arrays, player ID and password strings,
/// audio volumes, judgement sound and effect types, notice toggles, tap timing, a first-run flag,
/// two local push IDs and four store fields. The constructor sets music and sound-effect volume to
/// 7 and voice volume to 8, and turns on cut-ins and every notice. It also sets judgeSeType and
/// effectType to 1, leaves every sort array at zero, sets both push IDs to -1 and empties the store
/// strings. The field initialisers fix the array sizes.
/// </summary>
public class CUserParameter : CSaveParameter
{
	public int[] cosCatalogSort = new int[4];

	public int[] challengeSort = new int[3];

	public int[] friendSort = new int[2];

	public int[] cosChangeTopsSort = new int[3];

	public int[] cosChangeBottomsSort = new int[3];

	public int[] cosChangeAcc1Sort = new int[4];

	public int[] cosChangeAcc2Sort = new int[4];

	public int[] cosBaseSelectSort = new int[4];

	public int[] cosMatSelectSort = new int[4];

	public int[] cosListSort = new int[4];

	public int[] idolSelectSort = new int[2];

	public string playerID;

	public string password;

	public int musicVolume;

	public int voiceVolume;

	public int seVolume;

	public int judgeSeType;

	public bool cutinPlay;

	public int effectType;

	public bool noticeAll;

	public bool noticeGenki;

	public bool noticeEvent;

	public int autoVoiceDownload;

	public int tapTiming;

	public int tapTimingPrev;

	public int firstFlag;

	public int[] local_push_id = new int[2];

	public string store_receipt;

	public string store_type;

	public string store_signature;

	public string store_transaction;

	public CUserParameter()
	{
		firstFlag = 0;
		autoVoiceDownload = 0;
		tapTiming = 0;
		tapTimingPrev = 0;
		musicVolume = 7;
		voiceVolume = 8;
		seVolume = 7;
		judgeSeType = 1;
		cutinPlay = true;
		effectType = 1;
		noticeAll = true;
		noticeGenki = true;
		noticeEvent = true;
		for (int i = 0; i < cosCatalogSort.Length; i++)
		{
			cosCatalogSort[i] = 0;
		}
		for (int j = 0; j < challengeSort.Length; j++)
		{
			challengeSort[j] = 0;
		}
		for (int k = 0; k < friendSort.Length; k++)
		{
			friendSort[k] = 0;
		}
		for (int l = 0; l < cosChangeTopsSort.Length; l++)
		{
			cosChangeTopsSort[l] = 0;
		}
		for (int m = 0; m < cosChangeBottomsSort.Length; m++)
		{
			cosChangeBottomsSort[m] = 0;
		}
		for (int n = 0; n < cosChangeAcc1Sort.Length; n++)
		{
			cosChangeAcc1Sort[n] = 0;
		}
		for (int i = 0; i < cosChangeAcc2Sort.Length; i++)
		{
			cosChangeAcc2Sort[i] = 0;
		}
		for (int i = 0; i < cosBaseSelectSort.Length; i++)
		{
			cosBaseSelectSort[i] = 0;
		}
		for (int i = 0; i < cosMatSelectSort.Length; i++)
		{
			cosMatSelectSort[i] = 0;
		}
		for (int i = 0; i < cosListSort.Length; i++)
		{
			cosListSort[i] = 0;
		}
		for (int i = 0; i < idolSelectSort.Length; i++)
		{
			cosListSort[i] = 0;
		}
		for (int i = 0; i < local_push_id.Length; i++)
		{
			local_push_id[i] = -1;
		}
		store_receipt = string.Empty;
		store_type = string.Empty;
		store_signature = string.Empty;
		store_transaction = string.Empty;
	}
}

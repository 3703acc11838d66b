/// <summary>
/// Sends the server requests behind a song-select screen, grouped by an eREQUEST_TYPE value that
/// Request receives as an int. Each request object is created once per component and reused.
/// Setters such as SetHealStaminaCharacterID, SetHealStaminaUseStone and SetMainWearSet set the
/// argument of the next heal or wear-set request, so they must be called before the matching
/// Request. Request returns at once while m_bRequest is set. Otherwise it sends the chosen requests
/// through the shared CNetworkManager, records each in m_Request and then sets m_bRequest, whatever
/// the type. eREQUEST_GAMESTART sends five requests: player status, wear list, own character, item
/// list and open music list.
/// </summary>
public class CMusicSelectNetwork : CSceneNetworkBase
{
	public enum eREQUEST_TYPE
	{
		eREQUEST_GAMESTART,
		eREQUEST_HEAL,
		eREQUEST_WEAR_SET,
		eREQUEST_MY_CHRACTER,
	}

	private CAsGetMyCharacterRequest m_ReqMyCharacter = new CAsGetMyCharacterRequest();
	private CGetNowPlayerStatusAllRequest m_ReqNowPlayerStatusAll = new CGetNowPlayerStatusAllRequest();
	private CAsGetWearListRequest m_ReqGetWearList = new CAsGetWearListRequest();
	private CAsGetItemListRequest m_ReqItemList = new CAsGetItemListRequest();
	private CGetOpenMusicListRequest m_ReqOpenMusicList = new CGetOpenMusicListRequest();
	private CAsHealStaminaRequest m_ReqHealStamina = new CAsHealStaminaRequest();
	private CSetMainWearSetRequest m_ReqMainWearSet = new CSetMainWearSetRequest();

	private void Start()
	{
	}

	private void Update()
	{
		base.Update();
	}

	public override void Request(int a_iType)
	{
		if (m_bRequest)
		{
			return;
		}

		switch ((eREQUEST_TYPE)a_iType)
		{
		case eREQUEST_TYPE.eREQUEST_GAMESTART:
			CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqNowPlayerStatusAll);
			CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqGetWearList);
			CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqMyCharacter);
			CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqItemList);
			CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqOpenMusicList);
			m_Request.Add(m_ReqGetWearList);
			m_Request.Add(m_ReqNowPlayerStatusAll);
			m_Request.Add(m_ReqMyCharacter);
			m_Request.Add(m_ReqItemList);
			m_Request.Add(m_ReqOpenMusicList);
			break;
		case eREQUEST_TYPE.eREQUEST_HEAL:
			CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqHealStamina);
			m_Request.Add(m_ReqHealStamina);
			break;
		case eREQUEST_TYPE.eREQUEST_WEAR_SET:
			CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqMainWearSet);
			m_Request.Add(m_ReqMainWearSet);
			break;
		// The scene's list of songs is built from the open music list, so it comes with the idols.
		case eREQUEST_TYPE.eREQUEST_MY_CHRACTER:
			CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqMyCharacter);
			CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqOpenMusicList);
			m_Request.Add(m_ReqMyCharacter);
			m_Request.Add(m_ReqOpenMusicList);
			break;

		}

		m_bRequest = true;
	}

	public void SetHealStaminaCharacterID(string a_Param)
	{
		m_ReqHealStamina.SetCharacterID(a_Param);
	}

	public void SetHealStaminaUseStone(int a_iStoneUse)
	{
		m_ReqHealStamina.SetUseStone(a_iStoneUse);
	}

	public void SetMainWearSet(string a_usr_character_id, int a_wear_set_num)
	{
		m_ReqMainWearSet.SetArg(a_usr_character_id, a_wear_set_num);
	}
}

/*
 * Runs the resource download scene. Start releases loaded tables, actors and resources, and Update
 * steps an outer state machine: it waits for the network request and any fade, calls
 * ResourceDownload each frame until it returns true, then changes scene. ResourceDownload is a
 * per-frame sub-state machine over m_SubState. On the first play it asks once whether voices
 * auto-download, then checks the normal and optionally the voice resource lists and sums their
 * sizes into m_TotalDownloadSize. If anything needs updating, it shows the size, checks free
 * storage, plays a system voice and downloads with a progress bar. An error or a storage shortage
 * shows a popup and sets m_bGoTitle to send the scene back to the title; success saves the
 * resource version. The shared m_DlMgr is polled through IsEnd and GetFileErrorType, and the one
 * popup is reused for every dialog.
 */
using UnityEngine;

using System.IO;
using JsonFx.Json;

/// <summary>
/// Update's eSTART state calls GetComponent for this network component, so the component has to sit
/// on the same GameObject.
/// </summary>
[RequireComponent(typeof(CResourceDownloadSceneNetwork))]
////////////////////////////////////
// CResourceDownloadScene         //
// 概要　：リソースダウンロードシーン//
////////////////////////////////////
public class CResourceDownloadScene : CSceneBase
{

//****************************************
// 定数定義
//****************************************
enum eSTATE
{
	eSTART,
	eRESOURCE_CHECK,
	eGOTO_NEXT_SCENE,

	eEND
};

/// <summary>
/// These values are stored as an int in m_SubState. Each popup group runs in order: create and open
/// the popup, wait for a button press, then wait for the close animation.
/// </summary>
enum eDOWNLOAD_STATE
{
	eSTART,

	eFIRST_CHECK,
	eSOUNDAUTOPOPUPIN,
	eSOUNDAUTOPOPUPINWAIT,
	eSOUNDAUTOPOPUPOUTWAIT,

	eCHECK_UPDATE_RESOURCE,
	eCHECK_UPDATE_RESOURCEWAIT,
	eCHECK_UPDATE_VOICE,
	eCHECK_UPDATE_VOICEWAIT,

	eFADE_OUT,

	eDOWNLOADPOPUPIN,
	eDOWNLOADPOPUPINWAIT,
	eDOWNLOADPOPUPOUTWAIT,

	eCHECK_STORAGESIZE,
	eSHORTAGE_STORAGEPOPUPIN,
	eSHORTAGE_STORAGEPOPUPINWAIT,
	eSHORTAGE_STORAGEPOPUPOUTWAIT,

	eCHECK_SYSVOICE,
	eLOAD_JSON,
	eLOAD_JSON_WAIT,
	ePLAY_SYSVOICE,

	eNORMAL_RESOURCE_DOWNLOAD,
	eNORMAL_RESOURCE_DOWNLOADWAIT,
	eVOICE_RESOURCE_DOWNLOAD,
	eVOICE_RESOURCE_DOWNLOADWAIT,

	eDOWNLOAD_ERROR_POPUPIN,
	eDOWNLOAD_ERROR_POPUPINWAIT,
	eDOWNLOAD_ERROR_POPUPOUTWAIT,

	eEND,
}

//****************************************
// メンバー定義
//****************************************

//----------------------
// 公開メンバ
//----------------------
// 生成パラメータ情報
public class CResourceDownloadSceneCreateParam : CCreateSceneParameter
{
	/// <summary>
	/// When true, Start fades out even when this is not the first run, which makes m_bFade true for
	/// the later ChangeScene.
	/// </summary>
	public bool	m_bIsFade;

	public CResourceDownloadSceneCreateParam()
	{
		m_bIsFade	= false;
	}
};

//----------------------
// 非公開メンバ
//----------------------
// ダウンロード予定のサイズの合計
bool	m_bNeedDownloadNormal		= false;
/// <summary>
/// This is set only when the voice list is checked, which happens only with AutoVoiceDownload on,
/// so otherwise it stays false.
/// </summary>
bool	m_bNeedDownloadVoice		= false;
/// <summary>
/// Each list check adds GetDownloadSumSize to this total. The total then feeds the download popup
/// text, the shortage popup text and EnoughStorage.
/// </summary>
ulong	m_TotalDownloadSize			= 0;

/// <summary>
/// True when the saved firstFlag is 0. Start uses it to fade out at once, and eFIRST_CHECK uses it
/// to show the auto-voice popup.
/// </summary>
bool	m_bFirst					= true;
/// <summary>
/// Records that this scene has already called FadeOut. eFADE_OUT reads it so it does not fade a
/// second time, and ChangeScene is passed it.
/// </summary>
bool	m_bFade						= false;

[SerializeField]
GameObject				m_LoadWindowObj;		// ロードウィンドウオブジェクト.

[SerializeField]
UIProgressBar			m_LoadProgressBar;		// ダウンロードプログレスバー関連.
[SerializeField]
UILabel					m_LoadProgressNum;	

[SerializeField]
GameObject				m_LoadingObj;			// ローディング関連.
[SerializeField]
GameObject				m_LoadEndObj;		

[SerializeField]
GameObject				m_LoadPopupObj;			// ポップアップ関連.
[SerializeField]
CPopup					m_LoadPopup;		
[SerializeField, Multiline]
string					m_PopupText					= string.Empty;

CDownloadManager	m_DlMgr;
eSTATE				m_State						= eSTATE.eSTART;
/// <summary>
/// Holds an eDOWNLOAD_STATE value as an int. It is reset to eSTART on every path where
/// ResourceDownload returns true.
/// </summary>
int					m_SubState					= 0;

bool				m_bGoTitle					= false;

/// <summary>
/// The fallback pack ID and cue ID that PlaySysVoice plays when no character, class or JSON handle
/// is available.
/// </summary>
int					m_TYNVoicePackID			= 10;
int					m_TYNVoiceCueID				= 16;
/// <summary>
/// A value of -1 means the sys_voice JSON was never loaded, and PlaySysVoice then uses the fallback
/// voice.
/// </summary>
int					m_iJsonHandle				= -1;

string				m_sDownloadErrorString		= "データダウンロード中に\nエラーが発生しました。\nタイトルへ戻ります。";


//*****************************************
// メソッド定義
//*****************************************

////////////
// 開始   //
////////////
void Start()
{
	// スリープタイムアウトを停止する.
	Screen.sleepTimeout		= SleepTimeout.NeverSleep;

	// パラメータを初期化する.
	// ダウンロードマネージャーを取得する.
	m_DlMgr					= CMonoSingleton<CDownloadManager>.Instance;

	// 1回目のチュートリアル実行か.
	int firstFlag = CMonoSingleton<CSaveDataManager>.Instance.GetData<CUserParameter>(CSaveDataManager.eDATA_TYPE.eUSER_DATA).firstFlag;
	// If m_CreateParam is of another type, it is replaced with defaults, so the cast in the
	// else-if branch below can rely on its type.
	m_bFirst = (firstFlag == 0);

	// パラメータが違うときも作成し直す.
	if(!(m_CreateParam is CResourceDownloadSceneCreateParam))
		m_CreateParam	= new CResourceDownloadSceneCreateParam();	// 生成パラメータ.

	// 初回ロード.
	if(m_bFirst)
	{
		m_bFade = true;
		CMonoSingleton<CFadeManager>.Instance.FadeOut();
	}
	else if(((CResourceDownloadSceneCreateParam)m_CreateParam).m_bIsFade)
	{
		m_bFade = true;
		CMonoSingleton<CFadeManager>.Instance.FadeOut();
	}

	// 後ろのオブジェクトの非表示.
	CMonoSingleton<CBackGroundObject>.Instance.SetObjectActive(false);


	// 解放する.
	ReleaseResource();
}

/////////////////////////////
// リソースを解放する      //
/////////////////////////////
void ReleaseResource()
{
	// テーブルをすべて解放.
	CMonoSingleton<CTableManager>.Instance.ReleaseAll();

	// キャラクターをすべて解放.
	CMonoSingleton<CActorManager>.Instance.DetachAll();

	// リソースを全解放する.
	CMonoSingleton<CResourceManager>.Instance.UnloadAll();

	// リストを解放する.
	CMonoSingleton<CResourceManager>.Instance.ReleaseDataList();

	// アイドル育成で使うデータを解放する.
	CMonoSingleton<CParamManager>.Instance.m_LocalParam.GetIdolStatusViewParam().m_iLoadIdx		= -1;
	// Both indices are set to -1 so the idol status view does not refer to data that was just
	// unloaded.
	CMonoSingleton<CParamManager>.Instance.m_LocalParam.GetIdolStatusViewParam().m_iSelectIdolMstID	= -1;
}

//////////////////////
// 更新             //
//////////////////////
void Update()
{
	// Each frame runs at most one step of this switch.
	switch(m_State)
	{
	case eSTATE.eSTART:
		// Waits while the network component still has a request, then while a fade runs. The
		// download check therefore starts only after any fade-out begun in Start has finished.
		if(this.GetComponent<CResourceDownloadSceneNetwork>().isRequest()) break;

		// 通信が終わるまで待つ.
		if(CMonoSingleton<CFadeManager>.Instance.IsFade()) break;

		// ダウンロードチェック.
		m_State	= eSTATE.eRESOURCE_CHECK;
		
		break;
	
	// リソースチェック.
	case eSTATE.eRESOURCE_CHECK:
		// ResourceDownload advances one sub-state per call. It returns true only from eEND, from
		// the close of the shortage popup, or from the close of the error popup, and each of those
		// also resets m_SubState to eSTART.
		if(ResourceDownload())
		{
			// 全開放.
			ReleaseResource();

			// ダウンロードマネージャー開放.
			m_DlMgr.Release();

			// スリープタイムアウトの解除.
			Screen.sleepTimeout		= SleepTimeout.SystemSetting;

			// 次のシーンへ.
			m_State = eSTATE.eGOTO_NEXT_SCENE;
		}
		break;

	// 次のシーンへ移行.
	case eSTATE.eGOTO_NEXT_SCENE:
		// タイトルへ.
		if(m_bGoTitle)
		{
			// A return to the title after an error or a storage shortage asks the title scene to
			// fade in.
			CSceneBase.CCreateSceneParameter cLoadParam = new CTitle.CTitleCreateParam();
			((CTitle.CTitleCreateParam)cLoadParam).m_bIsFade = true;
			CMonoSingleton<CSceneManager>.Instance.ChangeScene((int)CSceneList.eSCENE.eTITLE, cLoadParam, m_bFade);
		}
		else
		{
			// ローディングへ.
			CMonoSingleton<CSceneManager>.Instance.ChangeScene((int)CSceneList.eSCENE.eAFTER_TITLE, null, m_bFade);
		}

		// eEND does nothing, so ChangeScene is called only once.
		m_State = eSTATE.eEND;
		break;

	case eSTATE.eEND:
		break;
	}
}

//---------------------------------------
// ダウンロード処理.
//---------------------------------------
///////////////////////
// ダウンロード処理  //
///////////////////////
bool ResourceDownload()
{
	// ダウンロードを開始する.
	switch(m_SubState)
	{
	case (int)eDOWNLOAD_STATE.eSTART:
		m_SubState = (int)eDOWNLOAD_STATE.eFIRST_CHECK;
		break;

	// 1回目のチュートリアルかコードで分岐.
	case (int)eDOWNLOAD_STATE.eFIRST_CHECK:
		// Repeat runs skip the popup and reuse the AutoVoiceDownload value stored in the option
		// data.
		if(m_bFirst)
		{
			m_SubState = (int)eDOWNLOAD_STATE.eSOUNDAUTOPOPUPIN;
		}
		else
		{
			m_SubState = (int)eDOWNLOAD_STATE.eCHECK_UPDATE_RESOURCE;
		}
		break;
	
	// ボイスをダウンロードするか自動ダウンロードするかポップアップイン.
	case (int)eDOWNLOAD_STATE.eSOUNDAUTOPOPUPIN:
		// A yes/no popup whose text is m_PopupText, a field set in the inspector.
		m_LoadPopup.Create(m_PopupText, CPopup.ePOPUP_TYPE.ePOPUP_TYPE_YESNO);
		m_LoadPopupObj.SetActive(true);
		m_LoadPopup.PlayViewAnimation(true);
		m_SubState = (int)eDOWNLOAD_STATE.eSOUNDAUTOPOPUPINWAIT;
		break;

	// ポップアップが終わるまで待つ.
	case (int)eDOWNLOAD_STATE.eSOUNDAUTOPOPUPINWAIT:
		// The popup counts as answered only while IsEndAnimation() is true and a button other
		// than NONE has been pushed; the answer is saved at once, so a later launch (firstFlag not
		// 0) skips this popup and reuses the stored choice.
		if(m_LoadPopup.IsEndAnimation() && m_LoadPopup.GetPushButton() != CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_NONE)
		{
			CMonoSingleton<CParamManager>.Instance.m_OptionParam.AutoVoiceDownload	= (m_LoadPopup.GetPushButton() == CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_OK);
			CMonoSingleton<CParamManager>.Instance.m_OptionParam.SaveFile();

			m_LoadPopup.PlayViewAnimation(false);
			m_SubState = (int)eDOWNLOAD_STATE.eSOUNDAUTOPOPUPOUTWAIT;
		}
		break;

	// 閉まるまで待つ.
	case (int)eDOWNLOAD_STATE.eSOUNDAUTOPOPUPOUTWAIT:
		// This wait case and the other *OUTWAIT cases test IsEndAnimation() the same way as
		// the *INWAIT cases; the popup object is deactivated only once that call returns true.
		if(m_LoadPopup.IsEndAnimation())
		{
			m_LoadPopupObj.SetActive(false);
			m_SubState = (int)eDOWNLOAD_STATE.eCHECK_UPDATE_RESOURCE;
		}

		break;

	// ノーマルリソースを調べる.
	case (int)eDOWNLOAD_STATE.eCHECK_UPDATE_RESOURCE:
		// This starts the fetch and check of the normal resource list. The result is polled in the
		// next state.
		m_DlMgr.DownloadResourceListAndCheckResource(CDownloadManager.eDownload_Mode.eDM_NORMAL);
		m_SubState = (int)eDOWNLOAD_STATE.eCHECK_UPDATE_RESOURCEWAIT;
		break;

	// チェックが終わるまで待つ.
	case (int)eDOWNLOAD_STATE.eCHECK_UPDATE_RESOURCEWAIT:
		// IsEnd is tested before the error type, so a finished check is never treated as an error.
		// While neither is true, the state waits.
		if(m_DlMgr.IsEnd())
		{
			// ダウンロードサイズを積算.
			m_TotalDownloadSize += m_DlMgr.GetDownloadSumSize();

			// ダウンロードする.
			if(m_DlMgr.NeedUpdateResource())
			{
				// ノーマルリソースダウンロードが必要になる.
				m_bNeedDownloadNormal = true;
			}

			// ボイスリソースの分岐.
			if(CMonoSingleton<CParamManager>.Instance.m_OptionParam.AutoVoiceDownload)
			{
				// 自動ダウンロードなのでボイスもダウンロードする.
				m_SubState = (int)eDOWNLOAD_STATE.eCHECK_UPDATE_VOICE;
			}
			else
			{
				// Without auto voice download the voice list is never checked, so only a normal
				// update leads to the download path.
				if(m_bNeedDownloadNormal)
				{
					// ノーマルリソースが更新が必要.
					m_SubState = (int)eDOWNLOAD_STATE.eFADE_OUT;
				}
				else
				{
					// 終了へ.
					m_SubState = (int)eDOWNLOAD_STATE.eEND;
				}
			}
		}
		else if(m_DlMgr.GetFileErrorType() != CDownloadManager.eFile_Error_Type.eError_None)
		{
			// エラーが起こったので終了する.
			m_DlMgr.Cancel();
			// Cancel stops m_DlMgr before the error popup, which in the end returns to the title.
			m_SubState = (int)eDOWNLOAD_STATE.eDOWNLOAD_ERROR_POPUPIN;
		}
		break;

	// ボイスリソースを調べる.
	case (int)eDOWNLOAD_STATE.eCHECK_UPDATE_VOICE:
		m_DlMgr.DownloadResourceListAndCheckResource(CDownloadManager.eDownload_Mode.eDM_VOICE);
		m_SubState = (int)eDOWNLOAD_STATE.eCHECK_UPDATE_VOICEWAIT;
		break;

	case (int)eDOWNLOAD_STATE.eCHECK_UPDATE_VOICEWAIT:
		if(m_DlMgr.IsEnd())
		{
			// ダウンロードサイズを積算.
			m_TotalDownloadSize += m_DlMgr.GetDownloadSumSize();

			// ダウンロードする.
			if(m_DlMgr.NeedUpdateResource())
			{
				// ボイスリソースダウンロードが必要になる.
				m_bNeedDownloadVoice = true;
			}

			// ダウンロードするか.
			if(m_bNeedDownloadNormal || m_bNeedDownloadVoice)
			{
				// フェードアウトへ.
				m_SubState = (int)eDOWNLOAD_STATE.eFADE_OUT;
			}
			else
			{
				// 終了へ.
				m_SubState = (int)eDOWNLOAD_STATE.eEND;
			}
		}
		else if(m_DlMgr.GetFileErrorType() != CDownloadManager.eFile_Error_Type.eError_None)
		{
			// エラーが起こったので終了する.
			m_DlMgr.Cancel();
			m_SubState = (int)eDOWNLOAD_STATE.eDOWNLOAD_ERROR_POPUPIN;
		}
		break;

	// フェードアウト.
	case (int)eDOWNLOAD_STATE.eFADE_OUT:
		// If Start already faded out, the fade is skipped and only the popup step follows.
		if(!m_bFade)
		{
			m_bFade = true;
			CMonoSingleton<CFadeManager>.Instance.FadeOut();
		}

		m_SubState = (int)eDOWNLOAD_STATE.eDOWNLOADPOPUPIN;
		break;

	// ダウンロードしていいかポップアップイン.
	case (int)eDOWNLOAD_STATE.eDOWNLOADPOPUPIN:
		// ダウンロードシーン初期化する.
		InitDownloadScene();
		// The popup is of OK type, so the only way forward is to confirm. The size in its text
		// comes from m_TotalDownloadSize.
		m_LoadPopup.Create(CreateDownloadPopupString(), CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK);
		m_LoadPopupObj.SetActive(true);
		m_LoadPopup.PlayViewAnimation(true);
		m_SubState = (int)eDOWNLOAD_STATE.eDOWNLOADPOPUPINWAIT;
		break;

	// ダウンロードしていいかポップアップが押されてから.
	case (int)eDOWNLOAD_STATE.eDOWNLOADPOPUPINWAIT:
		// ポップアップが終わるまで待つ.
		if(m_LoadPopup.IsEndAnimation() && m_LoadPopup.GetPushButton() != CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_NONE)
		{
			m_LoadPopup.PlayViewAnimation(false);
			m_SubState = (int)eDOWNLOAD_STATE.eDOWNLOADPOPUPOUTWAIT;
		}

		break;

	// 閉まるまで待つ.
	case (int)eDOWNLOAD_STATE.eDOWNLOADPOPUPOUTWAIT:
		if(m_LoadPopup.IsEndAnimation())
		{
			m_LoadPopupObj.SetActive(false);
			m_SubState = (int)eDOWNLOAD_STATE.eCHECK_STORAGESIZE;
		}

		break;

	// 空き容量あるかチェック.
	case (int)eDOWNLOAD_STATE.eCHECK_STORAGESIZE:
		// This runs only after the download popup has closed, so the user sees the size before the
		// shortage message.
		if(EnoughStorage())
		{
			m_SubState = (int)eDOWNLOAD_STATE.eCHECK_SYSVOICE;
		}
		else
		{
			m_SubState = (int)eDOWNLOAD_STATE.eSHORTAGE_STORAGEPOPUPIN;
		}
		break;

	// 空き容量が足りないポップアップイン.
	case (int)eDOWNLOAD_STATE.eSHORTAGE_STORAGEPOPUPIN:
		m_LoadPopup.Create(CreateStorageErrorPopupString(), CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK);
		m_LoadPopupObj.SetActive(true);
		m_LoadPopup.PlayViewAnimation(true);
		m_SubState = (int)eDOWNLOAD_STATE.eSHORTAGE_STORAGEPOPUPINWAIT;
		break;

	// 空き容量が足りないポップアップを閉じたとき.
	case (int)eDOWNLOAD_STATE.eSHORTAGE_STORAGEPOPUPINWAIT:
		// ポップアップが終わるまで待つ.
		if(m_LoadPopup.IsEndAnimation() && m_LoadPopup.GetPushButton() != CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_NONE)
		{
			m_LoadPopup.PlayViewAnimation(false);
			m_SubState = (int)eDOWNLOAD_STATE.eSHORTAGE_STORAGEPOPUPOUTWAIT;
		}
		break;

	// 空き容量が足りないポップアップが閉じるまで待つ.
	case (int)eDOWNLOAD_STATE.eSHORTAGE_STORAGEPOPUPOUTWAIT:
		if(m_LoadPopup.IsEndAnimation())
		{
			m_LoadPopupObj.SetActive(false);

			// A storage shortage returns true with m_bGoTitle set, so Update still releases
			// everything and then goes to the title.
			m_bGoTitle = true;

			// 初期化をする.
			m_SubState = (int)eDOWNLOAD_STATE.eSTART;

			return	true;
		}

		break;

	// システムボイスチェック.
	case (int)eDOWNLOAD_STATE.eCHECK_SYSVOICE:
		// appendparamを読み込む.
		CMonoSingleton<CSaveDataManager>.Instance.Load<CAppEndParameter>(CSaveDataManager.eDATA_TYPE.eAPPEND_DATA);
		// The JSON is loaded only if this parameter is non-null, selectCharaID is nonzero and the
		// sys_voice JSON file exists. Otherwise m_iJsonHandle stays -1 and PlaySysVoice falls
		// back.
		CAppEndParameter parameter = CMonoSingleton<CSaveDataManager>.Instance.GetData<CAppEndParameter>(CSaveDataManager.eDATA_TYPE.eAPPEND_DATA);

		// キャラクタテーブル取得.
		if(parameter != null && parameter.selectCharaID != 0 && CMonoSingleton<CResourceManager>.Instance.isFileExists((int)CDefine.FILE_CATEGORY.kJSON, (int)CResourcePathManager.FILE_APACK_JSON.sys_voice))
		{
			m_SubState = (int)eDOWNLOAD_STATE.eLOAD_JSON;
		}
		else
		{
			m_SubState = (int)eDOWNLOAD_STATE.ePLAY_SYSVOICE;
		}
		break;

	// ロード.
	case (int)eDOWNLOAD_STATE.eLOAD_JSON:
		m_iJsonHandle = CMonoSingleton<CResourceManager>.Instance.Load((int)CDefine.FILE_CATEGORY.kJSON, (int)CResourcePathManager.FILE_APACK_JSON.sys_voice);
		m_SubState = (int)eDOWNLOAD_STATE.eLOAD_JSON_WAIT;
		break;

	case (int)eDOWNLOAD_STATE.eLOAD_JSON_WAIT:
		// Waits on the handle returned in eLOAD_JSON. PlaySysVoice later reads the table data
		// through that same handle.
		if(CMonoSingleton<CResourceManager>.Instance.IsLoadEnd(m_iJsonHandle))
		{
			// ロード終了まで待つ.
			m_SubState = (int)eDOWNLOAD_STATE.ePLAY_SYSVOICE;
		}
		break;

	// システムボイス再生.
	case (int)eDOWNLOAD_STATE.ePLAY_SYSVOICE:
		// The voice plays before the normal download begins, not after it.
		PlaySysVoice();

		m_SubState = (int)eDOWNLOAD_STATE.eNORMAL_RESOURCE_DOWNLOAD;
		break;

	// 通常リソースダウンロード.
	case (int)eDOWNLOAD_STATE.eNORMAL_RESOURCE_DOWNLOAD:
		// This state is reached even when only voice needs updating, because m_bNeedDownloadNormal
		// is not checked here.
		m_DlMgr.DownloadResource(CDownloadManager.eDownload_Mode.eDM_NORMAL);
		m_SubState = (int)eDOWNLOAD_STATE.eNORMAL_RESOURCE_DOWNLOADWAIT;
		break;

	// 通常リソースダウンロードが終わるまで待つ.
	case (int)eDOWNLOAD_STATE.eNORMAL_RESOURCE_DOWNLOADWAIT:
		// The progress bar is refreshed after the end and error checks on every frame of this
		// state, including the frame on which the download finishes.
		if(m_DlMgr.IsEnd())
		{
			// 音声の自動ダウンロードとボイスリソースダウンロードが必要になったら.
			if(CMonoSingleton<CParamManager>.Instance.m_OptionParam.AutoVoiceDownload && m_bNeedDownloadVoice)
			{
				// Voice downloads only when auto download is on and the voice check found an
				// update.
				m_SubState	= (int)eDOWNLOAD_STATE.eVOICE_RESOURCE_DOWNLOAD;
			}
			else
			{
				// 終了ステータスにしておく.
				DispDownloadState(true);
				m_SubState		= (int)eDOWNLOAD_STATE.eEND;
			}
		}
		else if(m_DlMgr.GetFileErrorType() != CDownloadManager.eFile_Error_Type.eError_None)
		{
			// エラーが起こったので終了する.
			m_DlMgr.Cancel();
			m_SubState = (int)eDOWNLOAD_STATE.eDOWNLOAD_ERROR_POPUPIN;
		}

		// ダウンロードプログレスバーの更新.
		SetDownloadProgress(m_DlMgr.GetDownloadedSize(), m_DlMgr.GetDownloadSumSize());
		break;

	// ボイスリソースダウンロードが必要.
	case (int)eDOWNLOAD_STATE.eVOICE_RESOURCE_DOWNLOAD:
		m_DlMgr.DownloadResource(CDownloadManager.eDownload_Mode.eDM_VOICE);
		m_SubState = (int)eDOWNLOAD_STATE.eVOICE_RESOURCE_DOWNLOADWAIT;
		break;

	// ボイスリソースダウンロードが必要.
	case (int)eDOWNLOAD_STATE.eVOICE_RESOURCE_DOWNLOADWAIT:
		if(m_DlMgr.IsEnd())
		{
			// 終了ステータスにしておく.
			DispDownloadState(true);
			m_SubState = (int)eDOWNLOAD_STATE.eEND;
		}
		else if(m_DlMgr.GetFileErrorType() != CDownloadManager.eFile_Error_Type.eError_None)
		{
			// エラーが起こったので終了する.
			m_DlMgr.Cancel();
			m_SubState = (int)eDOWNLOAD_STATE.eDOWNLOAD_ERROR_POPUPIN;
		}

		// ダウンロードプログレスバーの更新.
		SetDownloadProgress(m_DlMgr.GetDownloadedSize(), m_DlMgr.GetDownloadSumSize());
		break;

	// 通信エラーポップアップイン.
	case (int)eDOWNLOAD_STATE.eDOWNLOAD_ERROR_POPUPIN:
		// m_sDownloadErrorString is the popup text, which states that the game returns to the
		// title.
		m_LoadPopup.Create(m_sDownloadErrorString, CPopup.ePOPUP_TYPE.ePOPUP_TYPE_OK);
		m_LoadPopupObj.SetActive(true);
		m_LoadPopup.PlayViewAnimation(true);
		m_SubState = (int)eDOWNLOAD_STATE.eDOWNLOAD_ERROR_POPUPINWAIT;
		break;

	// 通信エラーポップアップ判定.
	case (int)eDOWNLOAD_STATE.eDOWNLOAD_ERROR_POPUPINWAIT:
		// ポップアップが終わるまで待つ.
		if(m_LoadPopup.IsEndAnimation() && m_LoadPopup.GetPushButton() != CPopup.ePOPUP_BUTTON_RET.BUTTON_RET_NONE)
		{
			m_LoadPopup.PlayViewAnimation(false);
			m_SubState = (int)eDOWNLOAD_STATE.eDOWNLOAD_ERROR_POPUPOUTWAIT;
		}
		break;

	// 通信エラーポップアップが閉じるまで待つ.
	case (int)eDOWNLOAD_STATE.eDOWNLOAD_ERROR_POPUPOUTWAIT:
		if(m_LoadPopup.IsEndAnimation())
		{
			m_LoadPopupObj.SetActive(false);

			// As with the shortage path, this returns true with m_bGoTitle set, so Update goes to
			// the title.
			m_bGoTitle = true;

			// 初期化をする.
			m_SubState = (int)eDOWNLOAD_STATE.eSTART;

			return	true;
		}
		break;

	// 終了.
	case (int)eDOWNLOAD_STATE.eEND:
		// バージョンを登録する.
		int iResouceVersion	= m_DlMgr.GetDownloadResourceVersion();

		// ダウンロードするリソースがなかった場合ローカルの情報を代入する.
		if(iResouceVersion == -1)
		{
			// -1 from GetDownloadResourceVersion means nothing was downloaded, so the local
			// version is used. If that is also -1, nothing is saved.
			iResouceVersion = m_DlMgr.GetLocalResourceVersion();
		}

		// リソースバージョンを登録する.
		if(iResouceVersion != -1)
		{
			// アプリ設定を書き込む.
			CMonoSingleton<CAppSetting>.Instance.ResVersion = iResouceVersion;

			// セーブ.
			CMonoSingleton<CSaveDataManager>.Instance.Load<CResourceParameter>(CSaveDataManager.eDATA_TYPE.eRESOURCE_DATA);
			// The resource save data is loaded first so that only its version field changes before
			// Save writes it back.
			CResourceParameter resourceParameter	= CMonoSingleton<CSaveDataManager>.Instance.GetData<CResourceParameter>(CSaveDataManager.eDATA_TYPE.eRESOURCE_DATA);
			resourceParameter.version				= iResouceVersion;
			CMonoSingleton<CSaveDataManager>.Instance.Save(CSaveDataManager.eDATA_TYPE.eRESOURCE_DATA);
		}

		// 次のステップへ.
		m_SubState = (int)eDOWNLOAD_STATE.eSTART;
		// Update then releases all resources, releases m_DlMgr, restores the sleep setting and
		// moves to the next scene.
		return	true;
	}

	// Every state that has not finished returns false, so Update calls this again on the next
	// frame.
	return	false;
}

//---------------------------------------
// ダウンロードシーンにする.
//---------------------------------------
void InitDownloadScene()
{
	m_LoadWindowObj.SetActive(true);
}

//---------------------------------------
// ダウンロードの状態を表示する.
//---------------------------------------
void DispDownloadState(bool a_isEnd)
{
	// With a_isEnd true the loading object hides and the end object shows; with false it is the
	// other way round.
	m_LoadingObj.SetActive(!a_isEnd);
	m_LoadEndObj.SetActive(a_isEnd);
}

//////////////////////////////////////
// ダウンロード進捗を更新する       //
//////////////////////////////////////
void SetDownloadProgress(ulong a_endSize, ulong a_sumSize)
{
	// A zero total returns without touching the UI, which also avoids dividing by zero. For
	// example, 512 of 2048 bytes gives the label "25.00％" and a bar value of 0.25.
	if(a_sumSize == 0)
		return;

	float	rate	= ((float)a_endSize/(float)a_sumSize)*100.0f;

	m_LoadProgressNum.text	= string.Format("{0:f2}％", rate);
	m_LoadProgressBar.value	= (float)a_endSize/(float)a_sumSize;
}

///////////////////////////////////////
// ダウンロード時のポップアップ文字列を作成する //
///////////////////////////////////////
string CreateDownloadPopupString()
{
	// The size string reflects m_TotalDownloadSize, the total of both list checks.
	string	text	= GetTotalDownloadSizeString();

	return	"ゲームを開始するには\n約" + text + "のデータの更新が必要です。\nダウンロードを開始します。\n※Wi-FiやLTE環境を推奨します。";
}

///////////////////////////////
// ダウンロードサイズ文字列を作成する //
///////////////////////////////
string GetTotalDownloadSizeString()
{
	string		text;
	ulong		downloadSize;

	// ダウンロードするサイズ.
	downloadSize	= m_TotalDownloadSize;

	// The unit is chosen by integer division. For example, 500 gives "500Byte" because 500/1024 is
	// 0. 1536 gives "1.50KByte" because 1536/1024 is 1 but 1536/1024/1024 is 0. 3145728 gives
	// "3.00MByte".
	if(downloadSize/1024 <= 0)
	{
		text	= downloadSize.ToString() +  "Byte";
	}
	else if((downloadSize/1024)/1024 <= 0)
	{
		text	= string.Format("{0:f2}KByte", (float)downloadSize/1024.0f);
	}
	else if((downloadSize/1024/1024)/1024 <= 0)
	{
		text	= string.Format("{0:f2}MByte", (float)downloadSize/1024.0f/1024.0f);
	}
	else
	{
		text	= string.Format("{0:f2}GByte", (float)downloadSize/1024.0f/1024.0f/1024.0f);
	}

	return	text;
}

///////////////////////////////
// ストレージサイズは足りてるか.//
///////////////////////////////
bool EnoughStorage()
{
	// The comparison is strict, so a total exactly equal to the free space counts as a shortage.
	// GetAvailableSize is cast to ulong before comparing.
	CStorage	cStorage	= new CStorage();

	// ストレージサイズと合計ダウンロードサイズを比較する.
	return	m_TotalDownloadSize < (ulong)cStorage.GetAvailableSize();
}

///////////////////////////////
// 空き容量が足りないポップアップ文字列を作成する.//
///////////////////////////////
string CreateStorageErrorPopupString()
{
	// The shortage text reports the total download size as the free space required.
	string	text	= GetTotalDownloadSizeString();

	return	"ストレージ容量が不足しています。\nデータのダウンロードを続行するには\n" + text + "以上の空き容量が必要となります。";
}

////////////////////////////
// システムボイスを再生する.   //
////////////////////////////
void PlaySysVoice()
{
	// Both IDs start at 0, so a missing save parameter leads to the fallback voice.
	int	iCharaID	= 0;
	int iClassID	= 0;

	// appendparamから取得.
	CAppEndParameter cAppEndParameter =	CMonoSingleton<CSaveDataManager>.Instance.GetData<CAppEndParameter>(CSaveDataManager.eDATA_TYPE.eAPPEND_DATA);

	if(cAppEndParameter != null)
	{
		iCharaID	= cAppEndParameter.selectCharaID;		// キャラクターID.
		iClassID	= cAppEndParameter.selectClassID;		// クラスID.
	}

	// Any zero ID or an unloaded JSON plays the fixed pack and cue from m_TYNVoicePackID and
	// m_TYNVoiceCueID.
	if(iCharaID == 0 || iClassID == 0 || m_iJsonHandle == -1)
	{
		// 最小構成で再生.
		CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_VOICE, m_TYNVoicePackID, m_TYNVoiceCueID);
	}
	else
	{
		// json取得.
		string	sJsonData	= CMonoSingleton<CResourceManager>.Instance.GetTableData(m_iJsonHandle);

		// json解析.
		CCharaResource[]	cCharaResourceList = JsonReader.Deserialize<CCharaResource[]>(sJsonData);

		// A null list or a list with no match plays no voice at all.
		if(cCharaResourceList != null)
		{
			// リストの中から合致するパックIDを探す.
			CCharaResource.CDataList	cDataList	= null;
			// The first entry whose GetDataList returns a non-null list for this character and
			// class wins the search.
			for(int i = 0; i < cCharaResourceList.Length; i++)
			{
				// キャラクターIDとクラスIDからパックリストの中から合致するパックを探す.
				cDataList	= cCharaResourceList[i].GetDataList(iCharaID, iClassID);

				if(cDataList != null)
					break;
			}

			if(cDataList != null)
			{
				// 再生.
				CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_VOICE, cDataList.DownloadSysVoicePackID, cDataList.DownloadSysVoiceCueID);
			}
		}
	}
}
};

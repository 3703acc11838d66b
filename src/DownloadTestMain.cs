/*
 * Runs a download check over successive frames. It clears both resource lists, sends a server ping
 * and waits for it, logs in and waits, then downloads the normal resources and after them the
 * voice resources, copying progress figures into dl_info while each download runs. Each step
 * either issues one request and advances, or polls until its work reports completion. OnGUI draws
 * the files found under the resource-list folder, the current step and both sets of figures on
 * every GUI pass.
 */
using UnityEngine;
using System.IO;
using System.Text;

public class DownloadTestMain : MonoBehaviour {

	private int m_step = 0;

	/// <summary>
	/// Progress snapshot for one download mode; every field stays zero until polling fills it.
	/// </summary>
	struct stDownloadInfo
	{
		public int m_downloadedNum;		// ダウンロード済み数
		public int m_willNum;			// ダウンロードするであろう数
		public ulong m_downloadedSize;	// ダウンロード済みサイズ
		public ulong m_willSize;		// ダウンロードするであろうサイズ
		public int m_sumNum;			// 総数
		public ulong m_sumSize;			// 総サイズ
	};
	/// <summary>
	/// Index 0 holds the normal resources and index 1 the voice resources, matching the label order
	/// in OnGUI.
	/// </summary>
	private stDownloadInfo[] dl_info = new stDownloadInfo[2];

	// ping通信用
	private CServerStatusRequest m_ReqServerStatus = new CServerStatusRequest();
	// 起動スクリプトと同じ書き方(ログイン用Request)
	private CExistingUserLoginRequest m_ReqUserLogin = new CExistingUserLoginRequest();

	void Start ()
	{
		// シーンに常駐していた通信を先に作る(次のフレームで Start)
		CMonoSingleton<CNetworkManager>.Instance.enabled = true;
		// The login request sent in step 3 needs these login parameters, so the edited copy is
		// written back to the parameter manager here.
		CLoginParam param = CMonoSingleton<CParamManager>.Instance.m_LoginParam;
		param.PlayerID = "PLAYER_ID_PLACEHOLDER";
		param.Password = "PASSWORD_PLACEHOLDER";
		CMonoSingleton<CParamManager>.Instance.m_LoginParam = param;
	}
	
	void Update ()
	{
		switch (m_step)
		{
			// Deletes both resource lists so the later downloads start from none, and zeroes the
			// progress figures.
			case 0:
			{
				// 通常リソース削除
				CMonoSingleton<CDownloadManager>.Instance.DeleteResourceList(CDownloadManager.eDownload_Mode.eDM_NORMAL);
				// サウンドリソース削除
				CMonoSingleton<CDownloadManager>.Instance.DeleteResourceList(CDownloadManager.eDownload_Mode.eDM_VOICE);

				// 情報クリアー
				for (int i = 0; i < dl_info.Length; ++i) {
					dl_info[i] = new stDownloadInfo();
				}

				m_step++;
				break;
			}
			// Steps 1 to 4 pair each request with a wait step, so the login is sent only after the
			// ping request reports IsRequestEnd.
			case 1:
			{
				// ping送信
				CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqServerStatus, 2);
				m_step++;
				break;
			}
			case 2:
			{
				if (m_ReqServerStatus.IsRequestEnd())
				{
					m_step++;
				}
				break;
			}
			case 3:
			{
				// ログイン送信
				CMonoSingleton<CNetworkManager>.Instance.Request(m_ReqUserLogin, 2);
				m_step++;
				break;
			}
			case 4:
			{
				if (m_ReqUserLogin.IsRequestEnd())
				{
					m_step++;
				}
				break;
			}
			case 5:
			{
				CMonoSingleton<CDownloadManager>.Instance.DownloadResourceListAndResource(
						CDownloadManager.eDownload_Mode.eDM_NORMAL);
				m_step++;
				break;
			}
			case 6:
			{
				// Figures are copied every frame, including the finishing frame, so the last
				// values shown are those at completion; after step 8 the default case leaves the
				// scene idle.
				if (CMonoSingleton<CDownloadManager>.Instance.IsEnd())
				{
					Debug.Log("Resource Success !");
					m_step++;
				}

				dl_info[0].m_downloadedNum = CMonoSingleton<CDownloadManager>.Instance.GetDownloadedNum();
				dl_info[0].m_willNum = CMonoSingleton<CDownloadManager>.Instance.GetWillDownloadNum();
				dl_info[0].m_downloadedSize = CMonoSingleton<CDownloadManager>.Instance.GetDownloadedSize();
				dl_info[0].m_willSize = CMonoSingleton<CDownloadManager>.Instance.GetWillDownloadSize();
				dl_info[0].m_sumNum = CMonoSingleton<CDownloadManager>.Instance.GetDownloadSumNum();
				dl_info[0].m_sumSize = CMonoSingleton<CDownloadManager>.Instance.GetDownloadSumSize();

				break;
			}
			case 7:
			{
				CMonoSingleton<CDownloadManager>.Instance.DownloadResourceListAndResource(
						CDownloadManager.eDownload_Mode.eDM_VOICE);
				m_step++;
				break;
			}
			case 8:
			{
				if (CMonoSingleton<CDownloadManager>.Instance.IsEnd())
				{
					Debug.Log("Voice Success !");
					m_step++;
				}

				dl_info[1].m_downloadedNum = CMonoSingleton<CDownloadManager>.Instance.GetDownloadedNum();
				dl_info[1].m_willNum = CMonoSingleton<CDownloadManager>.Instance.GetWillDownloadNum();
				dl_info[1].m_downloadedSize = CMonoSingleton<CDownloadManager>.Instance.GetDownloadedSize();
				dl_info[1].m_willSize = CMonoSingleton<CDownloadManager>.Instance.GetWillDownloadSize();
				dl_info[1].m_sumNum = CMonoSingleton<CDownloadManager>.Instance.GetDownloadSumNum();
				dl_info[1].m_sumSize = CMonoSingleton<CDownloadManager>.Instance.GetDownloadSumSize();

				break;
			}
			default:
			{
				break;
			}
		}
	}
	
	/// <summary>
	/// debug
	/// </summary>
	public void OnGUI()
	{
		StringBuilder str = new StringBuilder();
		// Lists every file, recursively, under the folder that contains the resource-list path, on
		// each GUI pass; Directory.GetFiles throws if that folder does not exist.
		string path = CMonoSingleton<CDownloadManager>.Instance.GetResourceListDirPath();
		path = Path.GetDirectoryName(path);
		string[] files = Directory.GetFiles(path, "*.*", SearchOption.AllDirectories);
		foreach (string file in files)
		{
			str.Append("file:" + file + "\n");
		}
		str.Append("step:" + m_step + "\n");

		string[] peram = {"通常リソース", "サウンドリソース"};
		for (int i = 0; i < dl_info.Length; ++i) 
		{
			str.Append(peram[i] + "ダウンロード済み数:"
					+ dl_info[i].m_downloadedNum + "\n");		// ダウンロード済み数
			str.Append(peram[i] + "ダウンロード予定数:"
					+ dl_info[i].m_willNum + "\n");		// ダウンロードするであろう数
			str.Append(peram[i] + "ダウンロード済みサイズ:"
					+ dl_info[i].m_downloadedSize + "\n");	// ダウンロード済みサイズ
			str.Append(peram[i] + "ダウンロード予定サイズ:"
					+ dl_info[i].m_willSize + "\n");		// ダウンロードするであろうサイズ
			str.Append(peram[i] + "ダウンロード総数:"
					+ dl_info[i].m_sumNum + "\n");			// 総数
			str.Append(peram[i] + "ダウンロード総サイズ:"
					+ dl_info[i].m_sumSize + "\n");			// 総サイズ
		}
		// The label rectangle is wider and taller than the box drawn behind it.
		GUI.Box(new Rect(405, 5, 540, 250), "");
		GUI.Label(new Rect(410, 5, 1000, 400), str.ToString());
	}
}

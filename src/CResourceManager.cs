using UnityEngine;
using System.Collections;
using System.IO;

using JsonFx.Json;

using CielaSpike;

public class CResourceManager : CMonoSingleton<CResourceManager> {

	private int m_DataRequestMax = 256;
	
	private int m_BundleDataMax = 256;
	
	private struct stBUNDLE_DATA
	{
		public AssetBundle m_Bundle;
		public string m_BundlePath;

		public bool m_bUse;
	}
	
	private struct stDATA
	{
		public ResourceRequest m_resReq;
		
		public stASSET_DATA m_AssetData;
		
		public string m_TableData;
		
		public bool m_bUse;
		
		public int m_iDataID;
		
		public int m_iCategoryID;

		public int m_iUseCount;
	}

	private struct stASSET_DATA
	{
		public AssetBundleRequest m_AssetReq;
		
		public int m_BundleID;
	}
	
	private struct stCATEGORY_DATA
	{
		public TextAsset	m_List;
		
		public AssetBundle	m_Bundle;
	}
	
	// シーンで設定される初期ファイルリストのパス (Resources 内). シーンが無いのでここで既定値を持つ.
	public string 			m_InitListPath = "FileList/InitList";
	
	private TextAsset 		m_InitList;
	
	private CResourceManager.stCATEGORY_DATA[]	m_CategoryList = new CResourceManager.stCATEGORY_DATA[0];
	
	private CResourceManager.stDATA[] 			m_DataList;
	

	private CResourceManager.stBUNDLE_DATA[] 	m_BundleList;
	
	
	private CComposite	m_Composite;

	public static string kEXTERNALFILE_DIR = "ExternalFile/";
	
	// Class for CMonoSingleton.
	public override void OnInitialize()
	{
	    if (string.IsNullOrEmpty(m_InitListPath))
	    {
	        Debug.LogError("ResourceManager.Awake InitListPath Is Empty!");
	    }
	    m_InitList	= PermanenceLoad(m_InitListPath, false).m_List;
	    
	    m_CategoryList	= new CResourceManager.stCATEGORY_DATA[ (int) CDefine.FILE_CATEGORY.kMAX];
	    m_DataList		= new CResourceManager.stDATA[m_DataRequestMax];
	    m_BundleList	= new CResourceManager.stBUNDLE_DATA[m_BundleDataMax];
	    
	    m_Composite		= new CComposite();
	}
	
	/* ********************************************
		Private Function
		
		[Check]
		UseManageIDCheck
		FindManageID
		
		[Setter]
		SetManageData
		
	******************************************** */

	private int UseManageBundleIDCheck()
	{	
		int ret = -1;
		for(int i = 0; i < m_BundleList.Length; i++)
		{
			if(m_BundleList[i].m_bUse == false)
			{
				ret = i;
				m_BundleList[i].m_bUse = true;
				break;
			}
		}
		if(ret == -1)
		{
			Debug.LogError("ResourceManager:AssetBundle EmptySlot is None");
		}
		return ret;
	}
	
	private int FindAssetBundle(string a_path)
	{
		int ret = -1;
		
		for(int i = 0; i < m_BundleList.Length; i++)
		{
			if(m_BundleList[i].m_bUse == true)
			{
				if(m_BundleList[i].m_BundlePath.Equals(a_path))
				{
					ret = i;
					break;
				}
			}
		}
		
		return ret;
	}
	
	private int UseManageIDCheck()
	{	
		int ret = -1;
		for(int i = 0; i < m_DataRequestMax; i++)
		{
			if(m_DataList[i].m_bUse == false)
			{
				ret = i;
				m_DataList[i].m_bUse = true;
				m_DataList[i].m_iUseCount = 1;
				m_DataList[i].m_iDataID = 0;
				m_DataList[i].m_iCategoryID = 0;
				break;
			}
		}
		if(ret == -1)
		{
			Debug.LogError("ResourceManager:Asset EmptySlot is None");
		}
		return ret;
	}
	
	private int FindManageID(int a_CategoryID , int a_DataID)
	{
		int ret = -1;
		
		for(int i = 0; i < m_DataRequestMax; i++)
		{
			if(m_DataList[i].m_bUse == true)
			{
				if(m_DataList[i].m_iDataID == a_DataID)
				{
				    if (m_DataList[i].m_iCategoryID == a_CategoryID)
				    {
				        ret = i;
				        m_DataList[i].m_iUseCount++;
					    break;
					}
				}
			}
		}
		
		return ret;
	}
	
	private void SetManageData(int a_Index , int a_CategoryID , int a_DataID)
	{
		if(a_Index < 0)
		{
			return;
		}
		
		if(m_DataList[a_Index].m_bUse == true)
		{
			m_DataList[a_Index].m_iDataID 		= a_DataID;
			m_DataList[a_Index].m_iCategoryID 	= a_CategoryID;
		}
	}

	/* ********************************************
		Public Function
		
		[Functional]
		Load
		
		[Getter]
		GetData
		
	******************************************** */
	public int Load(int a_CategoryID , int a_DataID)
	{
		int Index;
		if(a_DataID == 0)
		{
			return -1;
		}
		
		Index = FindManageID( a_CategoryID , a_DataID );
		if(Index == -1)
		{
			Index = UseManageIDCheck();
		
			SetManageData(Index , a_CategoryID , a_DataID);
			
			LoadRequest(a_CategoryID, a_DataID, Index);
		}

		return Index;
	}

	// 優先度付きロード. a_fPriority は非同期ロードの優先度.
	public int Load(int a_CategoryID , int a_DataID , float a_fPriority)
	{
		int Index = Load(a_CategoryID, a_DataID);
		if(Index >= 0 && m_DataList[Index].m_resReq != null)
		{
			m_DataList[Index].m_resReq.priority = (int)a_fPriority;
		}
		return Index;
	}

	// Resources 内のパスを直接ロード.
	public int Load(string a_Path)
	{
		return Load(a_Path, null, false);
	}

	public int Load(string a_Path, string a_AssetName, bool a_bIsAssetBundle, bool a_bIsTable = false)
	{
		int Index;

		Index = UseManageIDCheck();
		
		AssetLoadAsync(a_Path, Index, a_bIsAssetBundle, a_bIsTable, a_AssetName);
		
		return Index;
	}
	
	private void LoadRequest(int a_CategoryID , int a_DataID , int a_Index)
	{
		// ファイルリストがロードされているかチェック.
		if(IsLoadCategoryList(a_CategoryID) == false)
		{
			// ロードされていないならリクエスト.
			RequestLoadCategoryList(a_CategoryID);
		}
		
		// Request Load File.
		AssetLoadAsync(
						// ロードするパスを取得.
						GetFilePath( a_CategoryID , a_DataID) ,
						// 管理IDの設定.
						a_Index , 
						// アセットバンドルフラグ.
	                    IsAssetBundleData(a_CategoryID, a_DataID),
						// テーブルフラグ.
						(a_CategoryID == (int)CDefine.FILE_CATEGORY.kTABLE) ? true : false ,
						// アセット名.
						GetResourceName(a_CategoryID , a_DataID)
		);
	}
	
	// ファイルリストを読み込む
	// 戻り値:ファイルリストが正しく開けたか.
	public bool RequestLoadCategoryList(int a_CategoryID)
	{
		bool get = false;
		
		if(a_CategoryID < m_CategoryList.Length)
		{
			// リストが読み込まれていない場合読み込む.
			if(m_CategoryList[a_CategoryID].m_List == null)
			{
				// ファイルリストのパスを作成して、リクエストをかける.
				m_CategoryList[a_CategoryID] =  
                    PermanenceLoad(GetFilePathFileList(a_CategoryID), IsAssetBundleDataFileList(a_CategoryID), GetResourceNameFileList(a_CategoryID));
			}
			
			// リストが読み込まれているかチェック.
			get = IsLoadCategoryList(a_CategoryID);
		}

		return get;
	}
	
	// ファイルリストがロードされているかチェック.
	// 戻り値:ファイルリストが正しく開けたか.
	public bool IsLoadCategoryList(int a_CategoryID)
	{
		bool get = false;
		
		if(a_CategoryID < m_CategoryList.Length)
		{
			get = (m_CategoryList[a_CategoryID].m_List != null);
		}
		
		return get;
	}
	
	public string GetFilePath(int a_CategoryID , int a_DataID)
	{
		string path = string.Empty;
		
		if(a_CategoryID < m_CategoryList.Length)
		{
			if(m_CategoryList[a_CategoryID].m_List != null)
			{
				string resourceName = string.Empty;
				int readId = a_DataID - 1;
				//ディレクトリ名の取得
				string commonPath = CFileListData.GetCommonPath(m_CategoryList[a_CategoryID].m_List.bytes);

				string direcroryName = CFileListData.GetDirectoryName(m_CategoryList[a_CategoryID].m_List.bytes, readId);

				string basePath = commonPath + direcroryName;

				//アセットバンドルならリソース名に文字列を付加する.
				if (IsAssetBundleData(a_CategoryID, a_DataID))
				{
					basePath = kEXTERNALFILE_DIR + basePath;
					resourceName = CFileListData.GetAssetBundleName(m_CategoryList[a_CategoryID].m_List.bytes, readId);
				}
				else
				{
                    if (a_CategoryID == (int)CDefine.FILE_CATEGORY.kTABLE)
                    {
						basePath = kEXTERNALFILE_DIR + basePath;
                    }
					resourceName = CFileListData.GetResourceName(m_CategoryList[a_CategoryID].m_List.bytes, readId);
				}

				path = basePath + resourceName;
			}
		}
		
		return path;
	}
	
	private string GetFilePathFileList(int a_CategoryID)
	{
		string path = string.Empty;
		string resourceName	= string.Empty;
		//ディレクトリ名の取得
		string commonPath = CFileListData.GetCommonPath(m_InitList.bytes);

		string direcroryName = CFileListData.GetDirectoryName(m_InitList.bytes, a_CategoryID);

		string basePath = commonPath + direcroryName;

		//アセットバンドルならリソース名に文字列を付加する.
		if (IsAssetBundleDataFileList(a_CategoryID))
		{
			path = kEXTERNALFILE_DIR + basePath;
			resourceName = CFileListData.GetAssetBundleName(m_InitList.bytes, a_CategoryID);
		}
		else
		{
			path = basePath;
			resourceName = CFileListData.GetResourceName(m_InitList.bytes, a_CategoryID);
		}

		return path + resourceName;
	}
	
	private string GetResourceName(int a_CategoryID , int a_DataID)
	{
		string name = string.Empty;
		
		if(a_CategoryID < m_CategoryList.Length)
		{
			if(m_CategoryList[a_CategoryID].m_List != null)
			{
				int readId				= a_DataID - 1;
				name = CFileListData.GetResourceName(m_CategoryList[a_CategoryID].m_List.bytes, readId);
			}
		}
		return name;
	}
	
	private string GetResourceNameFileList(int a_CategoryID)
	{
		return CFileListData.GetResourceName(m_InitList.bytes, a_CategoryID);
	}
	
	public bool IsLoadEnd(int a_Index)
	{
		bool end = false;

		if(a_Index >= 0 && a_Index < m_DataList.Length)
		{
			CResourceManager.stDATA Data = m_DataList[a_Index];
			
			if(Data.m_resReq != null)
			{
			    end = Data.m_resReq.isDone;
			}
			else if(Data.m_AssetData.m_AssetReq != null)
			{
			    end = Data.m_AssetData.m_AssetReq.isDone;
			}
			else if(Data.m_TableData != null)
			{
					end = true;
			}
		}
		
		return end;
	}
	
	// 優先度付きロード用. a_fPriority は Load に渡した優先度で、終了判定には影響しない.
	public bool IsLoadEnd(int a_Index, float a_fPriority)
	{
		return IsLoadEnd(a_Index);
	}

	public Object GetData(int a_Index)
	{
		Object ret = null;
	    if (a_Index < 0 || a_Index >= m_DataList.Length)
	    {
	        Debug.LogError("ResourceManager:GetData:a_Index is Incorrect Value.");
	        Debug.LogError("ResourceManager:GetData:a_Index = " + a_Index.ToString());
	        return ret;
	    }
		CResourceManager.stDATA Data = m_DataList[a_Index];
		
		if(Data.m_resReq != null)
		{
		    ret = Data.m_resReq.asset;
		}
		else if(Data.m_AssetData.m_AssetReq != null)
		{
		    ret = Data.m_AssetData.m_AssetReq.asset;
		}
		else if(Data.m_TableData != null)
		{
			Debug.LogError("ResourceManager:GetData:Table Data Access Error.");
		}
		if (ret == null)
		{
            Debug.LogError("ResourceManager:GetData:ret is null.");
            Debug.LogError("ResourceManager:GetData:a_Index = " + a_Index.ToString());
            Debug.LogError("ResourceManager:GetData:CategoryID = " + Data.m_iCategoryID.ToString());
            Debug.LogError("ResourceManager:GetData:DataID = " + Data.m_iDataID.ToString());
		}
		return ret;
	}
	
	public string GetTableData(int a_Index)
	{
		string ret = null;
	    if (a_Index < 0 || a_Index >= m_DataList.Length)
	    {
	        Debug.LogError("ResourceManager:GetTableData:a_Index is Incorrect Value.");
	        Debug.LogError("ResourceManager:GetTableData:a_Index = " + a_Index.ToString());
	        return ret;
	    }
		CResourceManager.stDATA Data = m_DataList[a_Index];
	
		if (Data.m_TableData != null)
		{
			ret = Data.m_TableData;
		}
		else if (Data.m_resReq != null)
		{
			TextAsset textAsset = Data.m_resReq.asset as TextAsset;
			ret = m_Composite.Decrypt(textAsset.bytes);
		}
		else if (Data.m_AssetData.m_AssetReq != null)
		{
			TextAsset textAsset = Data.m_AssetData.m_AssetReq.asset as TextAsset;
			ret = m_Composite.Decrypt(textAsset.bytes);
		}

		if (ret == null)
		{
            Debug.LogError("ResourceManager:GetTableData:ret is null.");
            Debug.LogError("ResourceManager:GetTableData:a_Index = " + a_Index.ToString());
            Debug.LogError("ResourceManager:GetTableData:CategoryID = " + Data.m_iCategoryID.ToString());
            Debug.LogError("ResourceManager:GetTableData:DataID = " + Data.m_iDataID.ToString());
		}
		return ret;
	}
	
	public void Unload(int a_Index)
	{
        if (a_Index < 0)
        {
            Debug.LogError("ResourceManager:Unload a_Index is inValid Value!");
            Debug.LogError("ResourceManager:Unload:a_Index = " + a_Index.ToString());
            return;
        }

	    m_DataList[a_Index].m_iUseCount--;
	    if (m_DataList[a_Index].m_iUseCount > 0)
	    {
	        Debug.LogWarning("Use Data Unload: category:" + m_DataList[a_Index].m_iCategoryID + " id:" + m_DataList[a_Index].m_iDataID);
		    return;
		}
        if (m_DataList[a_Index].m_iUseCount < 0)
        {
            Debug.LogWarning("Unload Data!: category:" + m_DataList[a_Index].m_iCategoryID + " id:" + m_DataList[a_Index].m_iDataID);
        }

		System.Type type;
		
		Object target = null;
		
		if (m_DataList[a_Index].m_resReq != null)
		{
		    target = m_DataList[a_Index].m_resReq.asset;
		}
		else if(m_DataList[a_Index].m_AssetData.m_AssetReq != null &&
		        m_DataList[a_Index].m_AssetData.m_AssetReq.asset != null)
		{
		    target = m_DataList[a_Index].m_AssetData.m_AssetReq.asset;
		}
		
		if(target != null)
		{
			type = target.GetType();
			
			if(type.Name != "GameObject")
			{
				Resources.UnloadAsset(target);
			
				if(m_DataList[a_Index].m_AssetData.m_AssetReq != null &&
				   m_DataList[a_Index].m_AssetData.m_AssetReq.asset != null)
				{
					UnloadAsset( ref m_DataList[a_Index].m_AssetData );
				}
			}
			
		}
		
		m_DataList[a_Index].m_bUse = false;
		m_DataList[a_Index].m_resReq = null;
		m_DataList[a_Index].m_AssetData.m_AssetReq = null;
		m_DataList[a_Index].m_TableData = null;
	}
	
	public void ReleaseDataList()
	{
		for(int i = 0; i < m_CategoryList.Length; i++)
		{
			if(m_CategoryList[i].m_List != null)
			{
				m_CategoryList[i].m_List = null;
				
				if(m_CategoryList[i].m_Bundle != null)
				{
					m_CategoryList[i].m_Bundle.Unload(true);
					m_CategoryList[i].m_Bundle = null;
				}
			}
		}
		Resources.UnloadUnusedAssets();
	}
	
	public void UnloadAll()
	{
        for (int i = 0; i < m_DataRequestMax; i++)
		{
            m_DataList[i].m_iUseCount = 0;
            Unload(i);
		}
	}

	private void UnloadAsset(ref CResourceManager.stASSET_DATA a_data)
	{
		int bundleID = a_data.m_BundleID;
		
		a_data.m_BundleID = -1;
		UnloadAssetBundle(bundleID);
	}
	
	private void UnloadAssetBundle(int a_bundleID)
	{
		bool bIsUnload = true;
		
		CResourceManager.stDATA Data;
		foreach (CResourceManager.stDATA element in m_DataList)
		{
		    Data = element;
			if(a_bundleID == Data.m_AssetData.m_BundleID)
			{
				bIsUnload = false;
				break;
			}
		}
		
		if(bIsUnload == true)
		{
			if(a_bundleID >= 0 && a_bundleID < m_BundleList.Length)
			{
				m_BundleList[a_bundleID].m_Bundle.Unload(true);

				m_BundleList[a_bundleID].m_bUse = false;
				m_BundleList[a_bundleID].m_Bundle = null;
				m_BundleList[a_bundleID].m_BundlePath = string.Empty;
				
				Resources.UnloadUnusedAssets();
			}
		}
	}
	
	private void AssetLoadAsync(string a_filePath , int a_index , bool a_bIsAssetBundle , bool a_bIsTable , string a_assetName = null)
	{
		if(string.IsNullOrEmpty(a_filePath))
		{
			Debug.LogError("ResourceManager:AssetLoadAsync:a_filePath is Empty.");
			return;
		}
	    if (a_index < 0 || a_index >= m_DataList.Length)
	    {
	        Debug.LogError("ResourceManager:AssetLoadAsync:a_index is Incorrect Value.");
	        Debug.LogError("ResourceManager:AssetLoadAsync:a_index = " + a_index.ToString());
	        return;
	    }
		if (a_bIsAssetBundle)
		{
			string bundlepath = ReplaceAssetBundlePath(a_filePath);
			
			int bundleIndex = FindAssetBundle(bundlepath);
			if (bundleIndex == -1)
			{
				bundleIndex = UseManageBundleIDCheck();
				
				if (bundleIndex != -1)
				{
					m_BundleList[bundleIndex].m_BundlePath = bundlepath;
					if (File.Exists(m_BundleList[bundleIndex].m_BundlePath))
					{
						m_BundleList[bundleIndex].m_Bundle = AssetBundle.CreateFromFile(m_BundleList[bundleIndex].m_BundlePath);
					}
					else
					{
						Debug.LogWarning("AssetBundle Not Found:" + m_BundleList[bundleIndex].m_BundlePath);
					}
					if(m_BundleList[bundleIndex].m_Bundle == null)
					{
						Debug.LogError("ResourceManager:AssetLoadAsync is Failed.");
						Debug.LogError("ResourceManager:AssetLoadAsync:a_filePath = " + a_filePath);
						Debug.LogError("ResourceManager:AssetLoadAsync:a_index = " + a_index.ToString());
						Debug.LogError("ResourceManager:AssetLoadAsync:bundlePath = " + bundlepath);
						m_BundleList[bundleIndex].m_bUse = false;
						m_BundleList[bundleIndex].m_BundlePath = string.Empty;
						return;
					}
				}
			}
			
			if(bundleIndex != -1 && a_assetName != null)
			{
				m_DataList[a_index].m_AssetData.m_AssetReq = m_BundleList[bundleIndex].m_Bundle.LoadAssetAsync(a_assetName);
				m_DataList[a_index].m_AssetData.m_BundleID = bundleIndex;
			}
		}
		else if (a_bIsTable)
		{
            this.StartCoroutineAsync(LoadOutSideFile(a_filePath, a_index));
		}
		else
		{
			m_DataList[a_index].m_resReq = Resources.LoadAsync(a_filePath);
		}
	}

	public bool isFileExists(int a_CategoryID, int a_DataID)
	{
		string filePath = GetFilePathFileList(a_CategoryID);
		filePath = ReplaceAssetBundlePath(filePath);
		if (File.Exists(filePath) == false)
		{
			Debug.Log("[isFileExists] CategoryList null::" + filePath);
			return false;
		}

		// ファイルリストのロード.
		bool listLoaded = RequestLoadCategoryList(a_CategoryID);
		if (listLoaded == false)
		{
			return false;
		}

		// ロードしたファイルから、パスを取得する.
		string path = GetFilePath(a_CategoryID, a_DataID);

		// ロードしたファイルから、ファイル名を取得.
		// "アプリのルートパス + ファイル名" で, ファイル有無を調査.
		Debug.Log("[isFileExists] Original FilePath::" + path);
		path = ReplaceAssetBundlePath(path);
		if (File.Exists(path) == false)
		{
			Debug.Log("[isFileExists] File not found::" + path);
			return false;
		}
		Debug.Log("[isFileExists] File found::" + path);
		return true;
	}

	private IEnumerator LoadOutSideFile(string a_filePath, int a_index)
    {
        yield return Ninja.JumpToUnity;

		string file_path = ReplaceTableDataPath(a_filePath);
		byte[] temp = File.ReadAllBytes(file_path);
		m_DataList[a_index].m_TableData = m_Composite.Decrypt(temp);

        yield return Ninja.JumpBack;
    }

	private CResourceManager.stCATEGORY_DATA PermanenceLoad(string a_filePath , bool a_bIsAssetBundle , string a_assetName = null)
	{
	    var categoryData = new CResourceManager.stCATEGORY_DATA();
		categoryData = new CResourceManager.stCATEGORY_DATA();
		if(!string.IsNullOrEmpty(a_filePath))
		{
			if (a_bIsAssetBundle)
			{
				string bundlepath = ReplaceAssetBundlePath(a_filePath);
				if (File.Exists(bundlepath))
				{
					categoryData.m_Bundle = AssetBundle.CreateFromFile(bundlepath);
				}
				else
				{
					Debug.LogWarning("AssetBundle Not Found:" + bundlepath);
				}
				if(categoryData.m_Bundle == null)
				{
					Debug.LogWarning("ResourceManager:PermanenceLoad is Failed:" + a_filePath);
					return categoryData;
				}
				
				if(a_assetName == null)
				{
				    categoryData.m_List = categoryData.m_Bundle.mainAsset as TextAsset;
				}
				else
				{
				    categoryData.m_List = categoryData.m_Bundle.LoadAsset(a_assetName) as TextAsset;
				}
			}
			else
			{
				categoryData.m_List = Resources.Load(a_filePath) as TextAsset;
			}
		}
		else
		{
			Debug.LogError("ResourceManager:PermanenceLoad:a_filePath Is Empty");
		}
		
		return categoryData;
	}
	
	//アセットバンドルかどうかを返す.
	//カテゴリIDとデータIDで引っ張る
	//戻り値:アセットバンドルかどうか
	public bool IsAssetBundleData(int a_CategoryID, int a_DataID)
	{
		bool bAssetBundle = false;
		
		if(a_CategoryID < m_CategoryList.Length)
		{
			int stringId = a_DataID - 1; // 0 - 1 = -1 ではじかれてしまう為、一時的に変数に抜きだす
			
			bAssetBundle = CFileListData.GetAssetBundleName( m_CategoryList[a_CategoryID].m_List.bytes, stringId ) != string.Empty;
		}
		
		return bAssetBundle;
	}
	
	//アセットバンドルかどうかを返す.ファイルリスト用
	//カテゴリIDで引っ張る
	//戻り値:アセットバンドルかどうか
	private bool IsAssetBundleDataFileList(int a_CategoryID)
	{
		bool bAssetBundle = false;
		
		if(a_CategoryID < m_CategoryList.Length)
		{
			bAssetBundle = CFileListData.GetAssetBundleName( m_InitList.bytes, a_CategoryID ) != string.Empty;
		}
		
		return bAssetBundle;
	}

	private string ReplaceAssetBundlePath(string a_path)
	{
		string path = string.Empty;
		string suffix = ".unity3d";

#if UNITY_ANDROID
		suffix = ".android" + suffix;
#endif //UNITY_ANDROID

		path = GetResourceFullPath(a_path) + suffix;

		return path;
	}

	private string ReplaceTableDataPath(string a_path)
	{
		string path = string.Empty;
		string suffix = ".enc";
		
		path = GetResourceFullPath(a_path) + suffix;

		return path;
	}

	public static string GetResourceFullPath(string a_path)
	{
		string path = string.Empty;
		
        // ファイルの保存先ディレクトリ名取得
        path = Application.persistentDataPath + "/" + a_path;
        return path;
	}
}

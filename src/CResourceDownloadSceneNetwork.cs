/// <summary>
/// The download scene's network component. Request sets m_bRequest once and ignores repeat calls,
/// Update defers to the base class, and the scene waits on isRequest.
/// </summary>
public class CResourceDownloadSceneNetwork : CSceneNetworkBase
{
//*****************************************
// メソッド定義
//*****************************************
////////////
// 開始   //
////////////
void Start()
{
}

//////////
// 更新 //
//////////
void Update()
{
	base.Update();
}

//////////////////////////////////////////////////////
//        リクエスト処理                            //
//////////////////////////////////////////////////////
public override void Request(int a_iType)
{
	if(m_bRequest)
		return;

	// 通信許可.
	m_bRequest	= true;
}
}

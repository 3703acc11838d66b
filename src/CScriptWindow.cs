using UnityEngine;

/// <summary>
/// シナリオ用のウィンドウクラス
/// </summary>
public class CScriptWindow
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public CScriptWindow()
    {
        Initialize();
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    private void Initialize()
    {
    }

    /// <summary>
    /// 生成処理
    /// </summary>
    public void Create()
    {

    }

    /// <summary>
    /// 処理を更新する
    /// </summary>
    public void Update(float a_fDeltaTime)
    {

    }
}

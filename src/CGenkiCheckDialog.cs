/*
 * Drives the stamina-check dialog on music select. StartDialogAnim(true) refreshes the drink and
 * star stone counts, shows only the first panel and plays the open animation. OnUseItemCheck or
 * OnUseStoneCheck then plays a transition on animator layer 1 and records a choice. Once that
 * layer-1 clip ends, Update shows one of the four follow-up panels. The use handlers send a
 * stamina heal request and then a player status request through the music select network
 * component. Cancel and both use paths end in DialogEnd, which blocks input while the close
 * animation plays on the base layer.
 */
using UnityEngine;
using System.Collections;

public class CGenkiCheckDialog : MonoBehaviour
{
    // ダイアログアニメーター
    [SerializeField]
    private Animator m_Anim;

    // ダイアログ一つ目
    [SerializeField]
    private GameObject m_GenkiCheck;
    // ダイアログドリンクあり
    [SerializeField]
    private GameObject m_ItemUse;
    // ダイアログドリンクなし
    [SerializeField]
    private GameObject m_ItemNone;
    // ダイアログスターストーン使用
    [SerializeField]
    private GameObject m_StoneUse;
    // 購入画面
    [SerializeField]
    private GameObject m_StoneBuy;

    // ドリンク数UI
    [SerializeField]
    private UILabel[] m_ItemNum;
    // スターストーン数UI
    [SerializeField]
    private UILabel[] m_StoneNum;

    // 選曲画面
    [SerializeField]
    private GameObject m_SelectMain;

    // 元気システム
    [SerializeField]
    private CGenki m_Genki;

    // どのダイアログが起動しているか
    private eCHECK_TYPE m_CheckType;
    // 開いていないとき
    private bool m_isDialog = true;


    // ネットワーク通信中かどうか
    public bool IsNetworkRequest()
    {
        // 選曲ネットワークの取得
        CMusicSelectNetwork SelectNetwork = m_SelectMain.GetComponent<CMusicSelectNetwork>();
        
        // ネットワーク通信中判定
        return SelectNetwork.isRequest();
    }

    // ダイアログのアニメーションスタート
    public void StartDialogAnim( bool a_bIn )
    {
        // ダイアログの開閉
        m_isDialog = !a_bIn;

        // 開き始め
        if( a_bIn == true )
        {   
            // 残り本数を最新に更新
            for(int i = 0;i < m_ItemNum.Length;i++)
            {
                // Every label in the array shows the same drink count, and the stone labels below
                // likewise all show the total star stone count.
                m_ItemNum[i].text = CMonoSingleton < CParamManager >.Instance.m_PlayerParam.GetPlayerParam().drink_num.ToString();
            }

            // 残り本数を最新に更新
            for (int i = 0; i < m_StoneNum.Length; i++)
            {
                m_StoneNum[i].text = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetAllStarStoneNum().ToString();
            }

            // 元気チェック表示
            m_GenkiCheck.SetActive( true );
            // アイテム使用
            m_ItemUse.SetActive( false );
            // アイテム未所持
            m_ItemNone.SetActive( false );
            // ストーン購入
            m_StoneBuy.SetActive( false );
            // ストーン使用
            m_StoneUse.SetActive( false );

            // Resetting the choice stops Update from swapping panels until a new check is made, so
            // reopening the dialog does not bring back the last panel.
            m_CheckType = eCHECK_TYPE.eNONE;
            

            // Default状態へ
            m_Anim.Play("Default", 1);
            // アニメーションスタート
            m_Anim.Play("DialogIn");
        }
        else
        {
            // 閉じる
            m_Anim.Play("DialogOut");
        }

    }
    
    // アイテム使用確認
    public void OnUseItemCheck()
    {
        // 所持チェック
        int item_num = CMonoSingleton < CParamManager >.Instance.m_PlayerParam.GetPlayerParam().drink_num;

        // 所持なし
        if( item_num <= 0 )
        {

            // アニメーションスタート
            m_Anim.Play("ToItemNone", 1);
            // アイテム未所持
            m_CheckType = eCHECK_TYPE.eNONE_ITEM;
        }
        else
        {
            // アニメーションスタート
            m_Anim.Play("ToItemUse", 1);
            // アイテム使用
            m_CheckType = eCHECK_TYPE.eUSE_ITEM;
        }
    }

    // スターストーン使用確認
    public void OnUseStoneCheck()
    {
        // 所持チェック
        int item_num = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetAllStarStoneNum();

        // 所持なし
        if ( item_num <= 0)
        {
            // アニメーションスタート
            m_Anim.Play("ToStoneBuy", 1);
            // ストーン購入
            m_CheckType = eCHECK_TYPE.eBUY_STONE;
        }
        else
        {
            // アニメーションスタート
            m_Anim.Play("ToStoneUse", 1);
            // ストーン使用
            m_CheckType = eCHECK_TYPE.eUSE_STONE;

        }
    }

    /// <summary>
    /// Acts only after a choice has been recorded. It never resets m_CheckType, so after the
    /// layer-1 clip ends it applies the same panel state again on every later frame until the
    /// dialog is reopened.
    /// </summary>
    void Update()
    {
        if (m_CheckType == eCHECK_TYPE.eNONE)
        {
            return;
        }

        // normalizedTime reaches 1.0 once the current layer-1 state has played through once; at
        // 0.5 it is halfway, so nothing changes yet.
        bool endFlag = false;

        // 再生が終了したかをチェックします
        if (this.m_Anim.GetCurrentAnimatorStateInfo(1).normalizedTime >= 1.0f)
        {
            // アニメーション終了
            endFlag = true;
        }

        // アニメーション中
        if( endFlag == false )
        {
            return;
        }

        // Each case activates one panel and deactivates the other four, including the first check
        // panel, so only the panel for the recorded choice stays visible.
        switch( m_CheckType )
        {
            case eCHECK_TYPE.eNONE_ITEM:
                {
                    // 元気チェック表示
                    m_GenkiCheck.SetActive( false );
                    // アイテム使用
                    m_ItemUse.SetActive( false );
                    // アイテム未所持
                    m_ItemNone.SetActive( true );
                    // ストーン購入
                    m_StoneBuy.SetActive(false);
                    // ストーン使用
                    m_StoneUse.SetActive(false);
                }
                break;

            case eCHECK_TYPE.eUSE_ITEM:
                {
                    // 元気チェック表示
                    m_GenkiCheck.SetActive(false);
                    // アイテム使用
                    m_ItemUse.SetActive(true);
                    // アイテム未所持
                    m_ItemNone.SetActive(false);
                    // ストーン購入
                    m_StoneBuy.SetActive(false);
                    // ストーン使用
                    m_StoneUse.SetActive(false);
                }
                break;

            case eCHECK_TYPE.eBUY_STONE:
                {
                    // 元気チェック表示
                    m_GenkiCheck.SetActive(false);
                    // アイテム使用
                    m_ItemUse.SetActive(false);
                    // アイテム未所持
                    m_ItemNone.SetActive(false);
                    // ストーン購入
                    m_StoneBuy.SetActive(true);
                    // ストーン使用
                    m_StoneUse.SetActive(false);
                }
                break;
            case eCHECK_TYPE.eUSE_STONE:
                {
                    // 元気チェック表示
                    m_GenkiCheck.SetActive(false);
                    // アイテム使用
                    m_ItemUse.SetActive(false);
                    // アイテム未所持
                    m_ItemNone.SetActive(false);
                    // ストーン購入
                    m_StoneBuy.SetActive(false);
                    // ストーン使用
                    m_StoneUse.SetActive(true);
                }
                break;
        }
        
    }

    // シーン切替
    public void OnUseItem()
    {
        StartCoroutine(EmuUseItem());
    }

    /// <summary>
    /// Coroutine behind OnUseItem. The control mask goes on first so no other input arrives while
    /// the requests run, and DialogEnd turns it off at the end.
    /// </summary>
    IEnumerator EmuUseItem()
    {
        CMonoSingleton < CControlMask >.Instance.SetActive( true );

        // 選曲ネットワークの取得
        CMusicSelectNetwork SelectNetwork = m_SelectMain.GetComponent<CMusicSelectNetwork>();

        CAsGetNowPlayerStatusAll playerParam = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam();


        // 元気回復に必要なパラメータを渡す
        SelectNetwork.SetHealStaminaCharacterID( playerParam.usr_character_id_main );
        // This flag is the only difference from EmuUseStone: 0 here and 1 there.
        SelectNetwork.SetHealStaminaUseStone( 0 );

        // 元気回復リクエスト
        SelectNetwork.Request( 1 );

        // The first yield makes at least one frame pass before isRequest is polled, and the loop
        // then waits until the heal request is no longer in progress.
        yield return 0;

        while (SelectNetwork.isRequest())
        {
            yield return 0;
        }

        // プレイヤー情報取得
        SelectNetwork.Request(3);

        // Request type 3 is sent only after the heal request has finished, so the two requests
        // never overlap.
        yield return 0;
        while (SelectNetwork.isRequest())
        {
            yield return 0;
        }

        // ダイアログを消しながら終了
        yield return StartCoroutine( DialogEnd() );
    }

    // スターストーン使用で元気回復
    public void OnUseStone()
    {

        StartCoroutine(EmuUseStone());
    }


    IEnumerator EmuUseStone()
    {
        CMonoSingleton < CControlMask >.Instance.SetActive( true );

        // 選曲ネットワークの取得
        CMusicSelectNetwork SelectNetwork = m_SelectMain.GetComponent<CMusicSelectNetwork>();

        CAsGetNowPlayerStatusAll playerParam = CMonoSingleton<CParamManager>.Instance.m_PlayerParam.GetPlayerParam();


        // 元気回復に必要なパラメータを渡す
        SelectNetwork.SetHealStaminaCharacterID( playerParam.usr_character_id_main );
        SelectNetwork.SetHealStaminaUseStone( 1 );

        // 元気回復リクエスト
        SelectNetwork.Request( 1 );

        yield return 0;

        while (SelectNetwork.isRequest())
        {
            yield return 0;
        }

        // プレイヤー情報取得
        SelectNetwork.Request(3);

        yield return 0;
        while (SelectNetwork.isRequest())
        {
            yield return 0;
        }

        // ダイアログを消しながら終了
        yield return StartCoroutine( DialogEnd() );
    }


    // ストーン購入
    public void OnBuyStone()
    {
        // Starts the close animation without waiting for it; the shop scene is requested right
        // after, with music select set as the scene to return to.
        StartDialogAnim(false);

        // ショップ画面のパラメータ設定
        CShop.CShopCreateParam param = new CShop.CShopCreateParam();

        // 戻るシーンID
        param.m_iBackSceneID = (int)CSceneList.eSCENE.eMUSIC_SELECT;


        // ショップへ遷移
        CMonoSingleton<CSceneManager>.Instance.ChangeScene((int)CSceneList.eSCENE.eSHOP, param);
    }


    // キャンセル
    public void OnCancelCheck()
    {
        StartCoroutine( DialogEnd() );
    }

    /// <summary>
    /// Shared ending for cancel and both use paths. It masks input, starts the close animation,
    /// polls base layer 0 each frame and removes the mask once that clip has ended.
    /// </summary>
    IEnumerator DialogEnd()
    {
        CMonoSingleton < CControlMask >.Instance.SetActive( true );

        // ダイアログを消す
        StartDialogAnim(false);
        // Skipping a frame lets the animator enter the DialogOut state before its normalizedTime
        // is read; otherwise the previous, already finished state could end the wait at once.
        yield return null;

        // Waits until the base layer animation has finished.
        while (!IsEndAnimation())
        {
            yield return null;
        }

        CMonoSingleton < CControlMask >.Instance.SetActive( false );
    }

    /// <summary>
    /// Returns true once base layer playback is complete.
    /// </summary>
    private bool IsEndAnimation()
    {
        // Reads layer 0, where open and close play, whereas Update reads layer 1, where the panel
        // transitions play.
        bool endFlag = false;

        // 再生が終了したかをチェックします
        if (this.m_Anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
        {
            // アニメーション終了
            endFlag = true;
        }

        return endFlag;
    }


    // ダイアログのチェック種類
    private enum eCHECK_TYPE
    {
        /// <summary>
        /// The values only name which panel Update should show; eNONE means no choice has been made
        /// since the dialog opened.
        /// </summary>
        eNONE           = 0,
        eNONE_ITEM      = 1,
        eUSE_ITEM       = 2,
        eUSE_STONE      = 3,
        eBUY_STONE      = 4,

    }

}

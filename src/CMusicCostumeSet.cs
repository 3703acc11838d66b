/*
 * Fills the costume set selection panel beside the chosen song. CostumeIconSetup clones the
 * template icon once per costume set into a grid, loads each set's body costume icon and places
 * the cursor on the idol's current set. Touching an icon moves the cursor, updates the right
 * window and records that set's number. Update refreshes the song's level, high score, stamina
 * cost, difficulty, style, title and genre every frame from the selected music data.
 * ChangeCostumeSet returns the recorded set number.
 */
using UnityEngine;

public class CMusicCostumeSet : MonoBehaviour
{
    [SerializeField]
    private UISprite m_WindowSpr;           // 右側UI背景画像
    [SerializeField]
    private UILabel m_GenkiValue;           // 元気使用量
    [SerializeField]
    private UISprite m_StyleUI;             // スタイルバナー
    [SerializeField]
    private UISprite m_DifficultyUI;        // 難易度バナー
    [SerializeField]
    private Animator m_Animtor;             // アニメーター

    [SerializeField]
    private UILabel m_MusicGenre;
    [SerializeField]
    private UISprite m_MusicGenreIcon;
    [SerializeField]
    private UILabel m_MusicTitle;
    [SerializeField]
    private CMusicLevel m_MusicLevel;       // 楽曲レベル
    [SerializeField]
    private CMusicHiScore m_MusicHiScore;   // 楽曲ハイスコア

    [SerializeField]
    private CCostumeSetIcon m_CostumeSetIcon;
    [SerializeField]
    private GameObject m_CostumeSetRoot;
    [SerializeField]
    GameObject m_SelectCursor;

    /// <summary>
    /// Holds a wear set number, taken either from the idol's wear_set_num or from a touched icon's
    /// m_CostumeIndex; CostumeIconSetup compares it with the loop index to place the cursor.
    /// </summary>
    int m_SelectIndex;

    [SerializeField]
    CMusicSelectRightWindow m_RightWindow;

    // イベント時の値を指定
    public void EventSetup()
    {
        m_WindowSpr.spriteName = "tex_02acti_sel_win_02";
    }

    // 衣装セット選択画面用の表示
    public void CostumeIconSetup()
    {
        // 衣装セットの最大数を取得
        int costume_set_Max = CMonoSingleton < CParamManager >.Instance.m_CostumeParam.GetCostumeSetMax();

        // Icons are built only once: if the root already has children, a later call returns
        // without rebuilding, moving the cursor or updating the right window.
        if (m_CostumeSetRoot.transform.childCount != 0)
        {
            return;
        }

        // 選択されているセットを取得
        m_SelectIndex = CMonoSingleton < CParamManager >.Instance.m_IdolParam.GetSelectIdolParam().wear_set_num;

        for ( int i = 0; i < costume_set_Max; i++ )
        {
            // パーツの複製
            GameObject obj = Instantiate( m_CostumeSetIcon.gameObject ) as GameObject;
            CCostumeSetIcon costume_set_icon = obj.GetComponent < CCostumeSetIcon >();
            costume_set_icon.transform.parent = m_CostumeSetRoot.transform;
            costume_set_icon.transform.localPosition = Vector3.zero;
            costume_set_icon.transform.localRotation = Quaternion.identity;
            costume_set_icon.transform.localScale = Vector3.one;
            // アクティブ化
            costume_set_icon.gameObject.SetActive( true );

            // 位置をリセット
            const int KOSTUME_DIST_X = 114;
            const int KOSTUME_DIST_Y = -114;

            Vector3 pos = new Vector3();
            // Three icons per row, 114 units apart, with rows going downward; for example, i = 4
            // gives column 1 and row 1, so the position is (114, -114).
            pos.x = 0 + ( KOSTUME_DIST_X * ( i % 3 ) );
            pos.y = 0 + ( KOSTUME_DIST_Y * ( i / 3 ) );
            pos.z = 0.0f;
            costume_set_icon.transform.localPosition = pos;

            // 衣装IDの取得
            CAsWearSet wear = CMonoSingleton < CParamManager >.Instance.m_CostumeParam.GetCostumeSetParameter(i);
            // m_CostumeIndex stores the set's own number. The costume image below is set only
            // while the icon is active in the hierarchy, because ChangeIcon starts a coroutine,
            // which an inactive object cannot run.
            costume_set_icon.m_CostumeIndex = wear.num;

            // アクティブならアイコン変更
            if (costume_set_icon.gameObject.activeInHierarchy == true)
            {      
                // アイコンの差し替え
                costume_set_icon.ChangeIcon(CMonoSingleton < CParamManager >.Instance.m_CostumeParam.GetCostumeParameter( wear.usr_wear_id_list[(int)CCharacterBase.CSetupParameter.eResourceType.eRT_BODY] ), wear.favorite_state);
            }

            // セットで選択されている衣装にカーソルを設定
            if( i == m_SelectIndex )
            {
                m_SelectCursor.transform.localPosition = costume_set_icon.transform.localPosition;
            }
        }

        // ステータス情報追加
        m_RightWindow.SetParameter( m_SelectIndex );
    }

	void Update ()
	{
        // Runs every frame, so the labels follow any change to the selected music without a
        // separate refresh call.
        ChangeMusicInfo();
    }

    // 衣装セットをタッチしたときの反応
    public void OnCotumeIcon(CCostumeSetIcon a_Obj)
    {
        // 選択カーソルを移動
        m_SelectCursor.transform.localPosition = a_Obj.transform.localPosition;

        // ステータス情報追加
        m_RightWindow.SetParameter( a_Obj.m_CostumeIndex );

        // 選択中のインデックスを保存
        m_SelectIndex = a_Obj.m_CostumeIndex;
    }

    private void ChangeMusicInfo()
    {
        // 楽曲情報の取得
        CMusicListParam.CMusicData music_param = CMonoSingleton < CParamManager >.Instance.m_MusicListParam.GetMusicSelectParam();

        if (music_param == null)
        {
            Debug.LogError( "Not stMusicData!" );
        }
        else
        {
            m_MusicLevel.SetLevel(music_param.m_Level);
            m_MusicHiScore.SetScore(music_param.m_HiScore);

            m_GenkiValue.text = music_param.m_UseGenki.ToString();

            string[] def_tex = 
            {
                string.Empty,
                "tex_02acti_def_05easy_02",
                "tex_02acti_def_06normal_02",
                "tex_02acti_def_07hard_02",
                "tex_02acti_def_08expert_02",
                "tex_02acti_def_09special_02",
            };
            // The difficulty id indexes the table directly, so id 1 picks the first name and id 0
            // gives an empty sprite name; valid ids run from 0 to 5.
            m_DifficultyUI.spriteName = def_tex[music_param.m_Difficulty];

            // STYLE
            string[] style_tex = 
            {
                string.Empty,
                "tex_02acti_msel_02dd_02",
                "tex_02acti_msel_03ss_02",
            };
            // Style ids 1 and 2 pick the two banners, and id 0 gives an empty sprite name.
            m_StyleUI.spriteName = style_tex[music_param.m_Style];

            m_MusicTitle.text = music_param.m_Title;
            m_MusicGenre.text = music_param.m_Genre;
            m_MusicGenreIcon.spriteName = "tex_03mana_att0" + music_param.m_GenreID;
        }
    }

    // アニメーションで登場
    public void PlayInAnim()
    {
        // 登場
        m_Animtor.Play("CostumeSetIn");
    }

    // アニメーションで退場
    public void PlayOutAnim()
    {
        // 退場
        m_Animtor.Play("CostumeSetOut");
    }

    // アニメーション再生中だった場合true
    public bool IsPlayAnim()
    {
        // Returns true once base layer playback has reached normalizedTime 1.0 and false while the
        // clip is still running.
        bool endFlag = false;

        // 再生が終了したかをチェックします
        if (this.m_Animtor.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
        {
            // アニメーション終了
            endFlag = true;
        }

        return endFlag;
    }

    // 変更する衣装セット
    public int ChangeCostumeSet()
    {
        return  m_SelectIndex;
    }
}

/*
 * Base behaviour for one note object. Awake caches the note's Animator and the CJudge found on the
 * object named MainObj. Each frame, while the note is active, has note data and is not paused,
 * Update reads the judge frame, calls the PrevGoodOver hook once that frame is past the note's
 * limit, and runs the OnUpdate hook; in style 2 it also hides the object when its judge animation
 * finishes. Pause stores the flag and applies it through OnPause. The miss path stops movement,
 * reports a judgement and saves a CNoteParameter that MakeNoteData builds from the input point
 * given by GetInputPosition.
 */
using UnityEngine;

//-----------------------------------------------------------------------------
/// @brief ノート基底クラス内各メンバ変数を設定する
/// @file  CNoteButton.cs
/// @note
///   ノートのオブジェクトに必須のアタッチしているスクリプト
///   Componentのパラメータ登録などで他クラスのComponentGet Addしているため、Prefabから別クラスのAwakeが呼ばれるタイミングによっては他クラス生成がNullに思える
//-----------------------------------------------------------------------------
public class CNoteButton : MonoBehaviour
{
    //!< 楽曲ノーツデータ
    public CNoteData m_NoteData;

    //!< ノートオブジェクトのアニメーター
    public Animator m_Anim;

    //!< ゲーム画面タッチ判定用のBox2Dコライダ
    public BoxCollider2D m_Collider;

    //!< ゲームジャッジマネージャ
    public CJudge m_Judge;

    //!< ヒットしたときプラスエフェクト
    public UISprite[] m_HitUISpr;

    //!< リプレイで使用するマーカー
    [HideInInspector]
    public int m_MarkerIndex;

    //!< ノートのタイプ(Tap,Flint,Hold,Slide)
    [HideInInspector]
    public int m_NoteTypeIndex;


    //!< ポーズ中か
    protected bool m_bPause;

    //!< 判定結果
    public int m_judge_result;

    //!< 判定スコア
    public float m_judge_score;

    //!< 判定時のコンボ数
    public int m_judge_combo;

    //!< 移動中か
    public bool m_bMove = true;

    //!< 初期化
    private void Awake()
    {
	// If no object named MainObj exists, Find returns null and the GetComponent call throws, so
	// every note needs that object in the scene before it wakes.
	m_Anim = gameObject.GetComponent<Animator>();
	m_Judge = GameObject.Find( "MainObj" ).GetComponent<CJudge>();
    }

    /// @brief ノート更新
    private void Update()
    {
	// The three early returns skip both the overrun check and the OnUpdate hook, so a paused note
	// or a note without data does nothing in this method.
	if( !this.gameObject.activeSelf ) 
	{
		return;
	}

	if( m_NoteData == null ) 
	{
		return;
	}
	if( m_bPause ) 
	{
		return;
	}

	int frame = m_Judge.GetFrame();

	// @note
	//   押しっぱなしでも判定消えるように修正
	if( m_NoteData.m_PressFrameList[ 1, 2 ] < frame ) 
	{
		// The condition stays true on every later frame, so PrevGoodOver is called repeatedly
		// unless an override pauses or deactivates the note.
		PrevGoodOver();
	}

	// @note
	///  継承した各アニメーターの更新
	OnUpdate();

	// This runs after OnUpdate, so a derived animator update in the same frame can already finish
	// the judge motion.
	if( IsJudgeMotionEnd() ) 
	{
		CMusicListParam.CMusicData list_data = CMonoSingleton<CParamManager>.Instance.m_MusicListParam.GetMusicSelectParam();
		// Only style 2 deactivates the note here; other styles leave the object visible after
		// judging.
		if( list_data.m_Style == 2 ) 
		{
			gameObject.SetActive( false );
		}
	}
    }

    //---------------------------------------------------------------------

    //!< 継承した物が更新
    protected virtual void PrevGoodOver()
    {
    }

    //---------------------------------------------------------------------

    //!< 継承した物が更新
    protected virtual void OnUpdate()
    {
    }

    //---------------------------------------------------------------------

    //!< 継承した物がポーズ
    protected virtual void OnPause()
    {
	// Animator.speed 0 freezes the animation in place and 1 resumes it at normal rate; an override
	// that skips this base call leaves the animator running.
	if( m_bPause ) 
	{
		m_Anim.speed = 0.0f;
	}else{
		m_Anim.speed = 1.0f;
	}
    }

    //---------------------------------------------------------------------

    //!< ポーズのオンとオフの切り替え
    public void Pause( bool a_bPause )
    {
	m_bPause = a_bPause;
	OnPause();
    }

    //---------------------------------------------------------------------

    // シーソー専用でダサダサ
    public void SSMoveEnd()
    {
	    // Disables every TweenPosition on the note and its children, which stops its movement at
	    // the current position.
	    TweenPosition[] tween = gameObject.GetComponentsInChildren<TweenPosition>();
	    for( int i = 0; i < tween.Length; i++ )
	    {
		    tween[i].enabled = false;
	    }

    }

    //---------------------------------------------------------------------

    //!< ミス判定
    public void OnMissJudge( CNoteButton a_Object )
    {
    	// Type 0 is the value passed to the judge for a miss.
    	int type = 0;

        // @note
        // ミスの判定を登録したので判定を上書きします
        m_Judge.Judge( type, a_Object );
	SSMoveEnd();
	Debug.Log( "OnMissJudge" );
	// Saves the current judge frame with pressed false and miss true, so MakeNoteData moves the
	// stored point off screen.
	SetParameter( m_Judge.GetFrame(), false, true );
		    
    }

    //---------------------------------------------------------------------

    //!< ノート毎のパラメータを保存
    // @parma a_Pless 押したか
    // @parma a_Miss もしかしてMissかい
    protected void SetParameter( int a_frame, bool a_Press, bool a_Miss = false )
    {
        // Each call appends one entry to the saved input list, so repeated misses or presses on
        // the same note produce several entries.
        CMusicParameter param = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>( CSaveDataManager.eDATA_TYPE.eMUSIC_DATA );
        CNoteParameter note_param = MakeNoteData( a_frame, a_Press, a_Miss );
        param.input_data.Add( note_param );

        // The debug line is written only when the animator's Judge or Miss bool is set, and
        // JudgeStr is indexed by m_judge_result, which must therefore be a valid index.
        if( m_Anim.GetBool("Judge") || m_Anim.GetBool("Miss") )
    	{
    		// @note
    		//   専用デバッグクラス
    		string log = "";
            log += this.gameObject.name;
    		log += "," + a_frame;                   // ノーツアニメーションフレーム
    		log += "," + note_param.Frame;          // オフセットを引いたフレーム数
	        log += "," + note_param.PosX;           // タップの座標X
    		log += "," + note_param.PosY;           // タップの座標Y
		log += "," + m_Judge.JudgeStr[ m_judge_result ];	// 判定結果
    		log += "," + m_judge_score;
           	log += "," + m_judge_combo;
            CMonoSingleton<CMusicNoteDebug>.Instance.Log( log, m_judge_result );
    	}
    }

    //---------------------------------------------------------------------

    //!< ノートパラメータを送る
    public CNoteParameter MakeNoteData( int a_frame, bool a_Press, bool a_Miss = false )
    {
    	CNoteParameter note_param = new CNoteParameter();
    	    	    	
    	// @note
    	///  他社UIを座標を計算する(ノートの座標)
    	int sw = Screen.width;
        int sh = Screen.height;
        // Swapping makes sw the longer side, so the ratios are the same in portrait and landscape;
        // for example 640 by 1136 becomes 1136 by 640.
        if( sw < sh ) 
    	{
    		sw = Screen.height;
    		sh = Screen.width;
    	}

        float r_width = 1136.0f/sw;
        float r_height = 640.0f/sh;

        Vector2 in_pos = GetInputPosition();

        Vector2 pos;
        // The point is mirrored and then scaled: with sw 2272 and an input x of 272, pos.x is
        // (2272 - 272) * 0.5 = 1000.
        pos.x = ( sw - in_pos.x ) * r_width;
        pos.y = ( sh - in_pos.y ) * r_height;
        
        // @note
        ///  ミスした場合のみ画面外に飛ばす
        if( a_Miss ) 
        {
		// 画面外誤魔化し(ふりとか正解とかが多いので触らない)
	        pos.x =  -sw;
	        // The miss point uses raw negative screen sizes, not scaled values, so it always lies
	        // outside the mapped area.
	        pos.y =  -sh;
	    }

    	note_param.name = this.gameObject.name;					// ノーツのオブジェクト名
    	note_param.type = m_NoteTypeIndex;						// どのタイプか
    	// The offset frame is subtracted here, so the saved Frame is the animation frame minus
    	// m_Judge.m_OffsetFrame.
    	note_param.Frame = a_frame - m_Judge.m_OffsetFrame;		// 細かくは後から判定しなおしする時の目安
	    note_param.PosX = pos.x;								// タップした座標
	    note_param.PosY = pos.y;

        note_param.IsPress = a_Press;					// 連打中かのフラグ

        return note_param;
    }

    //---------------------------------------------------------------------

    //!< 入力座標を取得
    protected Vector2 GetInputPosition()
    {
    	///  他社UIを座標を計算する
    	int sw = Screen.width;
        int sh = Screen.height;

        if( sw < sh ) 
    	{
    		sw = Screen.height;
    		sh = Screen.width;
    	}

        float r_width = 1136.0f/sw;
        float r_height = 640.0f/sh;

	{
            Vector2 pos;
        
            // @note
            //   マウス対応出来てないと思うので注意
            pos = new Vector2();
            // The mouse position is the default result and is only replaced when a touch falls
            // inside this note's box.
            pos.x = Input.mousePosition.x;
            pos.y = Input.mousePosition.y;

    		// Iphone用 
    		for( int cnt = 0; cnt < Input.touchCount; cnt++ )
    		{
    			
  	      		Vector2 pos2 = new Vector2( (float)( sw - Input.touches[cnt].position.x ) * r_width, (float)( sh - Input.touches[cnt].position.y ) * r_height);

        
				// @note
                ///  在籍した時だけ判定状況を更新する
                Vector3 collider_pos = new Vector3( ((float)sw/2) * r_width - this.transform.localPosition.x, ((float)sh/2) * r_height - this.transform.localPosition.y, 0 );
    	        Vector3 size = new Vector3( 150,150,0 );

    	        if( ( pos2.x >= collider_pos.x - size.x && pos2.y >= collider_pos.y - size.y && pos2.x <= collider_pos.x + size.x && pos2.y <= collider_pos.y + size.y ) )
    	        {
    				// The raw touch position is returned rather than pos2, because MakeNoteData
    				// does its own mirroring and scaling.
    				pos.x = Input.touches[cnt].position.x;
    	            pos.y = Input.touches[cnt].position.y;
    	            break;
    	        }
    	    }
    	    // The loop breaks at the first touch inside the box; if no touch matches, the mouse
    	    // position is returned.
    	    return pos;
    	}

    }

    //---------------------------------------------------------------------

    // 判定モーションが終了しているのを検知
    public bool IsJudgeMotionEnd()
    {
    	bool return_flg = false;

        int index = m_Anim.GetLayerIndex( "Judge Layer" );
        AnimatorStateInfo info = m_Anim.GetCurrentAnimatorStateInfo( index );
        
        // Judgeしたかどうか
        if( info.IsTag( "Judge" ) && info.normalizedTime >= 1.0f) 
        {
            return_flg = true;
        }

        return return_flg;

    }

}

/*
 * Moves notes from start points to end points in step with the BGM. Setup calls SetPlaceParameter
 * for the positions, the reachable ends of each start and empty claim lists, then SetNoteParameter
 * once per note and SetEndNote for the end markers. CalcStart enables Update, which reads the BGM
 * time each frame and launches every waiting note one second before its just time. Each launch is
 * a one-second TweenPosition to an end chosen by EndID or by pattern, the note's claim on that end
 * is recorded in m_EndData, and the claim is released once the note object is deactivated.
 * SaveSSNoteAnim and LoadSSNoteAnim store and restore per-note state by list position, and
 * PauseNoteAnim freezes or resumes notes that are moving.
 */
using UnityEngine;
using System.Collections.Generic;

public class CSSNoteAnim : MonoBehaviour
{
    /// <summary>
    /// Indexed by start (group) index; each entry's group list holds only its own id.
    /// </summary>
    private stPosData[] m_StartPos;

    /// <summary>
    /// Indexed by end index; each entry's group list collects the ids of the starts that can reach
    /// an end sharing this end's id.
    /// </summary>
    private stPosData[] m_EndPos;
    private UISprite[] m_EndIcon;

    /// <summary>
    /// Looked up lazily in CalcStart and LoadSSNoteAnim; Update relies on CalcStart having filled
    /// it.
    /// </summary>
    private CJudge m_Judge;

    /// <summary>
    /// The elements are structs, so every change is written back through m_NoteList[i] = note.
    /// </summary>
    private List<stNoteData> m_NoteList = new List<stNoteData>();

    /// <summary>
    /// For each start, the end indices its notes may travel to.
    /// </summary>
    private int[][] m_EndGroupIndex;
    /// <summary>
    /// For each start, the last end index chosen; pattern 1 reuses it and pattern 2 avoids it.
    /// </summary>
    private int[] m_PrevIndex;
    private bool m_bCalc = false;
    private bool m_bPause = false;
    private float m_NowTime;

    /// <summary>
    /// A note's claim on an end; claims are compared by value when they are removed and when they
    /// are checked in NoteCommonErrorCheck.
    /// </summary>
    public struct stEndData
    {
        public int m_Index;
        public int m_NoteType;
        public int m_JustFrame;
    }

    /// <summary>
    /// For each end, the claims of notes currently heading to or sitting at it.
    /// </summary>
    private List<stEndData>[] m_EndData;

    // ノート情報を取得するためにノートオブジェクトを取得
    public void SetNoteParameter( CNoteAnalyze a_NoteAnalyzeData, CNoteButton a_Obj )
    {
        stNoteData note = new stNoteData();
        // The note starts hidden with both flags false, so Update treats it as waiting until its
        // launch time.
        note.m_Obj = ((Component)a_Obj).gameObject;
	    // ジャッジフレームにしておかないと最後のノートは消えるが判定線真ん中で止まる
        note.m_JustFrme = a_Obj.m_NoteData.m_StartJustFrame;
        note.m_GroupID = a_Obj.m_NoteData.m_GroupID;
        note.m_PatternID = a_Obj.m_NoteData.m_PatternID;
        note.m_EndID = a_Obj.m_NoteData.m_EndID;
        note.m_Type = a_Obj.m_NoteData.m_type;
        note.m_Obj.SetActive(false);
        note.m_bEnd = false;
        note.m_bMove = false;
        m_NoteList.Add(note);
    }

    public void SetPlaceParameter(CPlaceAnalyze a_PlaceAnalyzeData)
    {
        // Start i reads note_pos[i] and id[i], while end i reads index start_num + i; with 2
        // starts, end 0 uses note_pos[2].
        m_StartPos = new stPosData[a_PlaceAnalyzeData.m_Place.start_num];
        m_EndPos = new stPosData[a_PlaceAnalyzeData.m_Place.end_num];
        for (int i = 0; i < a_PlaceAnalyzeData.m_Place.start_num; i++)
        {
            m_StartPos[i].m_Pos.Set(a_PlaceAnalyzeData.m_Place.note_pos[i].x, a_PlaceAnalyzeData.m_Place.note_pos[i].y);
            m_StartPos[i].m_GroupID = new List<int>();
            m_StartPos[i].m_GroupID.Add(a_PlaceAnalyzeData.m_Place.id[i]);
            m_StartPos[i].m_ID = a_PlaceAnalyzeData.m_Place.id[i];
        }


        for( int i = 0; i < a_PlaceAnalyzeData.m_Place.end_num; i++ )
        {
	    int index = a_PlaceAnalyzeData.m_Place.start_num + i;
	    m_EndPos[i].m_Pos.Set(a_PlaceAnalyzeData.m_Place.note_pos[index].x, a_PlaceAnalyzeData.m_Place.note_pos[index].y);

            m_EndPos[i].m_GroupID = new List<int>();

            for (int k = 0; k < a_PlaceAnalyzeData.m_Place.start_num; k++)
            {
               for (int j = 0; j < a_PlaceAnalyzeData.m_Place.child_index[k].Length; j++)
               {
		   // child_index holds end indices, so start_num is added to reach the id table; a start
		   // can be added more than once when several of its children share this end's id.
		   int target_index = a_PlaceAnalyzeData.m_Place.child_index[k][j] + a_PlaceAnalyzeData.m_Place.start_num;

                   if( a_PlaceAnalyzeData.m_Place.id[index] == a_PlaceAnalyzeData.m_Place.id[target_index] )
		   {
			m_EndPos[ i ].m_GroupID.Add( a_PlaceAnalyzeData.m_Place.id[ k ] );
		   }
                }
            }

	    m_EndPos[ i ].m_ID = a_PlaceAnalyzeData.m_Place.id[ index ];

        }
        // The array starts zero-filled, so a pattern 1 note launched before any other note of its
        // group goes to end 0.
        m_PrevIndex = new int[a_PlaceAnalyzeData.m_Place.start_num];
        m_EndGroupIndex = new int[a_PlaceAnalyzeData.m_Place.start_num][];
        for (int i = 0; i < a_PlaceAnalyzeData.m_Place.start_num; i++)
        {
            m_EndGroupIndex[i] = new int[a_PlaceAnalyzeData.m_Place.child_num[i]];
	    for (int j = 0; j < a_PlaceAnalyzeData.m_Place.child_num[i]; j++)
            {
		    m_EndGroupIndex[i][j] = a_PlaceAnalyzeData.m_Place.child_index[i][j];
            }

        }

        // One empty claim list per end; SetPlaceParameter must run before Update or
        // NoteCommonErrorCheck.
        m_EndData = new List<stEndData>[a_PlaceAnalyzeData.m_Place.end_num];
        for (int i = 0; i < a_PlaceAnalyzeData.m_Place.end_num; i++)
        {
            m_EndData[i] = new List<stEndData>();
        }
    }

    public void SetEndNote(GameObject a_Object, GameObject a_Parent)
    {
        // Needs m_EndPos from SetPlaceParameter; each call creates a new set of markers and
        // replaces the array.
        m_EndIcon = new UISprite[m_EndPos.Length];
        for (int i = 0; i < m_EndPos.Length; i++)
        {
            GameObject obj = GameObject.Instantiate<GameObject>(a_Object);
            obj.transform.parent = a_Parent.transform;
            Vector3 vec;
            vec = new Vector3();
            vec.Set(m_EndPos[i].m_Pos.x, m_EndPos[i].m_Pos.y, 0);
            obj.transform.localPosition = vec;
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localScale = Vector3.one;
            m_EndIcon[i] = obj.GetComponent<UISprite>();
            m_EndIcon[i].depth = 0;
            

        }
    }

    public void CalcStart(float a_Time)
    {
        // This flag is the only thing that lets Update run.
        m_bCalc = true;

        if (m_Judge == null)
        {
            m_Judge = GameObject.Find("MainObj").gameObject.GetComponent<CJudge>();
        }

        for (int i = 0; i < m_EndIcon.Length; i++)
        {
            m_EndIcon[i].depth = -1;
        }

        // ゲームの設計上ここ途中であっても最初から計算する必要あり
        m_NowTime = a_Time;
        for( int i = 0; i < m_NoteList.Count; i++) 
        {
		    stNoteData note = m_NoteList[i];

		    // This catch-up check uses the just frame without the offset. At a start time of 10 s
		    // and 60 fps, every note with a just frame of 600 or less is hidden and marked moving
		    // and ended, so Update never launches it.
		    float frame = (float)note.m_JustFrme / (float)Application.targetFrameRate;

		    if( a_Time >= frame) 
		    {
			    note.m_Obj.SetActive( false );
			    note.m_bMove = true;
			    note.m_bEnd = true;
		    }

		    m_NoteList[i] = note;
        }
    }

    public void SaveSSNoteAnim()
    {
        CMusicParameter param = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);
        // The list is created or cleared, so it always ends up with exactly one entry per note in
        // m_NoteList order; notes without a TweenPosition store default tween values.
        if (param.note_ss_data == null)
        {
            param.note_ss_data = new List<CSSNoteAnimParameter>();
        }
        else
        {
            param.note_ss_data.Clear();
        }


        for (int i = 0; i < m_NoteList.Count; i++)
        {
            stNoteData note = m_NoteList[i];
            CSSNoteAnimParameter ss_data = new CSSNoteAnimParameter();
            ss_data.note_data = new CSSNoteAnimParameter.SSNoteData();
            ss_data.note_data.isActive = note.m_Obj.activeSelf;
            ss_data.note_data.isEnd = note.m_bEnd;
            ss_data.note_data.isMove = note.m_bMove;

            ss_data.note_tw_data = new CSSNoteAnimParameter.TweenPosData();
            TweenPosition tw = note.m_Obj.gameObject.GetComponent<TweenPosition>();
            if (tw != null)
            {
                ss_data.note_tw_data.valueX = tw.value.x;
                ss_data.note_tw_data.valueY = tw.value.y;
                ss_data.note_tw_data.valueZ = tw.value.z;
                ss_data.note_tw_data.fromX = tw.from.x;
                ss_data.note_tw_data.fromY = tw.from.y;
                ss_data.note_tw_data.fromZ = tw.from.z;
                ss_data.note_tw_data.toX = tw.to.x;
                ss_data.note_tw_data.toY = tw.to.y;
                ss_data.note_tw_data.toZ = tw.to.z;
            }

            param.note_ss_data.Add(ss_data);
        }

        Debug.Log("SS_Anim_Save");
    }


    public void LoadSSNoteAnim()
    {
        if (m_Judge == null)
        {
            m_Judge = GameObject.Find("MainObj").gameObject.GetComponent<CJudge>();
  	}
 
        CMusicParameter param = CMonoSingleton<CSaveDataManager>.Instance.GetData<CMusicParameter>(CSaveDataManager.eDATA_TYPE.eMUSIC_DATA);

        for (int i = 0; i < m_NoteList.Count; i++)
        {
            stNoteData note = m_NoteList[i];

            // When the saved list is shorter, the remaining notes keep their current state.
            if (param.note_ss_data.Count <= i)
            {
                return;
            }

            CSSNoteAnimParameter.SSNoteData ss_data = param.note_ss_data[i].note_data;
            note.m_bEnd = ss_data.isEnd;
            note.m_bMove = ss_data.isMove;
            note.m_Obj.SetActive(ss_data.isActive);

            TweenPosition tw = note.m_Obj.gameObject.GetComponent<TweenPosition>();
            if( tw == null ) 
            {
            	tw = note.m_Obj.gameObject.AddComponent<TweenPosition>();
            }

            CSSNoteAnimParameter.TweenPosData tw_data = param.note_ss_data[i].note_tw_data;
            
            // from is set to the saved current value, so the resumed tween starts where the note
            // stopped.
            tw.from = new Vector3(tw_data.valueX, tw_data.valueY, tw_data.valueZ);
            tw.to = new Vector3(tw_data.toX, tw_data.toY, tw_data.toZ);
            tw.value = new Vector3(tw_data.valueX, tw_data.valueY, tw_data.valueZ);

            float now_time =  param.m_time;
            // With a just frame of 600, an offset of 6, 60 fps and a saved time of 9.5 s, the
            // target is 10.1 s and the duration is 0.6 s; a time already past gives a zero
            // duration.
            float frame = ( ( float )( note.m_JustFrme + m_Judge.m_OffsetFrame ) ) / (float)Application.targetFrameRate;

            float time = frame - now_time;

            if( time <= 0 ) 
            {
                time = 0;
                
            }

            tw.duration = time;
            tw.delay = 0.0f;
            tw.m_bPause = m_bPause;
            EventDelegate end = new EventDelegate();
            end.target = this;
            end.methodName = "TweenEnd";
            tw.onFinished.Add(end);
            // The first parameter of the TweenEnd handler is bound to the note object, so the
            // callback receives the note that finished.
            EventDelegate.Parameter parm = end.parameters[0];
            parm.obj = note.m_Obj;

            Animator anim = note.m_Obj.GetComponent<Animator>();
            int index = anim.GetLayerIndex("Circle Layer");
            // Setting the Circle Layer weight to 0 removes that layer's effect while the note
            // moves.
            anim.SetLayerWeight(index, 0);


            m_NoteList[i] = note;

        }

        Debug.Log("SS_Anim_Load");
    }

    void Update()
    {
        // Nothing runs before CalcStart or while m_bPause is set; PauseNoteAnim is the separate
        // method that freezes notes already in flight.
        if (!m_bCalc)
            return;

    if( m_bPause ) 
    {
    	return;
    }

        // The BGM time is read in milliseconds and converted to seconds to match the frame
        // divisions below.
        m_NowTime = CMonoSingleton<CSoundManager>.Instance.GetTime(CSoundManager.eSoundType.eST_BGM, 0) / 1000.0f;

        for (int i = 0; i < m_NoteList.Count; i++)
        {
            if (m_NoteList[i].m_bEnd)
                continue;


            if (m_NoteList[i].m_bMove)
            {

                stNoteData note= m_NoteList[i];

                // Once something else deactivates a moving note, its claim is removed from each
                // end list (the first equal value in each list) and the note is marked ended,
                // which frees that end for later notes.
                if (!note.m_Obj.activeSelf)
                {
                    // リストから削除しちゃうと、判定しているので隣のノートに影響する
		    for (int j = 0; j < m_EndData.Length; j++)
                    {
                        m_EndData[j].Remove(note.m_EndData);
                    }
                    note.m_bEnd = true;
                }
            }
            else
            {
                float ft = Application.targetFrameRate;
		// ジャッジフレームにしておかないと最後のノートは消えるが判定線真ん中で止まる
                float frame = ((float)m_NoteList[i].m_JustFrme + m_Judge.m_OffsetFrame - ft)/ (float)Application.targetFrameRate;

                if (m_NowTime >= frame)
                {
                    stNoteData note = m_NoteList[i];
                    // GroupID is 1-based; 0 logs an error and falls back to start 0, and the note
                    // is still tweened and claims an end below.
                    int group_id = note.m_GroupID - 1;
                    int end_index = 0;

                    if (group_id < 0)
                    {
                        Debug.LogError("GroupID is 0!!:" + note.m_Obj.name);
                        ErrorAnimation(note.m_Obj);
                        note.m_bMove = true;
                        note.m_Obj.SetActive(true);
                        group_id = 0;
                    }
                    else if (note.m_EndID != 0)
                    {
                        // A nonzero EndID fixes the end as EndID - 1, and an out-of-range value
                        // falls back to end 0.
                        end_index = note.m_EndID - 1;
                        if (end_index >= m_EndPos.Length)
                        {
                            Debug.LogError("EndID is Over!!:" + note.m_Obj.name);
                            ErrorAnimation(note.m_Obj);
                            note.m_bMove = true;
                            note.m_Obj.SetActive(true);
                            end_index = 0;
                        }
                        else
                        {
                            // 終点の同姓判定
                            for (int j = 0; j < m_EndGroupIndex[group_id].Length; j++)
                            {

					    // A failed check here only logs an error and plays the error animation;
					    // the note keeps its fixed end.
					    if( !NoteCommonErrorCheck(  m_EndGroupIndex[group_id][j], note.m_JustFrme ) )
                                {
                                	    Debug.LogError( "Not Hit Target End!!:" + note.m_Obj.name );
                                	    ErrorAnimation(note.m_Obj);
                                	    note.m_bMove = true;
                                	    note.m_Obj.SetActive(true);
                                	    continue;
                                }
                            }
                        }

                    }
                    else
                    {
                        switch (note.m_PatternID)
                        {
                            // Pattern 1 reuses the group's previous end and runs the same checks,
                            // where a failure only triggers the error animation.
                            case 1:
                                // 前の奴と同じ位置にするだけ
                                end_index = m_PrevIndex[group_id];

					// エラー時同姓の被っている座標にノーツを出す
					for (int j = 0; j < m_EndGroupIndex[group_id].Length; j++)
					{
						if( !NoteCommonErrorCheck(  m_EndGroupIndex[group_id][j], note.m_JustFrme ) )
						{
							Debug.LogError( "Not Match Pattern 1!!:" + note.m_Obj.name );
							ErrorAnimation(note.m_Obj);
							note.m_bMove = true;
							note.m_Obj.SetActive(true);
							continue;
						}
					}

                                break;
                            default:
					// 移動していない判定線からのidを調べてエンドポジションを決めずにエラーになるのを防ぐ
					// m_GroupIDが可変であるため配列として格納し最終的にまとめるシステムに変更
					List<int> nComct = new List<int>();
					// Candidates are the reachable ends that pass NoteCommonErrorCheck, and
					// pattern 2 also drops the previous end. With reachable ends {0, 1, 2}, a
					// previous end of 1 and a Hold claim on end 2, only end 0 remains.
					for (int j = 0; j < m_EndGroupIndex[group_id].Length; j++)
					{
						bool res = true;
						int nCheckIndex = m_EndGroupIndex[group_id][j];
						// @note
						//   STEPUPは前も排他
						if ( note.m_PatternID == 2  && nCheckIndex == m_PrevIndex[group_id] ) 
						{
							res = false;
						}
						
							if (!NoteCommonErrorCheck(  nCheckIndex, note.m_JustFrme ) )
							{
								res = false;
							}
							
                                if( res ) 
                                {
                                	nComct.Add( nCheckIndex );
                                }

						
						
					}

					// 該当する終点がなかった場合
					if (nComct.Count == 0)
					{
						// With no candidate, the note is shown with the error animation and marked
						// moving, but it gets no tween and no claim.
						Debug.LogError("Not Match Pattern 2!!:" + note.m_Obj.name);
						ErrorAnimation(note.m_Obj);
						note.m_bMove = true;
						note.m_Obj.SetActive(true);
						m_NoteList[i] = note;
						// 終了
						continue;
					}
					else if( nComct.Count == 1 ) 
					{
						end_index = nComct[ 0 ];
					}else{

						// The integer Random.Range excludes its upper bound, so each candidate is
						// equally likely.
						int slice = Random.Range( 0, nComct.Count );
						end_index = nComct[ slice ];
					}

                                break;
                        }
                    }


                    // Recorded for the next note of the same group.
                    m_PrevIndex[group_id] = end_index;

                    // @note
                    //   ズレてる時はこのVector3 をいじると良いと思う
                    Vector3 from;
                    from = new Vector3();
                    from.Set(m_StartPos[group_id].m_Pos.x, m_StartPos[group_id].m_Pos.y, 0);

                    Vector3 pos;
                    pos = new Vector3();
                    pos.Set(m_EndPos[end_index].m_Pos.x, m_EndPos[end_index].m_Pos.y, 0);
                    TweenPosition tw = note.m_Obj.gameObject.GetComponent<TweenPosition>();
                    if( tw == null ) 
                    	tw = note.m_Obj.gameObject.AddComponent<TweenPosition>();

                    tw.from = from;
                    tw.to = pos;

                    // The one-second duration matches the one-second lead time, so the note
                    // reaches its end at its just time.
                    tw.duration = 1.0f;
                    tw.delay = 0.0f;
                    // A new tween always starts unpaused, even if PauseNoteAnim paused other
                    // notes.
                    tw.m_bPause = false;
                    EventDelegate end = new EventDelegate();
                    end.target = this;
                    end.methodName = "TweenEnd";
                    tw.onFinished.Add(end);
                    EventDelegate.Parameter parm = end.parameters[0];
                    parm.obj = note.m_Obj;
                    note.m_bMove = true;
                    note.m_Obj.SetActive(true);

                    Animator anim = note.m_Obj.gameObject.GetComponent<Animator>();
                    int index = anim.GetLayerIndex("Circle Layer");
                    anim.SetLayerWeight(index, 0);

                    stEndData data;

                    data = new stEndData();
                    data.m_Index = end_index;
                    data.m_JustFrame = note.m_JustFrme;
                    data.m_NoteType = note.m_Type;
                    // The claim is stored both in the end's list and on the note, so the same
                    // value can be removed once the note is deactivated.
                    m_EndData[end_index].Add(data);
                    
                    note.m_EndData = data;

                    m_NoteList[i] = note;

                }
            }
        }
    }


    private bool NoteCommonErrorCheck( int a_EndIndex, int a_JustFrame )
    {
	    bool nComct = true;

	// Returns false when the end holds any Hold claim or a claim with the same just frame; with a
	// tap claimed at frame 600, a note at 600 fails and a note at 630 passes.
	for (int k = 0; k < m_EndData[a_EndIndex].Count; k++)
	{

		if (m_EndData[a_EndIndex][k].m_NoteType == (int)CNoteData.eNOTE_TYPE.eHOLD)
		{
			nComct = false;
		}

		if (m_EndData[a_EndIndex][k].m_JustFrame == a_JustFrame)
		{
			nComct = false;
		}

	}

	return nComct;
    }

    public void TweenEnd( GameObject a_Obj )
    {
    	// Unless the note is judged, a second TweenPosition continues the line for the same
    	// distance: a tween from (0,0) to (100,0) gives an angle of 0 and a new tween from (100,0)
    	// to (200,0) over one second.
    	TweenPosition sample = a_Obj.AddComponent<TweenPosition>();
        TweenPosition tween = a_Obj.GetComponent<TweenPosition>();
        Animator anim = a_Obj.GetComponent<Animator>();

        if ( !anim.GetBool( "Judge" ) ) 
        {

            float rota = GetAim(tween.from, tween.to);
            float dis = Vector3.Distance(tween.from, tween.to);
	    Vector3 vec = new Vector3( dis, 0f, 0f );
	    Vector3 ret_vec = Quaternion.Euler( 0, 0, rota ) * vec;

            sample.from = tween.to;
            sample.to = tween.to + ret_vec;

            sample.duration = 1.0f;
            sample.delay = 0.0f;
	}
    }

    public float GetAim(Vector2 p1, Vector2 p2)
    {
        float dx = p2.x - p1.x;
        float dy = p2.y - p1.y;
        // Atan2 gives the angle from p1 to p2; (0,0) to (0,1) returns 90 degrees.
        float rad = Mathf.Atan2(dy, dx);
        return rad * Mathf.Rad2Deg;
    }

    public void ErrorAnimation(GameObject a_Obj)
    {
        // Each call adds another TweenScale that pulses the note between 1x and 5x once per
        // second.
        TweenScale tween = a_Obj.AddComponent<TweenScale>();
        tween.from = new Vector3( 1.0f, 1.0f, 1.0f );
        tween.to = new Vector3( 5.0f, 5.0f, 5.0f );
        tween.style = UITweener.Style.PingPong;
        tween.duration = 1.0f;
        tween.delay = 0.0f;
    }

    public void PauseNoteAnim( bool a_bPause ) 
    {
        for (int i = 0; i < m_NoteList.Count; i++)
        {
		
		stNoteData note = m_NoteList[ i ];



            	// Ended notes and notes not yet launched are skipped, so only notes in flight are
            	// frozen or resumed.
            	if( note.m_bEnd ) 
            	{
			continue;
            	}


		if( !note.m_bMove ) 
		{
			continue;
		}
	
		if( m_NoteList[ i ].m_Type == (int)CNoteData.eNOTE_TYPE.eHOLD ) 
		{
			CNoteButton button = (( CNoteButton )m_NoteList[ i ].m_Obj.GetComponent<CNoteButton>() );
			// A Hold note whose animator has Press set is left untouched, so its animation and
			// movement continue while it is held.
			if(button.m_Anim.GetBool( "Press" ) ) 
			{
				continue;
			}				
		}

    
    	   	// The animator speed and each tween's m_bPause on the note and its children are set
    	   	// together, so motion and animation stop and restart as one.
    	   	Animator[] anim = note.m_Obj.gameObject.GetComponentsInChildren<Animator>();
    
    		for( int j = 0; j < anim.Length; j++ ) 
    	    	{
    	    		if( a_bPause ) 
    	    		{
				anim[ j ].speed = 0f;    	    		
    	    		}else{
				anim[ j ].speed = 1f;
    	    		}
    	    	}
       
            TweenPosition[] tween = note.m_Obj.gameObject.GetComponentsInChildren<TweenPosition>();
            for( int j = 0; j < tween.Length; j++ ) 
            {
                tween[ j ].m_bPause = a_bPause;
            }
        }
    }

    public void Pause( bool a_bPause ) 
    {
    	// Only Update's launch and release loop reads this flag.
    	m_bPause = a_bPause;
    }


    /// <summary>
    /// Per-note launch state: m_bMove is set once the note is launched (or given the error
    /// animation), and m_bEnd is set once the note is released or skipped at start.
    /// </summary>
    public struct stNoteData
    {
        public GameObject m_Obj;
        public int m_JustFrme;
        public int m_GroupID;
        public int m_PatternID;
        public int m_Type;
        public int m_EndID;
        public stEndData m_EndData;
        public bool m_bEnd;
        public bool m_bMove;
    }

    /// <summary>
    /// A start or end point with its id and the group ids linked to it.
    /// </summary>
    public struct stPosData
    {
        public Vector2 m_Pos;
        public List<int> m_GroupID;
        public int m_ID;
    }
}

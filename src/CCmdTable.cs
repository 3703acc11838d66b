/*
 * Maps each script command to a handler that reads its own arguments from the CScriptBuffer and
 * returns an int: an end, next or continue code, or, for jumps, the offset read from the script.
 * Handlers that wait keep their progress between frames in stCmdParam (m_fTime, m_iCount) and use
 * IsFirst so their setup work runs once. Effects on the scene go through the CAdventureBase stored
 * in the script parameters. Sound and actor handles are recorded in that parameter's slot tables,
 * so CAdventureBase can pause or release them later.
 */
using UnityEngine;

/// <summary>
/// スクリプトコマンド。
/// The commands CScriptEngine dispatches, by category and ID. Arguments are read in the order
/// listed (int8/uint8 1 byte, int16/uint16 2, int32/float 4, string a 2-byte offset into the
/// string chunk); an int, float or string argument may name a script variable instead. A command
/// that has to wait returns CONTINUE and is called again the next frame; its first call is the one
/// after any other result (m_iBeforeCmdRet). Jump offsets count from the start of the command chunk.
/// </summary>
public class CCmdTable : CCmdTableBase
{
	/// <summary>
	/// 命令カテゴリ
	/// </summary>
	public enum eCATEGORY
	{
		eSYSTEM = 0,	// 制御
		eVAR,			// 変数
		eMSG,			// テキスト
		eSCREEN,		// 画面
		eSOUND,			// サウンド
		eACTOR,			// キャラクター
		eMAX,
	}

	/// <summary>
	/// 制御
	/// </summary>
	public enum eCMD_SYSTEM
	{
		eEND = 0,			// 終了 ()
		eJUMP,				// ジャンプ (int32 オフセット)
		eWAIT,				// 待ち (float 秒)
		eIF_COMP,			// 比較を条件に積む (int32 a, uint8 CScriptEngine.eIF_COMP, int32 b)
		eIF_LOGIC,			// 論理・括弧を条件に積む (int8 CScriptEngine.eIF_STACK_DATA の AND/OR/括弧)
		eIF_JUMP,			// 条件が偽ならジャンプ (int32 オフセット)
		ePARALLEL,			// 並列処理の開始 (int32 並列側の開始オフセット)
		ePARALLEL_WAIT,		// 並列処理の終了待ち ()
		ePARALLEL_END,		// 並列処理に終了を要求 ()
		eVAR_SYNC,			// 変数を他の処理に写す ()
		eMAX,
	}

	/// <summary>
	/// 変数
	/// </summary>
	public enum eCMD_VAR
	{
		eSET_INT = 0,		// (uint8 変数番号, int32 値)
		eADD_INT,			// (uint8 変数番号, int32 値)
		eSET_FLOAT,			// (uint8 変数番号, float 値)
		eSET_STR,			// (uint8 変数番号, string 値)
		eMAX,
	}

	/// <summary>
	/// テキスト
	/// </summary>
	public enum eCMD_MSG
	{
		eMSG = 0,			// 表示してタップ待ち (int16 発話者番号 -1はナレーション, uint16 単語番号)
		eCLOSE,				// ウィンドウを閉じる ()
		eSELECT,			// 選択肢 (uint8 結果の変数番号, uint8 数, uint16 単語番号 x3)
		eMAX,
	}

	/// <summary>
	/// 画面
	/// </summary>
	public enum eCMD_SCREEN
	{
		eBG = 0,			// 背景 (int32 リソースID 0は無し)
		eFADE,				// フェード (uint8 0:覆う 1:外す, float 秒, uint8 CFade.eFADE_PRIORITY, uint8 R, uint8 G, uint8 B)
		eMAX,
	}

	/// <summary>
	/// サウンド
	/// </summary>
	public enum eCMD_SOUND
	{
		eBGM_PLAY = 0,		// (int32 ファイルID, int32 キューID)
		eBGM_STOP,			// ()
		eSE_PLAY,			// (int32 ファイルID, int32 キューID)
		eVOICE_PLAY,		// (int32 ファイルID, int32 キューID)
		eMAX,
	}

	/// <summary>
	/// キャラクター
	/// </summary>
	public enum eCMD_ACTOR
	{
		eENTRY = 0,			// 登場 (uint8 スロット, int32 キャラID, int32 クラスID, int32 モーションID)
		eMOTION,			// モーション変更 (uint8 スロット, int32 モーション番号, float 補間秒)
		eEXIT,				// 退場 (uint8 スロット)
		eMAX,
	}

	/// <summary>
	/// The engine's return codes are kept as ints so a handler can return either a code or a jump
	/// offset through the same return value.
	/// </summary>
	const int kRET_END = (int)CScriptEngine.eCMD_RETURN_PARAM.eCMD_RET_END;
	const int kRET_NEXT = (int)CScriptEngine.eCMD_RETURN_PARAM.eCMD_RET_NEXT;
	const int kRET_CONTINUE = (int)CScriptEngine.eCMD_RETURN_PARAM.eCMD_RET_CONTINUE;
	/// <summary>
	/// A word number equal to this gives an empty choice instead of a word lookup; it is the
	/// largest value a uint16 argument can hold.
	/// </summary>
	const int kSELECT_NONE = 0xFFFF;	// 使わない選択肢の単語番号

	/// <summary>
	/// コマンドの登録
	/// </summary>
	public override void Create()
	{
		// Each entry's category and ID must match the enum values the scripts were built with, so
		// reordering an enum shifts every ID after the change.
		Entry( (int)eCATEGORY.eSYSTEM, (int)eCMD_SYSTEM.eEND, CmdEnd );
		Entry( (int)eCATEGORY.eSYSTEM, (int)eCMD_SYSTEM.eJUMP, CmdJump );
		Entry( (int)eCATEGORY.eSYSTEM, (int)eCMD_SYSTEM.eWAIT, CmdWait );
		Entry( (int)eCATEGORY.eSYSTEM, (int)eCMD_SYSTEM.eIF_COMP, CmdIfComp );
		Entry( (int)eCATEGORY.eSYSTEM, (int)eCMD_SYSTEM.eIF_LOGIC, CmdIfLogic );
		Entry( (int)eCATEGORY.eSYSTEM, (int)eCMD_SYSTEM.eIF_JUMP, CmdIfJump );
		Entry( (int)eCATEGORY.eSYSTEM, (int)eCMD_SYSTEM.ePARALLEL, CmdParallel );
		Entry( (int)eCATEGORY.eSYSTEM, (int)eCMD_SYSTEM.ePARALLEL_WAIT, CmdParallelWait );
		Entry( (int)eCATEGORY.eSYSTEM, (int)eCMD_SYSTEM.ePARALLEL_END, CmdParallelEnd );
		Entry( (int)eCATEGORY.eSYSTEM, (int)eCMD_SYSTEM.eVAR_SYNC, CmdVarSync );

		Entry( (int)eCATEGORY.eVAR, (int)eCMD_VAR.eSET_INT, CmdSetInt );
		Entry( (int)eCATEGORY.eVAR, (int)eCMD_VAR.eADD_INT, CmdAddInt );
		Entry( (int)eCATEGORY.eVAR, (int)eCMD_VAR.eSET_FLOAT, CmdSetFloat );
		Entry( (int)eCATEGORY.eVAR, (int)eCMD_VAR.eSET_STR, CmdSetStr );

		Entry( (int)eCATEGORY.eMSG, (int)eCMD_MSG.eMSG, CmdMsg );
		Entry( (int)eCATEGORY.eMSG, (int)eCMD_MSG.eCLOSE, CmdMsgClose );
		Entry( (int)eCATEGORY.eMSG, (int)eCMD_MSG.eSELECT, CmdSelect );

		Entry( (int)eCATEGORY.eSCREEN, (int)eCMD_SCREEN.eBG, CmdBG );
		Entry( (int)eCATEGORY.eSCREEN, (int)eCMD_SCREEN.eFADE, CmdFade );

		Entry( (int)eCATEGORY.eSOUND, (int)eCMD_SOUND.eBGM_PLAY, CmdBgmPlay );
		Entry( (int)eCATEGORY.eSOUND, (int)eCMD_SOUND.eBGM_STOP, CmdBgmStop );
		Entry( (int)eCATEGORY.eSOUND, (int)eCMD_SOUND.eSE_PLAY, CmdSePlay );
		Entry( (int)eCATEGORY.eSOUND, (int)eCMD_SOUND.eVOICE_PLAY, CmdVoicePlay );

		Entry( (int)eCATEGORY.eACTOR, (int)eCMD_ACTOR.eENTRY, CmdActorEntry );
		Entry( (int)eCATEGORY.eACTOR, (int)eCMD_ACTOR.eMOTION, CmdActorMotion );
		Entry( (int)eCATEGORY.eACTOR, (int)eCMD_ACTOR.eEXIT, CmdActorExit );
	}

	// このコマンドの最初の呼び出しか
	static bool IsFirst( ref CScriptEngine.stCmdParam a_Param )
	{
		// Every handler reads all its arguments on every call, first or not, before checking this.
		return a_Param.m_iBeforeCmdRet != kRET_CONTINUE;
	}

	//-------------------------------------------------------------------
	// 制御
	//-------------------------------------------------------------------
	int CmdEnd( ref CScriptBuffer a_Script, ref CScriptEngine.stCmdParam a_Param )
	{
		return kRET_END;
	}

	int CmdJump( ref CScriptBuffer a_Script, ref CScriptEngine.stCmdParam a_Param )
	{
		// The offset itself is the return value.
		return a_Script.ReadInt32();
	}

	int CmdWait( ref CScriptBuffer a_Script, ref CScriptEngine.stCmdParam a_Param )
	{
		// Time builds up in m_fTime from m_fDeltaTime. With fTime 0.5 and 0.2 per frame the totals
		// are 0.2 and 0.4 (continue), then 0.6 (next). A zero or negative wait passes on the first
		// call.
		float fTime = a_Script.ReadFloat();
		if( IsFirst( ref a_Param ) )
		{
			a_Param.m_fTime = 0.0f;
		}
		a_Param.m_fTime += a_Param.m_fDeltaTime;
		if( a_Param.m_fTime < fTime )
		{
			return kRET_CONTINUE;
		}
		// Resetting to 0 leaves m_fTime clear for the next command that uses it.
		a_Param.m_fTime = 0.0f;
		return kRET_NEXT;
	}

	int CmdIfComp( ref CScriptBuffer a_Script, ref CScriptEngine.stCmdParam a_Param )
	{
		// The values are read as a, then the operator, then b; an unknown operator is logged and
		// false is pushed.
		int iA = a_Script.ReadInt32();
		byte uiComp = a_Script.ReadUInt8();
		int iB = a_Script.ReadInt32();

		bool bRet = false;
		switch( (CScriptEngine.eIF_COMP)uiComp )
		{
		case CScriptEngine.eIF_COMP.eIF_COMP_EQUAL:			bRet = ( iA == iB ); break;
		case CScriptEngine.eIF_COMP.eIF_COMP_NOT_EQUAL:		bRet = ( iA != iB ); break;
		// OVER and BELOW include equality, so 3 OVER 3 is true, while GREATER_THAN and LESS_THAN
		// are strict.
		case CScriptEngine.eIF_COMP.eIF_COMP_OVER:			bRet = ( iA >= iB ); break;
		case CScriptEngine.eIF_COMP.eIF_COMP_BELOW:			bRet = ( iA <= iB ); break;
		case CScriptEngine.eIF_COMP.eIF_COMP_GREATER_THAN:	bRet = ( iA > iB ); break;
		case CScriptEngine.eIF_COMP.eIF_COMP_LESS_THAN:		bRet = ( iA < iB ); break;
		default:
			Debug.LogError( "CCmdTable: bad comparison " + uiComp );
			break;
		}
		// The result is pushed onto the engine's condition stack, to be combined with logic
		// entries and evaluated by IF_JUMP.
		a_Param.m_ScriptEngine.SetIfStackData( bRet ? (int)CScriptEngine.eIF_STACK_DATA.eIF_STACK_TRUE : (int)CScriptEngine.eIF_STACK_DATA.eIF_STACK_FALSE );
		return kRET_NEXT;
	}

	int CmdIfLogic( ref CScriptBuffer a_Script, ref CScriptEngine.stCmdParam a_Param )
	{
		// Only values from eIF_STACK_BRACKET_END up to eIF_STACK_AND inclusive are pushed.
		// Anything else is logged and the command moves on without touching the stack.
		sbyte iData = a_Script.ReadInt8();
		// AND / OR / 括弧のみ (真偽は IF_COMP で積む)
		if( iData < (int)CScriptEngine.eIF_STACK_DATA.eIF_STACK_BRACKET_END || iData > (int)CScriptEngine.eIF_STACK_DATA.eIF_STACK_AND )
		{
			Debug.LogError( "CCmdTable: bad logic " + iData );
			return kRET_NEXT;
		}
		a_Param.m_ScriptEngine.SetIfStackData( iData );
		return kRET_NEXT;
	}

	int CmdIfJump( ref CScriptBuffer a_Script, ref CScriptEngine.stCmdParam a_Param )
	{
		int iOffset = a_Script.ReadInt32();
		int iEnd = 0;
		// IfStackCalc evaluates the pushed condition: true falls through to the next command and
		// false returns the jump offset. The iEnd it fills is not used here.
		if( a_Param.m_ScriptEngine.IfStackCalc( ref iEnd ) )
		{
			return kRET_NEXT;
		}
		return iOffset;
	}

	int CmdParallel( ref CScriptBuffer a_Script, ref CScriptEngine.stCmdParam a_Param )
	{
		// The argument is the offset where the parallel process starts; this process carries on at
		// once.
		a_Param.m_ScriptEngine.SetOtherProcess( a_Script.ReadInt32() );
		return kRET_NEXT;
	}

	int CmdParallelWait( ref CScriptBuffer a_Script, ref CScriptEngine.stCmdParam a_Param )
	{
		// Returns continue on every frame until the engine reports the parallel process finished.
		return a_Param.m_ScriptEngine.GetOtherProcessEnd() ? kRET_NEXT : kRET_CONTINUE;
	}

	int CmdParallelEnd( ref CScriptBuffer a_Script, ref CScriptEngine.stCmdParam a_Param )
	{
		// Asks the current number of parallel processes to end and returns next without waiting
		// for them.
		a_Param.m_ScriptEngine.SetOtherProcessEndRequest( true, a_Param.m_ScriptEngine.GetOtherProcessNum() );
		return kRET_NEXT;
	}

	int CmdVarSync( ref CScriptBuffer a_Script, ref CScriptEngine.stCmdParam a_Param )
	{
		a_Param.m_ScriptEngine.CopyOtherProcessVar();
		return kRET_NEXT;
	}

	//-------------------------------------------------------------------
	// 変数
	//-------------------------------------------------------------------
	int CmdSetInt( ref CScriptBuffer a_Script, ref CScriptEngine.stCmdParam a_Param )
	{
		byte uiIndex = a_Script.ReadUInt8();
		// The variable index is a uint8, so an index past the end of m_iVarArray throws
		// IndexOutOfRangeException.
		a_Param.m_iVarArray[ uiIndex ] = a_Script.ReadInt32();
		return kRET_NEXT;
	}

	int CmdAddInt( ref CScriptBuffer a_Script, ref CScriptEngine.stCmdParam a_Param )
	{
		byte uiIndex = a_Script.ReadUInt8();
		a_Param.m_iVarArray[ uiIndex ] += a_Script.ReadInt32();
		return kRET_NEXT;
	}

	int CmdSetFloat( ref CScriptBuffer a_Script, ref CScriptEngine.stCmdParam a_Param )
	{
		byte uiIndex = a_Script.ReadUInt8();
		a_Param.m_fVarArray[ uiIndex ] = a_Script.ReadFloat();
		return kRET_NEXT;
	}

	int CmdSetStr( ref CScriptBuffer a_Script, ref CScriptEngine.stCmdParam a_Param )
	{
		byte uiIndex = a_Script.ReadUInt8();
		a_Param.m_sVarArray[ uiIndex ] = a_Script.ReadStr();
		return kRET_NEXT;
	}

	//-------------------------------------------------------------------
	// テキスト
	//-------------------------------------------------------------------
	int CmdMsg( ref CScriptBuffer a_Script, ref CScriptEngine.stCmdParam a_Param )
	{
		// Both arguments are read on every call, but the window is filled only on the first call.
		short iSpeaker = a_Script.ReadInt16();
		ushort uiWord = a_Script.ReadUInt16();
		CAdvTextWindow Window = a_Param.m_TextWindow as CAdvTextWindow;

		if( IsFirst( ref a_Param ) )
		{
			// A negative speaker number gives an empty name, which is what the back log receives
			// too.
			string sName = ( iSpeaker < 0 ) ? string.Empty : a_Param.m_ScriptEngine.GetSpeakerName( iSpeaker );
			Window.SetMessage( sName, a_Script.GetWords( uiWord ) );
			CAdventureBase ADV = a_Param.m_ScriptParam.m_ADV;
			if( ADV != null )
			{
				// The back log receives the text as the window holds it after SetMessage, rather
				// than the raw word.
				ADV.AddBackLog( sName, Window.GetMessage() );
			}
			// The first call always returns continue, so a message is shown for at least one frame
			// even if KeyWaitFlag is already false.
			return kRET_CONTINUE;
		}

		// タップ待ち
		return Window.KeyWaitFlag ? kRET_CONTINUE : kRET_NEXT;
	}

	int CmdMsgClose( ref CScriptBuffer a_Script, ref CScriptEngine.stCmdParam a_Param )
	{
		( a_Param.m_TextWindow as CAdvTextWindow ).Close();
		return kRET_NEXT;
	}

	int CmdSelect( ref CScriptBuffer a_Script, ref CScriptEngine.stCmdParam a_Param )
	{
		byte uiIndex = a_Script.ReadUInt8();
		byte uiNum = a_Script.ReadUInt8();
		// Exactly kSELECT_MAX word numbers are read whatever uiNum says, so this argument layout
		// is fixed at three uint16 values.
		ushort[] uiWord = new ushort[ CAdventureBase.kSELECT_MAX ];
		for( int i = 0; i < uiWord.Length; i++ )
		{
			uiWord[ i ] = a_Script.ReadUInt16();
		}
		CAdvSelectWindow Window = a_Param.m_SelectWindow as CAdvSelectWindow;

		if( IsFirst( ref a_Param ) )
		{
			// uiNum is capped at kSELECT_MAX: 5 gives three items, while 2 gives two and leaves
			// the third word read but unused.
			int iNum = Mathf.Min( uiNum, uiWord.Length );
			string[] sItem = new string[ iNum ];
			for( int i = 0; i < iNum; i++ )
			{
				sItem[ i ] = ( uiWord[ i ] == kSELECT_NONE ) ? string.Empty : a_Script.GetWords( uiWord[ i ] );
			}
			Window.Open( sItem );
			return kRET_CONTINUE;
		}

		// 選択待ち
		if( Window.GetSelectIndex() < 0 )
		{
			return kRET_CONTINUE;
		}
		// The chosen zero-based index goes into the int variable named by the first argument,
		// ready for later IF_COMP tests. The chosen text is logged with no speaker.
		a_Param.m_iVarArray[ uiIndex ] = Window.GetSelectIndex();
		CAdventureBase ADV = a_Param.m_ScriptParam.m_ADV;
		if( ADV != null )
		{
			ADV.AddBackLog( string.Empty, Window.GetSelectText() );
		}
		return kRET_NEXT;
	}

	//-------------------------------------------------------------------
	// 画面
	//-------------------------------------------------------------------
	int CmdBG( ref CScriptBuffer a_Script, ref CScriptEngine.stCmdParam a_Param )
	{
		int iResourceID = a_Script.ReadInt32();
		CAdventureBase ADV = a_Param.m_ScriptParam.m_ADV;

		if( IsFirst( ref a_Param ) )
		{
			// m_iCount carries the background handle across frames until loading ends; it is set
			// back to 0 once the background is shown.
			a_Param.m_iCount = ADV.LoadBackGround( iResourceID );
		}
		if( !ADV.IsLoadEndBackGround( a_Param.m_iCount ) )
		{
			return kRET_CONTINUE;
		}
		// SetBackGround frees the previous background before attaching this one.
		ADV.SetBackGround( a_Param.m_iCount, iResourceID );
		a_Param.m_iCount = 0;
		return kRET_NEXT;
	}

	int CmdFade( ref CScriptBuffer a_Script, ref CScriptEngine.stCmdParam a_Param )
	{
		byte uiType = a_Script.ReadUInt8();
		float fTime = a_Script.ReadFloat();
		byte uiPriority = a_Script.ReadUInt8();
		byte uiR = a_Script.ReadUInt8();
		byte uiG = a_Script.ReadUInt8();
		byte uiB = a_Script.ReadUInt8();
		// Type 0 covers the screen and any other value uncovers it.
		bool bCover = ( uiType == 0 );

		// Scene priority uses the shared CFadeManager, and any other priority uses the scene's own
		// CFade. In both cases covering calls FadeIn and uncovering calls FadeOut.
		if( uiPriority == (byte)CFade.eFADE_PRIORITY.eFADE_PRIORITY_SCENE )
		{
			CFadeManager FadeManager = CMonoSingleton<CFadeManager>.Instance;
			if( IsFirst( ref a_Param ) )
			{
				FadeManager.SetColor( uiR, uiG, uiB );
				if( bCover )
				{
					FadeManager.FadeIn( fTime, (int)CFadeManager.eTYPE.eNORMAL );
				}
				else
				{
					FadeManager.FadeOut( fTime, (int)CFadeManager.eTYPE.eNORMAL );
				}
			}
			return FadeManager.IsFade() ? kRET_CONTINUE : kRET_NEXT;
		}

		CFade Fade = a_Param.m_ScriptParam.m_ADV.GetFade();
		if( IsFirst( ref a_Param ) )
		{
			Fade.SetColor( uiR, uiG, uiB );
			if( bCover )
			{
				Fade.FadeIn( fTime );
			}
			else
			{
				Fade.FadeOut( fTime );
			}
		}
		return Fade.IsFade() ? kRET_CONTINUE : kRET_NEXT;
	}

	//-------------------------------------------------------------------
	// サウンド
	//-------------------------------------------------------------------
	int CmdBgmPlay( ref CScriptBuffer a_Script, ref CScriptEngine.stCmdParam a_Param )
	{
		int iFileID = a_Script.ReadInt32();
		int iCueID = a_Script.ReadInt32();
		// BGM always uses slot 0 and loops, so a new BGM stops the one already tracked there
		// first.
		PlaySound( ref a_Param, CScriptParam.ePARAM_TYPE.eBGM, 0, CSoundManager.eSoundType.eST_BGM, iFileID, iCueID, true );
		return kRET_NEXT;
	}

	int CmdBgmStop( ref CScriptBuffer a_Script, ref CScriptEngine.stCmdParam a_Param )
	{
		StopSound( ref a_Param, CScriptParam.ePARAM_TYPE.eBGM, 0, CSoundManager.eSoundType.eST_BGM );
		return kRET_NEXT;
	}

	int CmdSePlay( ref CScriptBuffer a_Script, ref CScriptEngine.stCmdParam a_Param )
	{
		int iFileID = a_Script.ReadInt32();
		int iCueID = a_Script.ReadInt32();
		CScriptParam Param = a_Param.m_ScriptParam;
		// SE slots are used in turn. With 4 slots the index goes 0, 1, 2, 3, 0, and the sound
		// still held in a reused slot is stopped.
		int iSlot = Param.m_iNextSE;
		Param.m_iNextSE = ( iSlot + 1 ) % Param.m_SoundParam[ (int)CScriptParam.ePARAM_TYPE.eSE ].Length;
		PlaySound( ref a_Param, CScriptParam.ePARAM_TYPE.eSE, iSlot, CSoundManager.eSoundType.eST_SE, iFileID, iCueID, false );
		return kRET_NEXT;
	}

	int CmdVoicePlay( ref CScriptBuffer a_Script, ref CScriptEngine.stCmdParam a_Param )
	{
		int iFileID = a_Script.ReadInt32();
		int iCueID = a_Script.ReadInt32();
		// Voice uses slot 0 and does not loop, so a new voice cuts off the previous one.
		PlaySound( ref a_Param, CScriptParam.ePARAM_TYPE.eVOICE, 0, CSoundManager.eSoundType.eST_VOICE, iFileID, iCueID, false );
		return kRET_NEXT;
	}

	// スロットの音を止めて鳴らし直す
	static void PlaySound( ref CScriptEngine.stCmdParam a_Param, CScriptParam.ePARAM_TYPE a_Slot, int a_iIndex, CSoundManager.eSoundType a_Type, int a_iFileID, int a_iCueID, bool a_bLoop )
	{
		// Stopping first keeps one tracked sound per slot, the one AllIdolPause and EndRelease
		// later reach.
		StopSound( ref a_Param, a_Slot, a_iIndex, a_Type );
		CScriptParam.stSoundParam[] Sound = a_Param.m_ScriptParam.m_SoundParam[ (int)a_Slot ];
		Sound[ a_iIndex ].m_iHandle = CMonoSingleton<CSoundManager>.Instance.Play( a_Type, a_iFileID, a_iCueID, a_bLoop );
		// The file and cue IDs are stored next to the handle in the same slot.
		Sound[ a_iIndex ].m_iFileID = a_iFileID;
		Sound[ a_iIndex ].m_iCueID = a_iCueID;
	}

	static void StopSound( ref CScriptEngine.stCmdParam a_Param, CScriptParam.ePARAM_TYPE a_Slot, int a_iIndex, CSoundManager.eSoundType a_Type )
	{
		CScriptParam.stSoundParam[] Sound = a_Param.m_ScriptParam.m_SoundParam[ (int)a_Slot ];
		// The handle is reset to -1 after stopping, so stopping the same slot again does nothing.
		if( Sound[ a_iIndex ].m_iHandle != -1 )
		{
			CMonoSingleton<CSoundManager>.Instance.Stop( a_Type, Sound[ a_iIndex ].m_iHandle );
			Sound[ a_iIndex ].m_iHandle = -1;
		}
	}

	//-------------------------------------------------------------------
	// キャラクター
	//-------------------------------------------------------------------
	int CmdActorEntry( ref CScriptBuffer a_Script, ref CScriptEngine.stCmdParam a_Param )
	{
		byte uiSlot = a_Script.ReadUInt8();
		int iCharaID = a_Script.ReadInt32();
		int iClassID = a_Script.ReadInt32();
		int iMotionID = a_Script.ReadInt32();
		CAdventureBase ADV = a_Param.m_ScriptParam.m_ADV;
		// These commands use only the eACTOR table of m_ActorParam, indexed by the uint8 slot
		// argument.
		CScriptParam.stActorParam[] Actor = a_Param.m_ScriptParam.m_ActorParam[ (int)CScriptParam.ePARAM_TYPE.eACTOR ];

		if( IsFirst( ref a_Param ) )
		{
			// 同じスロットのキャラクターは退場させる
			if( Actor[ uiSlot ].m_iHandle != -1 )
			{
				// An occupied slot is emptied first, so each slot holds at most one actor handle.
				ADV.ExitActor( Actor[ uiSlot ].m_iHandle );
			}
			// The handle is stored on the first call and read back on later frames to poll
			// loading; the actor is shown only once loading ends.
			Actor[ uiSlot ].m_iHandle = ADV.EntryActor( iCharaID, iClassID, iMotionID );
			Actor[ uiSlot ].m_iCharaID = iCharaID;
		}
		if( !ADV.IsLoadEndActor( Actor[ uiSlot ].m_iHandle ) )
		{
			return kRET_CONTINUE;
		}
		ADV.ShowActor( Actor[ uiSlot ].m_iHandle );
		return kRET_NEXT;
	}

	int CmdActorMotion( ref CScriptBuffer a_Script, ref CScriptEngine.stCmdParam a_Param )
	{
		byte uiSlot = a_Script.ReadUInt8();
		int iMotion = a_Script.ReadInt32();
		float fTime = a_Script.ReadFloat();
		CScriptParam.stActorParam[] Actor = a_Param.m_ScriptParam.m_ActorParam[ (int)CScriptParam.ePARAM_TYPE.eACTOR ];
		// A motion aimed at an empty slot is ignored and the script moves on.
		if( Actor[ uiSlot ].m_iHandle != -1 )
		{
			a_Param.m_ScriptParam.m_ADV.ChangeActorMotion( Actor[ uiSlot ].m_iHandle, iMotion, fTime );
		}
		return kRET_NEXT;
	}

	int CmdActorExit( ref CScriptBuffer a_Script, ref CScriptEngine.stCmdParam a_Param )
	{
		byte uiSlot = a_Script.ReadUInt8();
		CScriptParam.stActorParam[] Actor = a_Param.m_ScriptParam.m_ActorParam[ (int)CScriptParam.ePARAM_TYPE.eACTOR ];
		if( Actor[ uiSlot ].m_iHandle != -1 )
		{
			a_Param.m_ScriptParam.m_ADV.ExitActor( Actor[ uiSlot ].m_iHandle );
			// The slot is reset so that a later ENTRY does not detach it again and EndRelease
			// skips it.
			Actor[ uiSlot ].m_iHandle = -1;
			Actor[ uiSlot ].m_iCharaID = 0;
		}
		return kRET_NEXT;
	}
}

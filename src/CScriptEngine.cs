/*
 * Runs several compiled scripts side by side, each in a CScriptBuffer slot paired with a
 * stCmdParam that holds its variables and per-command state. Create must be called first: it sizes
 * every array from the creation parameters and gives each buffer the variable arrays stored in its
 * stCmdParam. Update walks the slots in index order and, for each loaded and unfinished slot,
 * keeps dispatching the current command to the command table, moving that buffer's cursor
 * according to the returned code. Handlers call back into the engine to start a parallel slot on
 * the same script, push and evaluate conditions, and look up speakers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// スクリプトエンジン
/// </summary>
public class CScriptEngine
{
	// テキストウィンドウの名前タブの使い方
	public enum eTabUseType
	{
		eTAB_USE_LEFT = 0,	// 左に名前タブ
	}

	// 命令の戻り値パラメータ
	public enum eCMD_RETURN_PARAM
	{
		/// <summary>
		/// Values below -1 end the current slot's turn for this Update, while -1 and every
		/// non-negative jump offset keep ExecCommand running commands in the same call.
		/// </summary>
		eCMD_RET_BREAK = -4,	// 命令越え
		eCMD_RET_CONTINUE = -3,	// 命令戻り
		eCMD_RET_END = -2,		// 命令終了
		eCMD_RET_NEXT = -1,		// 次の命令を読み込む
		eCMD_RET_JUMP = 0,		// 0以上はジャンプ先のオフセット
	}

	// エンジン初期化用構造体
	public struct stEngineCreateParam
	{
		public int m_iBuffMax;			// 読み込むバッファの数
		public int m_iIntVarMax;		// InitVarで設定するint型の変数の数
		public int m_iFloatVarMax;		// InitVarで設定するfloat型の変数の数
		public int m_iStringVarMax;		// InitVarで設定するstring型の変数の数
		public CCmdTableBase m_CmdTable;		// コマンドテーブル

		public CScriptWindow m_TextWindow;		// テキストウィンドウ
		public CScriptWindow m_SelectWindow;	// 選択肢ウィンドウ

		public CScriptParam m_ScriptParam;	// 各シーンにパラメータを渡す
	}
	// 生成引数
	stEngineCreateParam m_CreateParam;

	// コマンドパラメータ
	public struct stCmdParam
	{
		/// <summary>
		/// Create zeroes the counters and timer for each slot; the variable arrays in this struct
		/// are the same objects the slot's CScriptBuffer reads.
		/// </summary>
		public int m_iMsgProgress;
		public int m_iProgress;
		public int m_iCount;
		public float m_fTime;
		public CScriptWindow m_TextWindow;
		public CScriptWindow m_SelectWindow;
		public CScriptEngine m_ScriptEngine;
		public int[] m_iVarArray;
		public float[] m_fVarArray;
		public string[] m_sVarArray;
		public float m_fDeltaTime;

		public CScriptParam m_ScriptParam;

		/// <summary>
		/// Last return code after the end-request adjustment, or -1 before any command has run.
		/// </summary>
		public int m_iBeforeCmdRet;
	}
	/// <summary>
	/// One entry per slot, passed by ref to handlers so their changes persist.
	/// </summary>
	stCmdParam[] m_CmdParam;

		// スクリプトバッファデータ
	CScriptBuffer[] m_ScriptArray;
	/// <summary>
	/// True means the slot is idle; Create sets every flag to true, and AnalyzeScript or
	/// SetOtherProcess clears one.
	/// </summary>
	bool[] m_bEndFlag;

	// 読み込んだバッファー依存する位置情報
	int m_iSubProgress;


	// 読み込んだスクリプトバッファの最大数
	int m_iLoadBuffNum;


	// IF文の引数スタック
	enum eLOGIC_DEF
	{
		eLOGIC_DEF_NONE = 0,	// 論理式にかからない
		eLOGIC_DEF_AND,		// 論理積
		eLOGIC_DEF_OR,			// 論理和
	}
	public enum eIF_COMP
	{
		eIF_COMP_EQUAL = 0,		// 等しい
		eIF_COMP_NOT_EQUAL,		// ==でない
		eIF_COMP_OVER,			// 以上
		eIF_COMP_BELOW,			// 以下
		eIF_COMP_GREATER_THAN,	// より大きい
		eIF_COMP_LESS_THAN,		// より小さい
	}
	/// <summary>
	/// Tokens pushed by SetIfStackData: 0 and 1 are operand results, and the negative values are
	/// operators and bracket markers.
	/// </summary>
	public enum eIF_STACK_DATA
	{
		eIF_STACK_BRACKET_END = -4,		// カッコから一度抜け出す
		eIF_STACK_BRACKET_START = -3,	// カッコで式を囲む
		eIF_STACK_OR = -2,				// OR
		eIF_STACK_AND = -1,				// AND
		eIF_STACK_FALSE = 0,			// false
		eIF_STACK_TRUE = 1,				// true
	}

	/// <summary>
	/// Fixed 256-entry token stack allocated by Create; m_iIfStackCnt counts the pushed tokens.
	/// </summary>
	int[] m_iIfStack;


	// 追い抜き用の情報
	int m_iIfStackCnt;

	/// <summary>
	/// スクリプトの暗号化IDの記録リスト
	/// </summary>
	short[] m_iCharaIDTable;
	/// <summary>
	/// スクリプトの名前テーブル
	/// </summary>
	string[] m_strSpeakerTable;

	// 実行中のバッファ番号
	int m_iNowBufferNum;


	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CScriptEngine()
	{
		Initialize();
	}
	/// <summary>
	/// デストラクタ
	/// </summary>
	~CScriptEngine()
	{
		Release();
	}
	/// <summary>
	/// 解放処理
	/// </summary>
	public void Release()
	{
	}
	/// <summary>
	/// ゲーム開始時の初期化
	/// </summary>
	public void Initialize()
	{
		// Drops the arrays and resets the counters; Create must run afterwards before Update,
		// AnalyzeScript or SetIfStackData are used.
		m_ScriptArray = null;

		m_iIfStack = null;

		m_bEndRequest = null;

		m_iIfStackCnt = 0;

		m_iNowBufferNum = 0;
		// -1 means no parallel slot has been claimed.
		m_iOtherProcessNum = -1;

	}
	/// <summary>
	/// インスタンスの生成
	/// ゲーム開始時、変数宣言ののち、ここで生成する
	/// </summary>
	public void Create(stEngineCreateParam a_Param)
	{
		// m_iBuffMax fixes the slot count that every later loop uses.
		m_CreateParam = a_Param;

		m_ScriptArray = new CScriptBuffer[m_CreateParam.m_iBuffMax];

		m_CmdParam = new stCmdParam[m_CreateParam.m_iBuffMax];
		for (int i = 0; i < m_CreateParam.m_iBuffMax; ++i)
		{
			m_CmdParam[i].m_fTime = 0;
			m_CmdParam[i].m_iCount = 0;
			m_CmdParam[i].m_iProgress = 0;
			m_CmdParam[i].m_iMsgProgress = 0;

			m_CmdParam[i].m_TextWindow = m_CreateParam.m_TextWindow;
			m_CmdParam[i].m_SelectWindow = m_CreateParam.m_SelectWindow;
			// With a maximum of zero the array stays null, and the buffer receives null for that
			// kind of variable.
			if (m_CreateParam.m_iIntVarMax > 0)
			{
				m_CmdParam[i].m_iVarArray = new int[m_CreateParam.m_iIntVarMax];
			}
			if (m_CreateParam.m_iFloatVarMax > 0)
			{
				m_CmdParam[i].m_fVarArray = new float[m_CreateParam.m_iFloatVarMax];
			}
			if (m_CreateParam.m_iStringVarMax > 0)
			{
				m_CmdParam[i].m_sVarArray = new string[m_CreateParam.m_iStringVarMax];
				for(int j = 0; j < m_CmdParam[i].m_sVarArray.Length; ++j)
				{
					// String variables start as empty strings rather than null.
					m_CmdParam[i].m_sVarArray[j] = string.Empty;
				}
			}
			m_CmdParam[i].m_ScriptEngine = this;
			m_CmdParam[i].m_ScriptParam = m_CreateParam.m_ScriptParam;

			m_CmdParam[i].m_iBeforeCmdRet = -1;
		}

		for (int i = 0; i < m_CreateParam.m_iBuffMax; ++i)
		{
			// Each buffer gets its slot's arrays by reference, which is why CopyOtherProcessVar
			// copies in place.
			m_ScriptArray[i] = new CScriptBuffer(m_CmdParam[i].m_iVarArray, m_CmdParam[i].m_fVarArray, m_CmdParam[i].m_sVarArray);
		}

		m_bEndFlag = new bool[m_CreateParam.m_iBuffMax];
		m_bEndRequest = new bool[m_CreateParam.m_iBuffMax];
		for (int i = 0; i < m_bEndFlag.Length; ++i)
		{
			// Slots start finished, so IsEnd is true and Update skips every slot until a script is
			// analyzed.
			m_bEndFlag[i] = true;
			m_bEndRequest[i] = false;
		}

		m_iIfStack = new int[256];
		m_iIfStackCnt = 0;
	}
	/// <summary>
	/// 処理更新
	/// </summary>
	public void Update(float a_fDeltaTime)
	{
		// The slot being executed; GetNowScriptBuffer and CopyOtherProcessVar read it, and after
		// the loop it equals m_iBuffMax.
		m_iNowBufferNum = 0;
		while(m_iNowBufferNum < m_CreateParam.m_iBuffMax)
		{
			m_CmdParam[m_iNowBufferNum].m_fDeltaTime = a_fDeltaTime;
			// A slot claimed by SetOtherProcess during this loop runs in the same Update only if
			// its index is higher than the current slot's.
			ExecCommand(m_ScriptArray[m_iNowBufferNum]);
			++m_iNowBufferNum;
		}
	}

	/// <summary>
	/// コマンドを実行する。
	/// </summary>
	void ExecCommand(CScriptBuffer a_Script)
	{
		// コマンドの戻り値パラメータ
		int _iRetParam = 0;
		UInt32 _CategoryID;
		UInt32 _CmdID;

		// 終了フラグが立っている場合、抜ける
		if (m_bEndFlag[m_iNowBufferNum])
		{
			return;
		}

		if (!a_Script.LoadFlag)
		{
			return;
		}
		// Loops while the handler returns NEXT or a jump offset, so several commands can run in
		// one Update; BREAK, CONTINUE and END leave the loop after the switch has acted on them.
		while (_iRetParam >= -1)
		{
			_CategoryID = a_Script.GetCategoryID();
			_CmdID = a_Script.GetCommandID();

			_iRetParam = m_CreateParam.m_CmdTable.CommandUpdate(_CategoryID, _CmdID, ref a_Script, ref m_CmdParam[m_iNowBufferNum]);

			// 終了要求が合った場合は、切り上げのための偽装を行う
			if (m_bEndRequest[m_iNowBufferNum])
			{
				// With an end request pending, BREAK and CONTINUE become NEXT, so the slot does
				// not pause and keeps advancing within this call until a command returns END.
				if( _iRetParam == (int)eCMD_RETURN_PARAM.eCMD_RET_BREAK ||
					_iRetParam == (int)eCMD_RETURN_PARAM.eCMD_RET_CONTINUE)
				{
					_iRetParam = (int)eCMD_RETURN_PARAM.eCMD_RET_NEXT;
				}
			}
			
			m_CmdParam[m_iNowBufferNum].m_iBeforeCmdRet = _iRetParam;

			switch(_iRetParam)
			{
				// ブレイクで抜けた場合、次のコマンドを読み込む
				case (int)eCMD_RETURN_PARAM.eCMD_RET_BREAK:
				// 確認用のコマンドから抜けた場合パラメータをリセットして、次のコマンドを読み込む
				case (int)eCMD_RETURN_PARAM.eCMD_RET_NEXT:
					// BREAK advances like NEXT, but because it is below -1 it also ends this
					// slot's turn.
					a_Script.NextCommand();
					break;

				// コンティニューで戻ってきた場合、同じコマンドを更新する
				case (int)eCMD_RETURN_PARAM.eCMD_RET_CONTINUE:
					// CONTINUE stays on the same command and only resets its argument cursors, so
					// the handler runs again from its first argument on the next Update.
					a_Script.SetCommand();
					break;

				// ENDの場合スクリプトをを終了させる
				case (int)eCMD_RETURN_PARAM.eCMD_RET_END:
					// The buffer stays loaded, so GetEmptyScriptBuffer never hands this slot out
					// again.
					m_bEndFlag[m_iNowBufferNum] = true;
					break;
					
				default:
					// Any non-negative value is a jump offset relative to the first command.
					a_Script.JumpCommand(_iRetParam);
					break;
			}
		}
	}

	/// <summary>
	/// スクリプトデータの解析。
	/// 空きバッファに解析結果を詰める。
	/// </summary>
	public int AnalyzeScript(UnityEngine.Object a_ScriptData, UnityEngine.Object a_WordsData = null)
	{
		// Fills the lowest free slot and returns its index, or -1 when every slot is loaded.
		// Clearing the end flag makes the slot run from its first command on the next Update.
		int _iEmptyScriptBuffer = GetEmptyScriptBuffer();
		if (_iEmptyScriptBuffer != -1)
		{
			m_ScriptArray[_iEmptyScriptBuffer].Analyze(a_ScriptData);
			if (a_WordsData != null)
			{
				m_ScriptArray[_iEmptyScriptBuffer].WordsAnalyze(a_WordsData);
			}
			m_bEndFlag[_iEmptyScriptBuffer] = false;
		}
		return _iEmptyScriptBuffer;
	}
	public int AnalyzeScript(byte[] a_ScriptData, byte[] a_WordsData = null)
	{
		int _iEmptyScriptBuffer = GetEmptyScriptBuffer();
		if (_iEmptyScriptBuffer != -1)
		{
			m_ScriptArray[_iEmptyScriptBuffer].Analyze(a_ScriptData);
			if (a_WordsData != null)
			{
				m_ScriptArray[_iEmptyScriptBuffer].WordsAnalyze(a_WordsData);
			}
			m_bEndFlag[_iEmptyScriptBuffer] = false;
		}
		return _iEmptyScriptBuffer;
	}

	/// <summary>
	/// 読み込んでいないバッファを返す。
	/// </summary>
	int GetEmptyScriptBuffer()
	{
		// フラグ
		bool _bLoadFlag = false;
		// 空きバッファ番号
		int _iLoadIndex = -1;

		// Returns the first slot whose buffer is not loaded; slots that reached END stay loaded
		// and are skipped.
		for (int i = 0; i < m_CreateParam.m_iBuffMax; ++i)
		{
			_bLoadFlag = m_ScriptArray[i].LoadFlag;
			if (!_bLoadFlag)
			{
				_iLoadIndex = i;
				break;
			}
		}

		return _iLoadIndex;
	}

	/// <summary>
	/// キャラ名テーブルを読み込む。
	/// </summary>
	public void AnalyzeSpeakerTable(UnityEngine.Object a_SpeakerData)
	{
		TextAsset _Asset = new TextAsset();
		_Asset = a_SpeakerData as TextAsset;

		AnalyzeSpeakerTable(_Asset.bytes);
	}
	/// <summary>
	/// Layout: a 4-byte type name, a UInt16 count n, n Int16 IDs, then n names, each a UInt16 byte
	/// length plus UTF-8 bytes. With n = 2, the IDs sit at 6 to 9 and the first name length at 10.
	/// The type name is read but not used, and both tables are replaced on each call.
	/// </summary>
	public void AnalyzeSpeakerTable(byte[] a_SpeakerData)
	{
		byte[] _bData = a_SpeakerData;
		int _iOffsetCnt = 0;

		// スクリプトタイプの取得
		System.String _sType = System.Text.Encoding.GetEncoding("utf-8").GetString(_bData, _iOffsetCnt, 4);
		_iOffsetCnt += 4;

		// データ数の取得
		UInt16 _uiCharaNum = System.BitConverter.ToUInt16(_bData, _iOffsetCnt);
		_iOffsetCnt += 2;

		m_iCharaIDTable = new short[_uiCharaNum];
		m_strSpeakerTable = new string[_uiCharaNum];

		// 暗号化IDの取得
		for (int i = 0; i < _uiCharaNum; ++i)
		{
			m_iCharaIDTable[i] = System.BitConverter.ToInt16(_bData, _iOffsetCnt);
			_iOffsetCnt += 2;
		}
		
		// 登録されている名前の取得
		for (int i = 0; i < _uiCharaNum; ++i)
		{
			UInt16 _uiSize = System.BitConverter.ToUInt16(_bData, _iOffsetCnt);
			_iOffsetCnt += 2;
			m_strSpeakerTable[i] = System.Text.Encoding.GetEncoding("utf-8").GetString(_bData, _iOffsetCnt, _uiSize);
			_iOffsetCnt += _uiSize;
		}
	}


	/// <summary>
	/// スクリプトバッファを返す
	/// </summary>
	public CScriptBuffer GetScriptBuffer(int a_iBufferNum)
	{
		return m_ScriptArray[a_iBufferNum];
	}
	public CScriptBuffer GetNowScriptBuffer()
	{
		return GetScriptBuffer(m_iNowBufferNum);
	}
	/// <summary>
	/// Slot used for the parallel process; it is claimed once and reused by every later
	/// SetOtherProcess.
	/// </summary>
	int m_iOtherProcessNum;
	/// <summary>
	/// Per-slot request to wind down, which ExecCommand honours by turning BREAK and CONTINUE into
	/// NEXT.
	/// </summary>
	bool[] m_bEndRequest;
	/// <summary>
	/// 多重処理のためのジャンプ処理。
	/// </summary>
	public void SetOtherProcess(int a_iJumpSize)
	{
		// 多重処理ないでの初期化部分
		if (m_iOtherProcessNum == -1)
		{
			// バッファーの空きを取得
			m_iOtherProcessNum = GetEmptyScriptBuffer();
			// When every slot is taken the call does nothing and the number stays -1, so the next
			// call tries again.
			if (m_iOtherProcessNum == -1)
			{
				return;
			}
			// 読み込みフラグを立てる
			m_ScriptArray[m_iOtherProcessNum].LoadFlag = true;
			// i番目のスクリプトと同じスクリプトを読み込む
			m_ScriptArray[m_iOtherProcessNum].Analyze(m_ScriptArray[m_iNowBufferNum].BinData);
		}

		// Later calls skip the setup and restart the same slot: its end state and request are
		// cleared, and it jumps to the offset in the script copied from whichever slot made the
		// first call.
		m_bEndRequest[m_iOtherProcessNum] = false;
		m_bEndFlag[m_iOtherProcessNum] = false;
		m_ScriptArray[m_iOtherProcessNum].JumpCommand(a_iJumpSize);
	}
	/// <summary>
	/// その他処理のスクリプトをgetする。
	/// </summary>
	public int GetOtherProcessNum()
	{
		return m_iOtherProcessNum;
	}
	/// <summary>
	/// パラレル処理を終了するフラグを立てる。
	/// </summary>
	public void SetOtherProcessEndRequest(bool a_bFlag, int a_iBuffNum)
	{
		// -1, which GetOtherProcessNum returns before any parallel slot exists, is ignored.
		if (a_iBuffNum != -1)
		{
			m_bEndRequest[a_iBuffNum] = a_bFlag;
		}
	}
	public bool GetOtherProcessEndRequest(int a_iBuffNum)
	{
		bool _bRet = false;
		// Returns false for slot 0 and for indexes outside the array.
		if (a_iBuffNum > 0 && a_iBuffNum < m_bEndRequest.Length)
		{
			_bRet = m_bEndRequest[a_iBuffNum];
		}
		return _bRet;
	}
	/// <summary>
	/// その他の処理がすべて終了したか
	/// </summary>
	public bool GetOtherProcessEnd()
	{
		// True when no parallel slot has been claimed; otherwise that slot's end flag.
		bool _bFlag = true;
		if (m_iOtherProcessNum != -1)
		{
			_bFlag = m_bEndFlag[m_iOtherProcessNum];
		}
		return _bFlag;
	}

	/// <summary>
	/// 暗号化番号のリストからキャラIDを返す。
	/// </summary>
	/// <param name="a_SpeakerID">暗号化ID</param>
	public short GetCharaID(short a_SpeakerID)
	{
		// Indexes the table directly, so AnalyzeSpeakerTable must have run and the ID must be
		// below its count.
		return m_iCharaIDTable[a_SpeakerID];
	}
	/// <summary>
	/// 登録されている名前のリストから、発話者の名前を返す。
	/// </summary>
	public string GetSpeakerName(short a_SpeakerID)
	{
		return m_strSpeakerTable[a_SpeakerID];
	}


	/// <summary>
	/// 条件分岐のステータスをセットする。
	/// </summary>
	public void SetIfStackData(int a_iStackData)
	{
		// Callers must keep pending tokens to 256 or fewer; a top-level IfStackCalc empties the
		// stack.
		m_iIfStack[m_iIfStackCnt] = a_iStackData;
		++m_iIfStackCnt;
	}


	/// <summary>
	/// スタックから条件式を得る
	/// </summary>
	public bool IfStackCalc(ref int a_iOffsetCnt, int a_iStackStartCnt = 0)
	{
		// Evaluates the tokens strictly left to right with no precedence, so TRUE, OR, FALSE, AND,
		// FALSE gives (true || false) && false = false. _iPrevData holds the running result as 0
		// or 1, or -1 before the first operand. An operand that follows another with no operator
		// between them is ignored.
		int _iPrevData = -1;
		int _iActiveLogic = 0;
		int _iCurData = 0;
		bool _bRetData = false;

		// 処理終了時の要素数
		int _EndStackData = 0;

		for (int i = a_iStackStartCnt; i < m_iIfStackCnt; ++i)
		{
			_iCurData = m_iIfStack[i];
			switch (_iCurData)
			{
				// 終了タグ <--
				case (int)eIF_STACK_DATA.eIF_STACK_BRACKET_END:
					a_iOffsetCnt = i;

					return _bRetData;

				// 開始タグ -->
				case (int)eIF_STACK_DATA.eIF_STACK_BRACKET_START:
					// The inner call starts after the bracket and stores the end marker's index in
					// _EndStackData; setting i to that index makes the loop resume after the
					// marker.
					_bRetData = IfStackCalc(ref _EndStackData, i + 1);
					if (_iPrevData == -1)
					{
						_iPrevData = Convert.ToInt32(_bRetData);
					}
					else
					{
						if (_iActiveLogic == (int)eLOGIC_DEF.eLOGIC_DEF_OR)
						{
							_bRetData = Convert.ToBoolean(_iPrevData) || _bRetData;
							_iPrevData = Convert.ToInt32(_bRetData);

							_iActiveLogic = (int)eLOGIC_DEF.eLOGIC_DEF_NONE;
						}
						else if (_iActiveLogic == (int)eLOGIC_DEF.eLOGIC_DEF_AND)
						{
							_bRetData = Convert.ToBoolean(_iPrevData) && _bRetData;
							_iPrevData = Convert.ToInt32(_bRetData);

							_iActiveLogic = (int)eLOGIC_DEF.eLOGIC_DEF_NONE;
						}
					}

					// 再帰処理で
					i = _EndStackData;
					break;

				// ||である
				case (int)eIF_STACK_DATA.eIF_STACK_OR:
					_iActiveLogic = (int)eLOGIC_DEF.eLOGIC_DEF_OR;
					break;

				// &&である
				case (int)eIF_STACK_DATA.eIF_STACK_AND:
					_iActiveLogic = (int)eLOGIC_DEF.eLOGIC_DEF_AND;
					break;

				// falseだった場合(false)を、通過した場合のみ(true)を値とする
				case (int)eIF_STACK_DATA.eIF_STACK_FALSE:
				case (int)eIF_STACK_DATA.eIF_STACK_TRUE:
					if (_iPrevData == -1)
					{
						_iPrevData = _iCurData;
						_bRetData = Convert.ToBoolean(_iCurData);
					}
					else
					{
						if (_iActiveLogic == (int)eLOGIC_DEF.eLOGIC_DEF_OR)
						{
							_bRetData = Convert.ToBoolean(_iPrevData) || Convert.ToBoolean(_iCurData);
							_iPrevData = Convert.ToInt32(_bRetData);

							_iActiveLogic = (int)eLOGIC_DEF.eLOGIC_DEF_NONE;
						}
						else if (_iActiveLogic == (int)eLOGIC_DEF.eLOGIC_DEF_AND)
						{
							_bRetData = Convert.ToBoolean(_iPrevData) && Convert.ToBoolean(_iCurData);
							_iPrevData = Convert.ToInt32(_bRetData);

							_iActiveLogic = (int)eLOGIC_DEF.eLOGIC_DEF_NONE;
						}
					}
					break;
			}
		}

		// Only the outermost call, which starts at 0, empties the stack; nested calls leave the
		// tokens for their caller.
		if (a_iStackStartCnt == 0)
		{
			Array.Clear(m_iIfStack, 0, m_iIfStackCnt);
			m_iIfStackCnt = 0;
		}

		return _bRetData;
	}


	/// <summary>
	/// 終了判定用の関数
	/// </summary>
	public bool IsEnd()
	{
		// False before Create; afterwards true only when every slot's end flag is set, which
		// includes a freshly created engine.
		if (m_bEndFlag == null)
		{
			return false;
		}
		for (int i = 0; i < m_bEndFlag.Length; ++i)
		{
			if (!m_bEndFlag[i])
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// シーンごとに必要なパラメータを返す
	/// </summary>
	public CScriptParam GetScriptParam()
	{
		return m_CreateParam.m_ScriptParam;
	}

	/// <summary>
	/// スクリプト内の変数を設定する。
	/// </summary>
	public void CopyOtherProcessVar()
	{
		// Copies the executing slot's variables into every other slot's arrays in place, so each
		// buffer holding those arrays sees the new values. Create sized all slots alike, so a
		// non-null source always has a target. After Update returns, m_iNowBufferNum equals the
		// slot count and this guard makes the call do nothing.
		if (m_iNowBufferNum < 0 || m_iNowBufferNum >= m_CmdParam.Length)
		{
			return;
		}
		for (int i = 0; i < m_CmdParam.Length; ++i)
		{
			if (i == m_iNowBufferNum)
			{
				continue;
			}
			if (m_CmdParam[m_iNowBufferNum].m_iVarArray != null)
			{
				m_CmdParam[m_iNowBufferNum].m_iVarArray.CopyTo(m_CmdParam[i].m_iVarArray, 0);
			}
			if (m_CmdParam[m_iNowBufferNum].m_fVarArray != null)
			{
				m_CmdParam[m_iNowBufferNum].m_fVarArray.CopyTo(m_CmdParam[i].m_fVarArray, 0);
			}
			if (m_CmdParam[m_iNowBufferNum].m_sVarArray != null)
			{
				m_CmdParam[m_iNowBufferNum].m_sVarArray.CopyTo(m_CmdParam[i].m_sVarArray, 0);
			}
		}
	}
}

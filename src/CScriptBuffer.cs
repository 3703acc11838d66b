/*
 * Decodes a compiled binary script and walks through it one command at a time. Analyze records the
 * header and the chunk boundaries. SetCommand decodes the command under the read cursor, and the
 * Read methods then consume that command's arguments in order. NextCommand and JumpCommand move
 * the cursor and re-run SetCommand, so argument reading always restarts at the new command's first
 * argument. The variable arrays passed in at construction are held by reference, so a
 * variable-typed argument sees whatever value the arrays' owner last wrote; a separate word table
 * and tap maximum come from WordsAnalyze.
 */
using System;
using UnityEngine;

public class CScriptBuffer
{
    /// <summary>
    /// Type byte stored for each argument in the command's type block. RAW means the value sits
    /// inline in the data block; each VAR kind means the first data byte indexes the matching
    /// variable array.
    /// </summary>
    private enum eARG_TYPE
    {
        eARG_TYPE_RAW = 0,
        eARG_TYPE_INT_VAR,
        eARG_TYPE_FLOAT_VAR,
        eARG_TYPE_STRING_VAR,
    }

    // チャンクの構造
    struct stCommandData
    {
        // 発動条件imgのコマンドサイズ
        public int m_iCmdSize;
        // 引数の数
        public uint m_uiArgNum;
        // 命令カテゴリ
        public ushort m_uiCategoryID;
        // 命令ID
        public ushort m_uiCmdID;
        // 引数のタイプの開始位置
        public int m_iArgTypeStart;
        // 引数の値の開始位置
        public int m_iArgDataStart;
        // 引数の読み取り位置のオフセット値
        public int m_iArgTypeOffset;
        /// <summary>
        /// Bytes of argument data consumed so far; each Read adds its slot width, while the type
        /// offset grows by exactly one per argument.
        /// </summary>
        public int m_iArgDataOffset;

    }

    // 生成データ
    private byte[] m_BinData;
    /// <summary>
    /// Set by Analyze, and by the engine when it claims a buffer; the engine treats a buffer whose
    /// flag is false as free.
    /// </summary>
    bool m_bLoad;
    /// <summary>
    /// Starts at -1 after Initialize and is only exposed through ScriptNum.
    /// </summary>
    int m_iScriptNum;

    /// <summary>
    /// Script blob header: a 4-byte UTF-8 type name, an Int16 command count and four reserved Int32
    /// values, 22 bytes in all.
    /// </summary>
    struct stHeaderData
    {
        public string m_ScriptTypeName;
        public short m_iAllCmdNum;
        public int[] m_iReserve;
    }

    /// <summary>
    /// Word blob header: a 4-byte type name, a UInt16 word count, a UInt16 tap maximum and four
    /// reserved Int32 values, 24 bytes, followed by the length-prefixed words.
    /// </summary>
    struct stWordsData
    {
        public string m_ScriptTypeName;
        public ushort m_uiAllWordsNum;
        public ushort m_uiTapMax;
        public int[] m_iReserve;
        public string[] m_sWordsTable;
    }
    stHeaderData m_stHeaderData;
    /// <summary>
    /// Decoded header of the current command, rewritten by every SetCommand call.
    /// </summary>
    stCommandData m_stCommandData;
    stWordsData m_stWordsData;

    // スクリプト内で扱える変数情報
    int[] m_iVarArray;
    float[] m_fVarArray;
    string[] m_sVarArray;

    // 値
    int m_iCmdChunkStart;
    /// <summary>
    /// Absolute offset where the string chunk begins, right after the last command; raw string
    /// arguments store positions relative to it.
    /// </summary>
    int m_iStrChunkStart;
    /// <summary>
    /// Absolute offset of the current command's first byte.
    /// </summary>
    int m_iReadBinOffset;

    // 単語の読み込みチャンク中の読み込みが行われている位置
    int m_iIndex;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public CScriptBuffer(int[] a_iVarArray, float[] a_fVarArray, string[] a_sVarArray)
    {
        Initialize(a_iVarArray, a_fVarArray, a_sVarArray);
    }
    /// <summary>
    /// Marks the buffer unloaded and keeps the variable arrays by reference; an array is null when
    /// the engine was created with zero variables of that kind. The binary data and the word table
    /// are left as they are.
    /// </summary>
    public void Initialize(int[] a_iVarArray, float[] a_fVarArray, string[] a_sVarArray)
    {
        m_bLoad = false;
        m_iScriptNum = -1;
        m_iVarArray = a_iVarArray;
        m_fVarArray = a_fVarArray;
        m_sVarArray = a_sVarArray;
    }
    /// <summary>
    /// 読み込みフラグ
    /// </summary>
    public bool LoadFlag
    {
        set
        {
            m_bLoad = value;
        }

        get
        {
            return m_bLoad;
        }
    }
    /// <summary>
    /// スクリプトデータの番号
    /// </summary>
    public int ScriptNum
    {
        set
        {
            m_iScriptNum = value;
        }
        get
        {
            return m_iScriptNum;
        }
    }
    /// <summary>
    /// スクリプトの単語テーブル読み込み
    /// </summary>
    public void WordsAnalyze(UnityEngine.Object a_ScriptData)
    {
        // If the object is not a TextAsset, the as-cast yields null and reading bytes throws
        // NullReferenceException.
        TextAsset _Asset = new TextAsset();
        _Asset = a_ScriptData as TextAsset;

        WordsAnalyze(_Asset.bytes);
    }
    /// <summary>
    /// Parses with a running offset: 24 header bytes, then for each word a UInt16 byte length
    /// followed by that many UTF-8 bytes. For example, a length of 5 read at offset 24 gives a word
    /// from bytes 26 to 30, and the next length is read at 31. A null array returns early and
    /// leaves any earlier table in place.
    /// </summary>
    public void WordsAnalyze(byte[] a_ScriptData)
    {
        if (a_ScriptData == null)
        {
            return;
        }
        // 処理済みのデータ数
        int _iOffsetCnt = 0;

        // スクリプトタイプ名
        m_stWordsData.m_ScriptTypeName = System.Text.Encoding.GetEncoding("utf-8").GetString(a_ScriptData, _iOffsetCnt, 4);
        _iOffsetCnt += 4;
        // スクリプトのコマンドの総数
        m_stWordsData.m_uiAllWordsNum = System.BitConverter.ToUInt16(a_ScriptData, _iOffsetCnt);
        _iOffsetCnt += 2;
        // スクリプトのタップ数
        m_stWordsData.m_uiTapMax = System.BitConverter.ToUInt16(a_ScriptData, _iOffsetCnt);
        _iOffsetCnt += 2;

        m_stWordsData.m_iReserve = new int[4];
        for (int i = 0; i < 4; ++i)
        {
            m_stWordsData.m_iReserve[i] = System.BitConverter.ToInt32(a_ScriptData, _iOffsetCnt);
            // 読み込んだサイズ分進める
            _iOffsetCnt += 4;
        }

        // A word count of zero yields an empty table.
        m_stWordsData.m_sWordsTable = new string[m_stWordsData.m_uiAllWordsNum];
        for (ushort u = 0; u < m_stWordsData.m_uiAllWordsNum; u++)
        {
            // 文字列長を取得
            ushort _uiStrSize = System.BitConverter.ToUInt16(a_ScriptData, _iOffsetCnt);
            _iOffsetCnt += 2;
            // 文字列の取得
            m_stWordsData.m_sWordsTable[u] = System.Text.Encoding.GetEncoding("utf-8").GetString(a_ScriptData, _iOffsetCnt, _uiStrSize);
            _iOffsetCnt += _uiStrSize;
        }
    }
    /// <summary>
    /// 単語テーブルの文字列を返す。
    /// </summary>
    public string GetWords(int a_iID)
    {
        // Indexes the table directly, so WordsAnalyze must have run and the ID must be below the
        // header's word count.
        return m_stWordsData.m_sWordsTable[a_iID];
    }
    /// <summary>
    /// スクリプトの解析
    /// </summary>
    public void Analyze(UnityEngine.Object a_ScriptData)
    {
        TextAsset _Asset = new TextAsset();
        _Asset = a_ScriptData as TextAsset;

        Analyze(_Asset.bytes);
    }
    /// <summary>
    /// Keeps a reference to the array rather than a copy, then walks past the header and every
    /// command to find where the string chunk starts. Each command begins with its own Int32 total
    /// size, so skipping is a chain of size jumps: with commands of 14 and 20 bytes after the
    /// 22-byte header, the string chunk starts at 22 + 14 + 20 = 56. A null array returns without
    /// touching any state.
    /// </summary>
    public void Analyze(byte[] a_ScriptData)
    {
        if (a_ScriptData == null)
        {
            return;
        }

        // バイナリデータ
        m_BinData = a_ScriptData;

        int _iOffsetCnt = 0;
        int _iSize = 0;

        // スクリプトタイプ名
        m_stHeaderData.m_ScriptTypeName = System.Text.Encoding.GetEncoding("utf-8").GetString(m_BinData, _iOffsetCnt, 4);
        _iOffsetCnt += 4;
        // スクリプトのコマンドの総数
        m_stHeaderData.m_iAllCmdNum = System.BitConverter.ToInt16(m_BinData, _iOffsetCnt);
        _iOffsetCnt += 2;

        m_stHeaderData.m_iReserve = new int[4];
        for (int i = 0; i < 4; ++i)
        {
            m_stHeaderData.m_iReserve[i] = System.BitConverter.ToInt32(m_BinData, _iOffsetCnt);
            // 読み込んだサイズ分進める
            _iOffsetCnt += 4;
        }

        m_iCmdChunkStart = _iOffsetCnt;

        // With a command count of zero the string chunk starts at 22, and SetCommand still decodes
        // whatever bytes sit there.
        for (int i = 0; i < m_stHeaderData.m_iAllCmdNum; ++i)
        {
            _iSize = System.BitConverter.ToInt32(m_BinData, _iOffsetCnt);
            _iOffsetCnt += _iSize;
        }

        m_iStrChunkStart = _iOffsetCnt;

        // 最初のコマンド取得用のオフセット
        m_iReadBinOffset = m_iCmdChunkStart;
        // スクリプトの引数にかかわる値を取得
        SetCommand();

        // フラグを、読み込み済みに設定
        m_bLoad = true;
    }
    /// <summary>
    /// 文字列の引数を返す。
    /// </summary>
    public string ReadStr()
    {
        // 変数参照用のオフセットを追加
        int _iAddArgTypeOffset = m_stCommandData.m_iArgTypeStart + m_stCommandData.m_iArgTypeOffset;
        int _iAddArgDataOffset = m_stCommandData.m_iArgDataStart + m_stCommandData.m_iArgDataOffset;

        string _sData = string.Empty;
        byte _iData = 0;
        // The type byte picks the source: a string variable takes its index from the first data
        // byte, and any other type is read as a UInt16 offset into the string chunk.
        byte _ArgType = m_BinData[_iAddArgTypeOffset];
        if (_ArgType == (byte)eARG_TYPE.eARG_TYPE_STRING_VAR)
        {
            _iData = m_BinData[_iAddArgDataOffset];
            _sData = m_sVarArray[_iData];
        }
        else
        {
            // 文字列チャンクのオフセットを取得
            ushort _uiStrChunkOffset = System.BitConverter.ToUInt16(m_BinData, _iAddArgDataOffset);
            // 文字列個数を取得
            int _iStrDataOffsetCnt = m_iStrChunkStart + _uiStrChunkOffset;
            // 文字列長を取得
            ushort _uiStrSize = System.BitConverter.ToUInt16(m_BinData, _iStrDataOffsetCnt);
            // A raw string is stored as a UInt16 byte length followed by UTF-8 bytes. For example,
            // chunk offset 6 with the chunk at 56 reads the length at 62 and the text from 64.
            _iStrDataOffsetCnt += 2;
            // 文字列
            _sData = System.Text.Encoding.GetEncoding("utf-8").GetString(m_BinData, _iStrDataOffsetCnt, _uiStrSize);
        }

        // Every string argument takes a 2-byte data slot, even when only its first byte is used as
        // a variable index.
        m_stCommandData.m_iArgDataOffset += 2;
        m_stCommandData.m_iArgTypeOffset += 1;

        return _sData;
    }
    /// <summary>
    /// 8bit長の符号付き整数を返す。
    /// </summary>
    public sbyte ReadInt8()
    {
        // 変数参照用のオフセットを追加
        int _iAddArgDataOffset = m_stCommandData.m_iArgDataStart + m_stCommandData.m_iArgDataOffset;

        // Reads the slot as a raw value without consulting the type byte; the type cursor still
        // advances so it stays aligned with the next argument.
        sbyte _iData = (sbyte)m_BinData[_iAddArgDataOffset];

        m_stCommandData.m_iArgDataOffset += 1;
        m_stCommandData.m_iArgTypeOffset += 1;

        return _iData;
    }
    /// <summary>
    /// 8bit長の符号なし整数を返す。
    /// </summary>
    public byte ReadUInt8()
    {
        // 変数参照用のオフセットを追加
        int _iAddArgDataOffset = m_stCommandData.m_iArgDataStart + m_stCommandData.m_iArgDataOffset;

        byte _iData = m_BinData[_iAddArgDataOffset];

        m_stCommandData.m_iArgDataOffset += 1;
        m_stCommandData.m_iArgTypeOffset += 1;

        return _iData;

    }
    /// <summary>
    /// 16bit長の符号付き整数を返す。
    /// </summary>
    public short ReadInt16()
    {
        // 変数参照用のオフセットを追加
        int _iAddArgDataOffset = m_stCommandData.m_iArgDataStart + m_stCommandData.m_iArgDataOffset;

        // BitConverter reads in the machine's byte order, so the script bytes must be laid out in
        // that order.
        short _iData = System.BitConverter.ToInt16(m_BinData, _iAddArgDataOffset);

        m_stCommandData.m_iArgDataOffset += 2;
        m_stCommandData.m_iArgTypeOffset += 1;

        return _iData;
    }
    /// <summary>
    /// 16bit長の符号なし整数を返す。
    /// </summary>
    public ushort ReadUInt16()
    {
        // 変数参照用のオフセットを追加
        int _iAddArgDataOffset = m_stCommandData.m_iArgDataStart + m_stCommandData.m_iArgDataOffset;

        ushort _iData = System.BitConverter.ToUInt16(m_BinData, _iAddArgDataOffset);

        m_stCommandData.m_iArgDataOffset += 2;
        m_stCommandData.m_iArgTypeOffset += 1;

        return _iData;
    }
    /// <summary>
    /// 32bit長の符号付き整数を返す。
    /// </summary>
    public int ReadInt32()
    {
        // 変数参照用のオフセットを追加
        int _iAddArgTypeOffset = m_stCommandData.m_iArgTypeStart + m_stCommandData.m_iArgTypeOffset;
        int _iAddArgDataOffset = m_stCommandData.m_iArgDataStart + m_stCommandData.m_iArgDataOffset;

        int _iData = 0;
        byte _iValNum = 0;
        byte _ArgType = m_BinData[_iAddArgTypeOffset];
        // Integer and float variable references both take their index from the first data byte. A
        // float variable is cast, which truncates toward zero: 2.9 becomes 2 and -2.9 becomes -2.
        if (_ArgType == (byte)eARG_TYPE.eARG_TYPE_INT_VAR)
        {
            _iValNum = m_BinData[_iAddArgDataOffset];
            _iData = m_iVarArray[_iValNum];
        }
        else if (_ArgType == (byte)eARG_TYPE.eARG_TYPE_FLOAT_VAR)
        {
            _iValNum = m_BinData[_iAddArgDataOffset];
            _iData = (int)(m_fVarArray[_iValNum]);
        }
        else
        {
            _iData = System.BitConverter.ToInt32(m_BinData, _iAddArgDataOffset);
        }

        // The slot is 4 bytes whether the argument is inline or a variable reference, so the next
        // argument always starts 4 bytes later.
        m_stCommandData.m_iArgDataOffset += 4;
        m_stCommandData.m_iArgTypeOffset += 1;

        return _iData;
    }
    /// <summary>
    /// 32bit長の符号なし整数を返す。
    /// </summary>
    public uint ReadUInt32()
    {
        // 変数参照用のオフセットを追加
        int _iAddArgDataOffset = m_stCommandData.m_iArgDataStart + m_stCommandData.m_iArgDataOffset;

        uint _iData = System.BitConverter.ToUInt32(m_BinData, _iAddArgDataOffset);

        m_stCommandData.m_iArgDataOffset += 4;
        m_stCommandData.m_iArgTypeOffset += 1;

        return _iData;

    }
    /// <summary>
    /// 32bit長の浮動小数点を返す。
    /// </summary>
    public float ReadFloat()
    {
        // 変数参照用のオフセットを追加
        int _iAddArgDataOffset = m_stCommandData.m_iArgDataStart + m_stCommandData.m_iArgDataOffset;
        int _iAddArgTypeOffset = m_stCommandData.m_iArgTypeStart + m_stCommandData.m_iArgTypeOffset;

        float _iData = 0.0f;
        byte _iValNum = 0;
        byte _ArgType = m_BinData[_iAddArgTypeOffset];
        // 変数参照の場合
        if (_ArgType == (byte)eARG_TYPE.eARG_TYPE_FLOAT_VAR)
        {
            _iValNum = m_BinData[_iAddArgDataOffset];
            _iData = m_fVarArray[_iValNum];
        }
        else if (_ArgType == (byte)eARG_TYPE.eARG_TYPE_INT_VAR)
        {
            _iValNum = m_BinData[_iAddArgDataOffset];
            // An integer variable is widened to float here, the reverse of ReadInt32's
            // float-to-int cast.
            _iData = m_iVarArray[_iValNum];
        }
        // 値そのものの場合
        else
        {
            _iData = System.BitConverter.ToSingle(m_BinData, _iAddArgDataOffset);
        }
        m_stCommandData.m_iArgDataOffset += 4;
        m_stCommandData.m_iArgTypeOffset += 1;

        return _iData;
    }
    /// <summary>
    /// 64bit長の浮動小数点を返す。
    /// </summary>
    public double ReadDouble()
    {
        // 変数参照用のオフセットを追加
        int _iAddArgDataOffset = m_stCommandData.m_iArgDataStart + m_stCommandData.m_iArgDataOffset;

        double _iData = System.BitConverter.ToDouble(m_BinData, _iAddArgDataOffset);

        // Doubles take an 8-byte slot; reading any argument with the wrong width shifts every
        // later data read for this command.
        m_stCommandData.m_iArgDataOffset += 8;
        m_stCommandData.m_iArgTypeOffset += 1;

        return _iData;
    }
    /// <summary>
    /// 引数の論理値
    /// </summary>
    public bool ReadBool()
    {
        // 変数参照用のオフセットを追加
        int _iAddArgDataOffset = m_stCommandData.m_iArgDataStart + m_stCommandData.m_iArgDataOffset;

        // BitConverter.ToBoolean treats any non-zero byte as true.
        bool _iData = System.BitConverter.ToBoolean(m_BinData, _iAddArgDataOffset);

        m_stCommandData.m_iArgDataOffset += 1;
        m_stCommandData.m_iArgTypeOffset += 1;

        return _iData;
    }
    /// <summary>
    /// 次のコマンドを読み込む
    /// </summary>
    public void NextCommand()
    {
        // Moves past the current command using its own size field; for example, a 14-byte command
        // at 22 puts the next command at 36.
        m_iReadBinOffset += m_stCommandData.m_iCmdSize;
        SetCommand();
    }
    /// <summary>
    /// ジャンプコマンド
    /// </summary>
    /// <param name="a_iOffset">ジャンプ先のオフセット</param>
    public void JumpCommand(int a_iOffset)
    {
        // The offset is relative to the first command, so 0 returns to the start of the script.
        m_iReadBinOffset = m_iCmdChunkStart + a_iOffset;

        SetCommand();
    }

    /// <summary>
    /// コマンド進行をセットする
    /// </summary>
    public void SetCommand()
    {
        // Decodes the 10-byte command header: Int32 size, UInt16 argument count, UInt16 category
        // and UInt16 command ID. One type byte per argument follows, and the data block begins
        // right after them; for a command at 22 with 3 arguments, the types sit at 32 to 34 and
        // the data starts at 35. Resetting both cursors is what lets ExecCommand re-run the same
        // command from its first argument.
        int _iAddOffset = m_iReadBinOffset;

        // コマンドサイズ
        m_stCommandData.m_iCmdSize = System.BitConverter.ToInt32(m_BinData, _iAddOffset);
        _iAddOffset += 4;
        // 引数の数
        m_stCommandData.m_uiArgNum = System.BitConverter.ToUInt16(m_BinData, _iAddOffset);
        _iAddOffset += 2;

        m_stCommandData.m_uiCategoryID = System.BitConverter.ToUInt16(m_BinData, _iAddOffset);
        _iAddOffset += 2;
        m_stCommandData.m_uiCmdID = System.BitConverter.ToUInt16(m_BinData, _iAddOffset);
        _iAddOffset += 2;

        m_stCommandData.m_iArgTypeStart = _iAddOffset;
        m_stCommandData.m_iArgDataStart = _iAddOffset + (int)m_stCommandData.m_uiArgNum;


        // オフセットを初期化
        m_stCommandData.m_iArgTypeOffset = 0;
        m_stCommandData.m_iArgDataOffset = 0;
    }
    /// <summary>
    /// タップ最大数を返す。
    /// </summary>
    public UInt16 GetAllTapNum()
    {
        // Comes from the word blob, so it keeps its previous value until WordsAnalyze runs.
        return m_stWordsData.m_uiTapMax;
    }
    /// <summary>
    /// カテゴリIDを返す。
    /// </summary>
    public UInt32 GetCategoryID()
    {
        return m_stCommandData.m_uiCategoryID;
    }
    /// <summary>
    /// 命令IDを返す。
    /// </summary>
    public UInt32 GetCommandID()
    {
        return m_stCommandData.m_uiCmdID;
    }

    /// <summary>
    /// スクリプトの実データを返す。
    /// </summary>
    public byte[] BinData
    {
        get
        {
            // Returns the stored array itself; SetOtherProcess passes it to another buffer's
            // Analyze, so both buffers read the same bytes.
            return m_BinData;
        }
    }
}

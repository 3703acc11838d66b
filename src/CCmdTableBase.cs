using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// コマンドテーブルの基底。
/// Maps (category ID, command ID) of a script command to the function that runs it. A command
/// function reads its arguments from the buffer and answers a CScriptEngine.eCMD_RETURN_PARAM
/// value, or a jump offset (0 or more) from the start of the command chunk.
/// </summary>
public class CCmdTableBase
{
	/// <summary>
	/// コマンド関数
	/// </summary>
	public delegate int CommandFunc( ref CScriptBuffer a_Script, ref CScriptEngine.stCmdParam a_Param );

	// カテゴリごとのコマンド
	private Dictionary<uint, Dictionary<uint, CommandFunc>> m_Table = new Dictionary<uint, Dictionary<uint, CommandFunc>>();

	/// <summary>
	/// コマンドの登録 (派生クラスの Create から)
	/// </summary>
	public virtual void Create()
	{
	}

	/// <summary>
	/// コマンドを登録する。同じIDは上書き。
	/// </summary>
	protected void Entry( int a_iCategoryID, int a_iCmdID, CommandFunc a_Func )
	{
		Dictionary<uint, CommandFunc> Category;
		if( !m_Table.TryGetValue( (uint)a_iCategoryID, out Category ) )
		{
			Category = new Dictionary<uint, CommandFunc>();
			m_Table[ (uint)a_iCategoryID ] = Category;
		}
		Category[ (uint)a_iCmdID ] = a_Func;
	}

	/// <summary>
	/// 登録されているか
	/// </summary>
	public bool IsEntry( uint a_CategoryID, uint a_CmdID )
	{
		Dictionary<uint, CommandFunc> Category;
		return m_Table.TryGetValue( a_CategoryID, out Category ) && Category.ContainsKey( a_CmdID );
	}

	/// <summary>
	/// コマンドを1回実行する。知らないコマンドはスクリプトが壊れているので終了させる。
	/// </summary>
	public int CommandUpdate( uint a_CategoryID, uint a_CmdID, ref CScriptBuffer a_Script, ref CScriptEngine.stCmdParam a_Param )
	{
		Dictionary<uint, CommandFunc> Category;
		CommandFunc Func;
		if( !m_Table.TryGetValue( a_CategoryID, out Category ) || !Category.TryGetValue( a_CmdID, out Func ) )
		{
			Debug.LogError( "CCmdTable: unknown command category " + a_CategoryID + " id " + a_CmdID );
			return (int)CScriptEngine.eCMD_RETURN_PARAM.eCMD_RET_END;
		}
		return Func( ref a_Script, ref a_Param );
	}
}

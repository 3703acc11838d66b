/*
 * Builds a clickable list of the .bytes files under m_DataDirectory and its subfolders, and holds
 * the path the user picks. Awake finds UIGrid under ListPanel and fills it. Each row is a copy of
 * the CopyFileNameLabel template, labelled with the file name without extension and given the full
 * path. Clicking a row calls SetSelectFile, so GetSelectFile returns that path.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

/**
 * [FileDialogMain]
 * ファイルを選択するための画面
 */
public class FileDialogMain : MonoBehaviour {
	// シーンの設定値が無いので、作業フォルダの data/ のスクリプトを並べる
	public string m_DataDirectory = "data/Resources/Script";		/**< ディレクトリパス */
	public string m_EditorDataDirectory;		/**< ディレクトリパス */

	private GameObject m_UIGrid;	    /**< リストのGrid要素 */
	/// <summary>
	/// Empty until a row is clicked; CScriptViewer polls it each frame through GetSelectFile.
	/// </summary>
	private string m_SelectFilePath = string.Empty;		/**< 選択されたファイル */

	public FileDialogMain() {
	}

	// Use this for initialization
	void Awake () {
		/** リストのGridの取得 */
		Transform tf = gameObject.transform.Find( "ListPanel");
		if ( tf == null) {
			Debug.LogError( "ListPanel Not Found!");
		}
		else {
			Transform tfGrid = tf.Find( "UIGrid");
			if ( tfGrid == null) {
				Debug.LogError( "UIGrid Not Found!");
			}
			else {
				m_UIGrid = tfGrid.gameObject;
			}
		}
		/** リストの更新 */
		RefreshList();
	}

	/**
	 * [リストの更新]
	 * リスト要素を更新する
	 */
	void RefreshList() {
		/** 子供の削除 */
        for (int i = m_UIGrid.transform.childCount - 1; i >= 0; i--)
        {
            // Children are removed from the last index down. Each is detached before the deferred
            // Destroy, so it leaves the grid at once and Reposition only sees the new rows.
            Transform child = m_UIGrid.transform.GetChild(i);

			/** 子供の破棄 */
			child.parent = null;
			UnityEngine.Object.Destroy( child.gameObject );
        }

		/** ディレクトリからファイル名一覧取得（bytesのみ） */
		string dirPath = m_DataDirectory;

		string[] files = System.IO.Directory.GetFiles( dirPath, "*.bytes", SearchOption.AllDirectories );

		/** リスト更新 */
		for ( int i = 0; i < files.Length; ++i ) {
			//多言語ファイルは表示しない
			if (Regex.IsMatch(files[i], "_lang_")) {
				// Paths containing _lang_ anywhere, folder names included, are left out of the
				// list.
				continue;
			}

			/** ヒエラルキーから対応するオブジェクトを取得 */
			GameObject orgObj = GameObject.Find( "ListPanel").transform.FindChild( "CopyFileNameLabel").gameObject;
			/** 複製 */
			GameObject newObj = GameObject.Instantiate( orgObj );
			/** ラベル名 */
			UILabel uil = newObj.GetComponent< UILabel >();
			uil.text = Path.GetFileNameWithoutExtension( files[i] );
			/** ファイル名ラベル取得 */
			FileNameLabel fil = newObj.GetComponent <FileNameLabel >();
			/** ファイルパスを登録 */
			fil.SetPath( files[i] );
			/** 親の設定 */
			newObj.transform.parent = m_UIGrid.transform;
			/** 位置リセット */
			newObj.transform.localPosition = Vector3.zero;
			/** 向きリセット */
			newObj.transform.localRotation = Quaternion.identity;
			/** サイズリセット */
			newObj.transform.localScale = Vector3.one;

			/** 有効化 */
			newObj.SetActive(true);
		}

		/** ウィジェットの再配置 */
		UIGrid grid = m_UIGrid.GetComponent< UIGrid >();
		// Lays out all the new rows in one pass after the loop.
		grid.Reposition();
	}

	/**
	 * [パスの設定]
	 * パスを設定する
	 */
	public void SetSelectFile( string a_path ) {
		m_SelectFilePath = a_path;
	}

	/**
	 * [選択されているファイルを取得]
	 * 選択されているファイルを取得する。
	 * なにもなければ、空文字列。
	 */
	public string GetSelectFile() {
		return m_SelectFilePath;
	}
}

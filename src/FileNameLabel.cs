/*
 * Each file list row keeps the full path given by SetPath, and OnClick passes it to the
 * FileDialogMain on m_FileDialog as the current selection. Nothing happens if that object or
 * component is missing.
 */
using UnityEngine;

/**
 * FileNameLabel
 * ファイルパスの表示
 */
public class FileNameLabel : MonoBehaviour {
    public GameObject m_FileDialog;     /**< ファイルダイアログ */

	private string m_path;

    /**
     * [ パスの設定 ]
     * パスを設定する
     */
    public void SetPath( string a_path ) {
        m_path = a_path;        /** パス設定 */
    }

    public void OnClick() {
        if ( m_FileDialog != null) {
            FileDialogMain fdMain = m_FileDialog.GetComponent<FileDialogMain>();
            if ( fdMain != null ) {
                fdMain.SetSelectFile(m_path);
            }
        }
    }

}

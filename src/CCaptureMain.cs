/*
 * An on-screen debug panel that saves rendered frames as PNG files. One button arms a single
 * screenshot, another toggles per-frame movie capture, and a third rebinds the Animators in the
 * scene. OnGUI only sets flags. Update reads them and calls Capture, which renders the cameras
 * into an offscreen texture scaled by m_Scale and writes numbered images.
 */
using System.IO;
using UnityEngine;

public class CCaptureMain : MonoBehaviour {
	public string m_SSDirPath = "Capture";	
	public string m_MovieDirPath = "Movie";	
	public int m_Scale = 1;
	private bool m_Capture = false;
	private bool m_CaptureMovie = false;
	/// <summary>
	/// Holds Time.captureFramerate from before movie capture started, so it can be restored when
	/// the toggle is turned off.
	/// </summary>
	private int m_PrevCaptureFramerate;
	/// <summary>
	/// Shared by screenshots and movie frames and never reset, so file numbers keep rising across
	/// both folders.
	/// </summary>
	private int m_TexCnt = 0;

	void OnGUI() {
		if( GUILayout.Button( "ScreenShot" ) ) {
			m_Capture = true;
			CreateDirecotry(m_SSDirPath);
		}
		string l_BtnStr = "Movie false";
		if( m_CaptureMovie ) {
			l_BtnStr = "Movie On";
		}
		if( GUILayout.Button( l_BtnStr ) ) {
			m_CaptureMovie = !m_CaptureMovie;
			CreateDirecotry(m_MovieDirPath);

			if( m_CaptureMovie ) {
				m_PrevCaptureFramerate = Time.captureFramerate;
				// A fixed capture framerate makes game time advance 1/30 s per rendered frame, so
				// saved images are evenly spaced movie frames however slowly they are written.
				Time.captureFramerate = 30;
			}
			else {
				Time.captureFramerate = m_PrevCaptureFramerate;
			}
		}

		if( GUILayout.Button( "Motion ReStart" ) ) {
			// Rebind puts each Animator found here back into its default state, which restarts the
			// motions.
			Object[] l_Animators = GameObject.FindObjectsOfType(typeof(Animator));
			foreach( Animator l_Animator in l_Animators ) {
				l_Animator.Rebind();
			}
		}
		
	}
	
	// Update is called once per frame
	void Update () {
		if( m_Capture ) {
			Capture(m_SSDirPath, m_Scale);
			// Cleared after one capture so the screenshot is taken once, while movie capture below
			// repeats every frame until it is toggled off.
			m_Capture = false;
		}
		if( m_CaptureMovie ) {
			Capture(m_MovieDirPath, m_Scale);
		}
	}

	void CreateDirecotry( string path ) {
		if( !File.Exists( path ) ){
			Directory.CreateDirectory(path);
		}
	}

	void Capture(string a_OutDirPath, int a_Scale) {
		// スクリーンショット保存パス、ファイル名
		string savepath = a_OutDirPath + "/image" + m_TexCnt + ".png";

		// スクリーンショット保存用テクスチャを作成し、現在のゲーム画面を転送
		int rw = Screen.width * a_Scale;
		// Output is the screen size times a_Scale, e.g. 1920x1080 at scale 2 gives 3840x2160.
		int rh = Screen.height * a_Scale;
		Texture2D ssTex = new Texture2D(rw, rh, TextureFormat.ARGB32, false);
		RenderTexture rt = new RenderTexture(ssTex.width, ssTex.height, 32);
		int cam_count = Camera.allCamerasCount;
		for( int dispNo = 0 ; dispNo < cam_count ; ++dispNo ) {
			Camera cam = Camera.allCameras[dispNo];
			// Cameras with an empty culling mask draw no layers and are skipped.
			if( cam.cullingMask == 0 ) {
				continue;
			}

			var savetexture = cam.targetTexture;
			// Each camera draws once into the shared render texture and then gets its own target
			// back, so all cameras layer onto one image in allCameras order.
			cam.targetTexture = rt;
			cam.Render();
			cam.targetTexture = savetexture;
		}

		// ReadPixels copies from the active render texture, so rt must be active first; setting it
		// back to null afterwards restores the default target.
		RenderTexture.active = rt;
		ssTex.ReadPixels(new Rect(0, 0, ssTex.width, ssTex.height), 0, 0);
		ssTex.Apply();
		RenderTexture.active = null;

		// pngに変換して上で指定した名前で保存
		File.WriteAllBytes(savepath, ssTex.EncodeToPNG());

		Object.Destroy(ssTex);
		Object.Destroy(rt);
		m_TexCnt++;
	}
}

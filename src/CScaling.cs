/*
 * Fits an orthographic camera to a reference resolution by shrinking its viewport rect and leaving
 * bars on the other axis. The screen size is taken in landscape order and then compared with the
 * reference aspect.
 */
using UnityEngine;

public class CScaling : MonoBehaviour {

    // 基準となるWidth
    public float m_DefWidth = 1136;
 
    // 基準となるHeight
    public float m_DefHeight = 640;
 
    void Awake(){
		// アスペクト比計算
		float defAspect = m_DefWidth / m_DefHeight;

		// 現在のアスペクト比計算
		float screenAspect, screenAspectInv;
		int width = Screen.width;
		int height = Screen.height;
		if( width < height ){
		width = Screen.height;
		height = Screen.width;
		}
		screenAspect = (float)width / (float)height;
		screenAspectInv = screenAspect / defAspect;

		// カメラの設定を変更
		Camera camera = GetComponent<Camera>();
		Rect rect;
		rect = new Rect();
		// E.g. 4:3 against 1136x640: 1.333/1.775 is about 0.75, so the viewport is full width,
		// 0.75 tall and starts at y 0.125.
		if( 1.0f > screenAspectInv) {
			// 横長デバイス
			rect.x = 0;			// 左上からX座標0
			rect.width = 1;		// スクリーン幅の100%
			rect.y = (1.0f - screenAspectInv) / 2;		// 左上からY座標(1 - screenAspectInv) / 2
			rect.height = (screenAspectInv);				// スクリーン幅の(screenAspectInv * 100)%
			camera.orthographicSize = m_DefHeight / 2.0f;
		}
		else {
			// 縦長デバイス
			screenAspectInv = 1.0f / screenAspectInv;
			rect.x = (1.0f - screenAspectInv) / 2;		// 左上からX座標(1 - screenAspectInv) / 2
			rect.width = (screenAspectInv);				// スクリーン高の(screenAspectInv * 100)%
			rect.y = 0;		// 左上からY座標0
			rect.height = 1;		// スクリーン高の100%
			// In this branch the half-height comes from the screen's shorter side in pixels.
			camera.orthographicSize = height / 2.0f;
		}
		camera.rect = rect;
 
        // @memo
        // 基準解像度と基準範囲を決めて、デバイスに合わせてrectとそのカメラの描画範囲が広がる、みたいなイメージです。

        // @memo
        // orthographicなので、カメラのオブジェクトサイズを録画デバイスサイズにあわせる感じです。
    }
}

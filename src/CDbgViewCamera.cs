/**
 * CDbgViewCamera.cs
 * カメラ動かす君
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("ModelViewer/ViewCamera")]
public class CDbgViewCamera : MonoBehaviour
{
    [Tooltip("注視点となるオブジェクトを設定してください。")]
    [SerializeField]
    public Transform TargetObj;			// 追尾させるオブジェクトのTransform

    [Tooltip("モーションカメラを設定したい場合、ここにモーションコントローラーを設定してください。")]
    [SerializeField]
    public RuntimeAnimatorController AnimController;
	/// <summary>
	/// Both are found by scene name in Start. While MayaCamera has an enabled Animator with a
	/// controller, Update leaves the camera to that animation and ignores the mouse.
	/// </summary>
	private GameObject MainCamera;
	private GameObject MayaCamera;
	/// <summary>
	/// Orbit angles in degrees: RotX is applied around Y and RotY around X through
	/// Quaternion.Euler(RotY, RotX, 0) in Update.
	/// </summary>
	private float RotX;
	private float RotY;

	private float movX;
	private float movY;

	// pause還るって機能追加したときの処理用
	private float distanceBk;
	/// <summary>
	/// Start-up camera position; its x and y are reused every frame as the camera offset beside the
	/// orbit axis.
	/// </summary>
	private Vector3 cameraBk;

    [Tooltip("カメラのX軸回転スピードを設定してください。")]
    [SerializeField]
    public float xSpeed = 5.0f;

    [Tooltip("カメラのY軸回転スピードを設定してください。")]
    [SerializeField]
    public float ySpeed = 5.0f;

    [Tooltip("注視点を動かすスピードを設定してください。")]
    [SerializeField]
    public float TargetMoveSpeed = 20.0f;

    [Tooltip("カメラのズームスピードを設定してください。")]
    [SerializeField]
    public float zoomSpeed = 1.0f;

    [Tooltip("カメラがズームできる最小値を設定してください。")]
    [SerializeField]
    public float zoomMin = -80;
    
    [Tooltip("カメラがズームできる最大値を設定してください。")]
    [SerializeField]
    public float zoomMax = 80;

    [Tooltip("カメラと注視点との距離を設定してください。")]
    [SerializeField]
    public float distance = 10.0f;

    [Tooltip("各移動値にかかる係数を設定してください。")]
    [SerializeField]
	public float MoveCoefficient = 0.01f;

	/// <summary>
	/// Reused every frame for the local camera offset so no new vector is needed.
	/// </summary>
	private Vector3 tempPos = new Vector3();

	// pause還るって機能追加したときの処理用
	private Vector3 TargetObjPosBk = new Vector3();
	private Vector3 TargetObjRotBk = new Vector3();


	// Use this for initialization
	void Start()
	{
		// main cameraのロード
		MainCamera = GameObject.Find("Main Camera");
        // mayaCameraのロード
		MayaCamera = GameObject.Find("MayaCamera");
		
		// mayaCameraがあり、AnimControllerがあるなら、mayaにセットし、mayaScriptを追加する。
		if( MayaCamera && AnimController )
		{
			// The named camera is given the supplied controller, which makes Update hand it
			// control from then on.
			MayaCamera.AddComponent<Animator>();
			Animator animator = MayaCamera.GetComponent<Animator>();
			animator.enabled = true;
			animator.runtimeAnimatorController = AnimController;
			MayaCamera.AddComponent<CMayaCamera>();

            CMayaCamera cMayaScript = MayaCamera.GetComponent<CMayaCamera>();
			cMayaScript.m_TargetLocator = GameObject.Find("loc_rotate");

            // locatorが無いとアサートで止まるので、チェック挟んでます
            if (cMayaScript.m_TargetLocator == null)
            {
                Debug.Log("[loc_rotate] Obj Not Found");
            }
		}

		Vector3 angles = MainCamera.transform.eulerAngles;
		RotX = angles.y;
		RotY = angles.x;

		cameraBk = MainCamera.GetComponent<Camera>().transform.position;

		// distance is kept in scaled units: the defaults give 10 * 0.01 = 0.1, and distanceBk
		// stores that scaled value for the r-key restore.
		distance *= MoveCoefficient;
		distanceBk = distance;

		// PauseOFF時戻る処理の設定
		if( TargetObj )
		{
			// カメラを戻す処理で使われる
			TargetObjPosBk.x = TargetObj.transform.localPosition.x;
			TargetObjPosBk.y = TargetObj.transform.localPosition.y;
			TargetObjPosBk.z = TargetObj.transform.localPosition.z;

			TargetObjRotBk.x = TargetObj.transform.localRotation.x;
			TargetObjRotBk.y = TargetObj.transform.localRotation.y;
			TargetObjRotBk.z = TargetObj.transform.localRotation.z;
		}
	}

	/**
	 * [Reset]
	 * pauseから戻った時の更新
	 */
	void Reset() {
		// Pressing r restores the target's saved local position, the start-up distance and zero
		// orbit angles; Update rebuilds the camera from these in the same frame.
		if( Input.GetKeyDown("r")) {
			MainCamera.transform.rotation.Set(0.0f,0.0f,0.0f,1.0f);
			MainCamera.transform.position.Set(0.0f,0.0f,distanceBk);
			TargetObj.localRotation = Quaternion.Euler( TargetObjRotBk.y, TargetObjRotBk.x,0.0f);
			TargetObj.localPosition = TargetObjPosBk;
			distance = distanceBk;
			RotX = 0.0f;
			RotY = 0.0f;
		}
	}

	/**
	 * カメラのズーム
	 */
	void CameraZoom()
	{
		// Zooms camera(P1_RightClick D&D)
		// マウス右ドラッグでのズーム
		// とりあえずShiftキー押しながらでできるようにしておいた。
		// Shiftキー押し+マウス右クリックで回らないとズームしない

		float wheelX = Input.GetAxis("Mouse X");
		float wheelY = Input.GetAxis("Mouse Y");

		if (Input.GetMouseButton(1) && Input.GetKey(KeyCode.LeftShift))
		{
			// Upward and leftward mouse motion both increase distance, e.g. Mouse Y 1 and Mouse X
			// 0 with the defaults add 1 * 1 * 0.01 = 0.01.
			distance += ( wheelY + (-wheelX)) * zoomSpeed * MoveCoefficient;
			if (distance < zoomMin)
			{
				distance = zoomMin;
			}
			if (distance > zoomMax)
			{
				distance = zoomMax;
			}
		}
	}

	/**
	 * 注視点のオフセット
	 * マウス中ボタンでスライド
	 */
	void TargetOffset()
	{
		// Panning only happens while the middle mouse button is held.
		if (Input.GetMouseButton(2) == false) { return; }

		movX = Input.GetAxis("Mouse X") * MoveCoefficient * TargetMoveSpeed;
		movY = Input.GetAxis("Mouse Y") * MoveCoefficient * TargetMoveSpeed;

		//カメラをY軸で回してる時は操作が反転するようにする。
		float absRotY = System.Math.Abs(RotY);
		// Between 90 and 270 degrees of pitch either way the camera is upside down, so both pan
		// directions are flipped to keep drags matching the screen.
		if ( absRotY > 90 && absRotY < 270)
		{
			movX *= -1;
			movY *= -1;
		}

		// Together the four branches move the target by movX along its local right and by -movY
		// along its local up, scaled by frame time.
		if (movX > 0)
		{
			TargetObj.Translate(Vector3.right * movX * Time.deltaTime);
		}
		if (movX < 0)
		{
			TargetObj.Translate(Vector3.left * (-movX) * Time.deltaTime);
		}

		if (movY < 0)
		{
			TargetObj.Translate(Vector3.up * (-movY) * Time.deltaTime);
		}
		if (movY > 0)
		{
			TargetObj.Translate(Vector3.down * movY * Time.deltaTime);
		}
	}

	/**
	 * カメラの回転
	 */
	void CameraRotate()
	{
		// Rotates camera(P1_LeftClick)
		// マウスの左ボタンを押したらカメラをグリグリするやつ
		// とりあえずShiftキー押しながらでできるようにしておいた。
		// Shiftキー押しながら＋左クリックでグリグリ
		if (Input.GetMouseButton(0) && Input.GetKey(KeyCode.LeftShift))
		{
			RotX += Input.GetAxis("Mouse X") * xSpeed;
			// RotY is wrapped by 360 once it passes ±360, e.g. 365 becomes 5; RotX is not wrapped.
			RotY -= Input.GetAxis("Mouse Y") * ySpeed;

			if (RotY < -360)
			{
				RotY += 360;
			}
			if (RotY > 360)
			{
				RotY -= 360;
			}
		}
	}

	void Update()
	{
		// 見つからなかったときは中断
		if (TargetObj == null)
		{
			Debug.Log("No Target");
			return;
		}

		// マヤカメラが動いていないかのチェック。
		// 動いてるなら下記の処理を通さず終了。
		if( MayaCamera )
		{
			// animatorがあるかどうか
			Animator animator = MayaCamera.GetComponent<Animator>();
			// An enabled Animator with a controller takes over, so the mouse handling and
			// placement below are skipped.
			if( animator )
			{
				// animationが行われている？
				if( animator.enabled && animator.runtimeAnimatorController )
				{
					return;
				}
			}
		}

		// ポーズ画面から戻った時
		Reset();
		// The input handlers run before placement, so this frame's zoom, pan and rotation take
		// effect at once.
		CameraZoom();
		TargetOffset();
		CameraRotate();

		// Set camera rotation
		// クォータニオンで設定。オイラーじゃ不安定になる挙動があるがための処置。
		Quaternion rotation = Quaternion.Euler(RotY, RotX, 0);

		// distance移動してないとスクリプトの呼び出し失敗とかによって操作できなくなる。
		// なのでここでいかなる場合でも初期化
		tempPos.Set(cameraBk.x, cameraBk.y, (-1) * distance);

		// The offset (cameraBk.x, cameraBk.y, -distance) is rotated by the orbit and added to the
		// target position. With zero angles, cameraBk.y 1 and distance 0.1, the camera sits 1
		// above the target and 0.1 behind it.
		Vector3 position = rotation * tempPos + TargetObj.position;

		MainCamera.transform.rotation = rotation;
		MainCamera.transform.position = position;

		// 注視点をカメラの方へ向ける
		TargetObj.LookAt(MainCamera.transform); 
	}

	float ClampAngle(float a_fAngle, float a_fMin, float a_fMax)
	{
		if( a_fAngle < -360.0f )
		{
			a_fAngle += 360.0f;
		}
		if( a_fAngle > 360.0f )
		{
			a_fAngle -= 360.0f;
		}
		return Mathf.Clamp(a_fAngle, a_fMin, a_fMax);
	}

	// カメラのアニメーションをスタートさせる。
	public void MayaCameraPlay()
	{
		if (MayaCamera == null)
		{
			return;
		}

		MayaCamera.AddComponent<Animator>();
		Animator anim = MayaCamera.GetComponent<Animator>();
		// Speed 1 runs the camera animation at normal rate; MayaCameraStop sets 0 to freeze it on
		// its current pose.
		anim.speed = 1f;
	}

	// カメラを止める
	public void MayaCameraStop()
	{
		if (MayaCamera == null)
		{
			return;
		}

		MayaCamera.AddComponent<Animator>();
		Animator anim = MayaCamera.GetComponent<Animator>();
		anim.speed = 0f;
	}

}

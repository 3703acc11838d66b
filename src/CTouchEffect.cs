/*
 * While the primary mouse button is held, spawns a copy of the effect prefab every frame at the
 * pointer, five units in front of the camera, parents it to the camera and destroys it after 0.4
 * seconds.
 */
using UnityEngine;

/// <summary>
/// タッチしたらエフェクトが出る
/// </summary>
public class CTouchEffect : CMonoSingleton<CTouchEffect> 
{
	[SerializeField]
	private GameObject	m_Effect;			//タッチ時に発生させるエフェクト

	[SerializeField]
	private Camera	m_Camera;				//表示させているカメラの指定

	void Update()
	{
		TouchEffectFunc();
	}

	void TouchEffectFunc( )
	{
		if( Input.GetMouseButton( 0 ) )
		{
			Vector3 clickPos = m_Camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y,5.0f));
			GameObject Effect = (GameObject)Object.Instantiate( m_Effect, clickPos, Quaternion.identity );
			Effect.SetActive( true );
			Effect.transform.parent = m_Camera.gameObject.transform;
			Object.Destroy( Effect, 0.4f );
		}
	}
}

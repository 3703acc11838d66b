/*
 * Drives a costume-strengthening effect: it loads an effect actor, retextures its parts from a
 * chosen costume icon, plays its in and out animations, and fires sound effects as animated parts
 * cross scale and position thresholds. LoadRequest starts the actor load, and Update polls Load
 * until it finishes, caching the actor, its Animator and the costume mesh vertices. After that,
 * TexSetup sets up the visuals and resets the one-shot sound flags, and PlayAnimation starts the
 * in or out clip. Update runs UpdateSound while the in flag is set and hides the actor once the
 * out clip has run to its end.
 */
using UnityEngine;

public class CCostumeStrengtheningEvent : MonoBehaviour
{
	private enum eLOAD_TARGET
	{
		eCORE_OBJ = 0,
		eEVENT_OBJ,
		eMAX,
	}

	public string m_LayerName = "Front_3D";
	public string m_BaseAnimName = "efs_01cos_F_CMN";
 	private bool m_bLoadRequest = false;
	/// <summary>
	/// Actor handles returned by CActorManager.Attach, indexed by eLOAD_TARGET; only the core slot
	/// is filled.
	/// </summary>
	private int[] m_iLoadTarget = new int[(int)eLOAD_TARGET.eMAX];
	private UnityEngine.Animator m_Animator;
	private CActorBase m_Obj;
	private bool m_bInRequest = false;
	private bool m_bOutRequest = false;
	
	/// <summary>
	/// Costume mesh vertices captured at load and reapplied by TexSetup before each resize.
	/// </summary>
	private UnityEngine.Vector3[] m_SaveVertices;
	private int m_iSynthFlag = 0;
	/// <summary>
	/// One flag per star so each star's sound plays at most once per TexSetup.
	/// </summary>
	private bool[] m_bStarSound = new bool[10];
	/// <summary>
	/// -1 marks "not yet sampled"; otherwise holds the first sampled local y of star_001.
	/// </summary>
	private float m_fStarPosY = -1.0f;
	private bool m_bEffectSound = false;
	private bool m_bEndSound = false;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( m_bLoadRequest )
		{
			Load();
		}

		if( m_bInRequest )
		{
			UpdateSound();
		}

		if( m_bOutRequest )
		{
			// Once the out clip has completed, the actor is hidden and the animator speed is set
			// to 0 so it stops advancing.
			if( IsPlayingEndAnimation() == true )
			{
				m_Obj.SetActive(false);
				m_bOutRequest = false;
				m_Animator.speed = 0;
			}
		}
	}

	/// <summary>
	/// Polls the animated transforms each frame and fires each sound at most once until TexSetup
	/// resets the flags. Stars sound when their x scale reaches 0.1. The effect sound needs
	/// star_001 to have moved from its first sampled y while cos_mainLocater is still below full x
	/// scale. The end sound plays when text_01 reaches half x scale, with its id offset by the
	/// synth flag, so flag 2 gives id 43.
	/// </summary>
	private void UpdateSound()
	{
		string tName = string.Empty;
		for( int i=0;i<10;++i )
		{
			tName = "star_" + string.Format("{0:D3}", (i+1));
			if( m_Obj.GetTransform(tName).localScale.x >= 0.1f )
			{
				if( m_bStarSound[i] == false )
				{
					m_bStarSound[i] = true;
					CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_SE, 7, 56);
				}
			}
		}
		bool useFlg = false;
		// Once the position differs, the recorded y is no longer rewritten, so every later frame
		// compares against the first sampled position.
		if( m_fStarPosY != -1 && m_fStarPosY != m_Obj.GetTransform("star_001").localPosition.y )
		{
			useFlg = true;
		}
		else
		{
			m_fStarPosY = m_Obj.GetTransform("star_001").localPosition.y;
		}
		if( useFlg )
		{
			if( m_Obj.GetTransform("cos_mainLocater").localScale.x < 1.0f )
			{
				if( m_bEffectSound == false )
				{
					m_bEffectSound = true;
					CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_SE, 7, 57);
				}
			}
		}
		if( m_Obj.GetTransform("text_01").localScale.x >= 0.5f )
		{
			if( m_bEndSound == false )
			{
				m_bEndSound = true;
				CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_SE, 7, 41+m_iSynthFlag);
			}
		}
	}

	/// <summary>
	/// Load must have finished first, because every step goes through m_Obj. A null icon returns
	/// before any flag is reset.
	/// </summary>
	public void TexSetup( CCostumeIcon a_Icon,int a_synth_flg)
	{
		if( a_Icon == null )
		{
			return;
		}

		m_iSynthFlag = a_synth_flg;
		for( int i=0;i<m_bStarSound.Length;++i )
		{
			m_bStarSound[i] = false;
		}
		m_bEffectSound = false;
		m_bEndSound = false;
		m_fStarPosY = -1.0f;

		// アイコン画像のデータ
		UIAtlas atlas = a_Icon.GetAtlas();
		string spritename = a_Icon.GetSpriteName();
		// 背景画像のデータ
		int iRarity = a_Icon.m_Wear.mst_wear_rarity_id-1;
		int iColor = a_Icon.m_Wear.mst_wear_color_id;

		// 背景
		{
			UnityEngine.Texture tex = m_Obj.GetMaterialTexture("costume_back");
			int Size = 256;
			// The sheet is cut into 256-pixel cells. The column comes from the rarity's parity,
			// and the row comes from the rarity divided by the number of rows. For a 512-high
			// sheet Cut is 2, so rarity index 3 gives column 1, row 1, spanning pixels (256,256)
			// to (512,512).
			int Cut = (int)tex.height/Size;
			int typex = ( iRarity % 2 );
			int typey = ( iRarity / Cut );
			int cx = typex * Size;
			int cy = typey * Size;
			float w = tex.width;
			float h = tex.height;
			float uv0x = cx/w;
			float uv0y = cy/h;
			float uv1x = (cx+Size)/w;
			float uv1y = (cy+Size)/h;
			m_Obj.SetTextureUV("costume_back",uv0x,uv0y,uv1x,uv1y);
		}

		// 衣装
		{
			m_Obj.ChangeTexture("van_conmain",atlas.texture);
			UISpriteData sd = atlas.GetSprite(spritename);
			if( sd != null )
			{
				float w = atlas.texture.width;
				float h = atlas.texture.height;
				float uv0x = sd.x/w;
				float uv0y = sd.y/h;
				float uv1x = (sd.x+sd.width)/w;
				float uv1y = (sd.y+sd.height)/h;
				// The load-time mesh is restored first, so SetTextureSize starts from the original
				// shape and not from an earlier costume's size.
				m_Obj.SetVertices("costume",m_SaveVertices);
				m_Obj.SetTextureUV("costume",uv0x,uv0y,uv1x,uv1y);
				m_Obj.SetTextureSize("costume",196,196,sd.width,sd.height);
			}
		}

		// テキスト
		{
			UnityEngine.Texture text = m_Obj.GetMaterialTexture("text_001");
			float h = text.height;
			float uv0x = 0;
			// Each 128-pixel band of the text sheet holds one message, and the synth flag picks
			// the band. For example, flag 1 on a 512-high texture gives V from 0.25 to 0.5.
			float uv0y = (128*a_synth_flg)/h;
			float uv1x = 1;
			float uv1y = (128*a_synth_flg+128)/h;
			m_Obj.SetTextureUV("text_001",uv0x,uv0y,uv1x,uv1y);
		}

		// 星
		for( int i=0;i<10;++i )
		{
			string name = "star_" + string.Format("{0:D2}", (i+1));
			UnityEngine.Texture tex = m_Obj.GetMaterialTexture(name);
			// Same cell lookup as the background, but with 128-pixel cells.
			int Size = 128;
			int Cut = (int)tex.height/Size;
			int typex = ( iRarity % 2 );
			int typey = ( iRarity / Cut );
			int cx = typex * Size;
			int cy = typey * Size;
			float w = tex.width;
			float h = tex.height;
			float uv0x = cx/w;
			float uv0y = cy/h;
			float uv1x = (cx+Size)/w;
			float uv1y = (cy+Size)/h;
			m_Obj.SetTextureUV(name,uv0x,uv0y,uv1x,uv1y);
		}

		// カラー
		{
			UnityEngine.Material color = m_Obj.GetMaterial("color_V");
			UnityEngine.Color col = CMonoSingleton<CTableManager>.Instance.m_MstColor.GetColor(iColor);
			// Only RGB is halved; alpha is left as the table gives it.
			col.r *= 0.5f;
			col.g *= 0.5f;
			col.b *= 0.5f;
			color.SetColor("_TintColor",col);
		}
	}

	/// <summary>
	/// The in branch needs a_iNum of at least 1 and picks clip a_iNum-1, so 3 gives the base name
	/// plus "00_02". Any other call plays the "02_00" out clip and arms the hide step in Update.
	/// Nothing happens before Load has finished.
	/// </summary>
	public void PlayAnimation( bool a_bIn ,int a_iNum=0)
	{
		if( m_Animator == null )
		{
			return;
		}

		string animName = string.Empty;
		if( a_bIn == true && a_iNum > 0)
		{
			// 演出開始
			m_bInRequest = true;
			animName = m_BaseAnimName +"00_" + string.Format("{0:D2}", (a_iNum-1));
			m_Obj.SetActive(true);
			m_Animator.Play(animName);
			m_Animator.speed = 1;
		}
		else
		{
			m_bOutRequest = true;
			animName = m_BaseAnimName +"02_00";
			m_Animator.Play(animName);
		}
	}

	/// <summary>
	/// True once layer 0's current state reaches normalizedTime 1, meaning its clip has completed
	/// at least once.
	/// </summary>
	public bool IsPlayingEndAnimation()
	{
		bool ret = false;
		if( m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f )
		{
			ret = true;
		}
		return ret;
	}

	public bool GetSkipPossible()
	{
		// Skipping is allowed only while layer 0 is in the "01_01" state.
		UnityEngine.AnimatorStateInfo info = m_Animator.GetCurrentAnimatorStateInfo(0);
		string animName = m_BaseAnimName +"01_01";
		bool ret = info.IsName(animName);
		return ret;
	}

	public void LoadRequest()
	{
		CActorShape actor;
		CActorShape.CSetupParameter param;
		
		actor	= CMonoSingleton<CActorManager>.Instance.CreateActorComponent<CActorShape>();
		param	= new CActorShape.CSetupParameter();
		
		param.Create();
		param.m_sAttachNodeName	= "EffectData";
		param.m_iModelIDList[0]	= 48;
		param.m_iMotionID		= 204;
		param.m_iCategory		= 4;
		// Load and isLoadEnd poll the load through this handle.
		m_iLoadTarget[(int)eLOAD_TARGET.eCORE_OBJ] = CMonoSingleton<CActorManager>.Instance.Attach( actor, param );
		
		// Update calls Load every frame while this flag is set.
		m_bLoadRequest = true;
	}

	private void Load()
	{
		if( CMonoSingleton<CActorManager>.Instance.IsLoadEnd(m_iLoadTarget[(int)eLOAD_TARGET.eCORE_OBJ]) == false )
		{
			return ;
		}

		m_Obj = CMonoSingleton<CActorManager>.Instance.GetActor(m_iLoadTarget[(int)eLOAD_TARGET.eCORE_OBJ]);
		m_Animator = m_Obj.GetAnimator();

		m_Obj.SetLayer( LayerMask.NameToLayer(m_LayerName) );

		UnityEngine.Vector3[] vecArray = m_Obj.GetVertices("costume");
		// The vertices are copied element by element into an array owned by this component.
		m_SaveVertices = new Vector3[vecArray.Length];
		for( int i=0;i<vecArray.Length;++i )
		{
			m_SaveVertices[i] = new Vector3( vecArray[i].x,vecArray[i].y,vecArray[i].z);
		}

		m_bLoadRequest = false;
	}

	public bool isLoadEnd()
	{
		if( CMonoSingleton<CActorManager>.Instance.IsLoadEnd(m_iLoadTarget[(int)eLOAD_TARGET.eCORE_OBJ]) == false )
		{
			return false;
		}
		return true;
	}
}

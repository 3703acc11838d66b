/*
 * Fade singleton that shows what m_RenderCamera renders on m_Object through a RenderTexture and
 * fades that image by alpha. CreateRenderTex is a two-step routine the caller repeats until it
 * returns true. The first call allocates or reallocates the texture, and later calls wait until it
 * exists, then bind it to m_Object and the camera, reset the size, alpha and camera depth, and
 * rewind the step counter. RenderTexRelease unbinds and releases the texture. FadeIn and FadeOut
 * ignore the type, record the direction in m_eRenderTexState and run the inherited NormalFade.
 */
using UnityEngine;

public class CRenderTexFadeManager : CFadeBase<CRenderTexFadeManager> 
{
    public enum eRENDER_TEX_STATE
    {
        eRENDER_TEX_FADE_NONE = 0,
        eRENDER_TEX_FADE_IN,
        eRENDER_TEX_FADE_OUT
    }

    //...스크린 캡쳐 재료..
    public Camera       m_RenderCamera = null;
    /// <summary>
    /// Step counter for CreateRenderTex: 0 allocates, 1 waits; it goes back to 0 on success.
    /// </summary>
    private int         m_iTexCreateProg = 0;

    RenderTexture       m_RenderTex = null;

    /// <summary>
    /// In the code here only the constructor sets NONE; FadeIn and FadeOut set IN or OUT and
    /// nothing clears it.
    /// </summary>
    [HideInInspector]
    public eRENDER_TEX_STATE m_eRenderTexState { get; set; }    
    //=====================================================================================
    // Name : Constructor
    // When : 2013-09-21
    // Desc : The instance was recorded.
	//=====================================================================================
    public CRenderTexFadeManager()
    {
        m_eRenderTexState = eRENDER_TEX_STATE.eRENDER_TEX_FADE_NONE;
        Debug.Log("Create CRenderTexFadeManager Instance.");
    }
    //=====================================================================================
    // Name : CreateRenderTex(int a_iSizeX, int a_iSizeY)
    // When : 2013-10-07
	//=====================================================================================
    public bool CreateRenderTex(int a_iSizeX, int a_iSizeY)
    {
        switch (m_iTexCreateProg)
        {
            case 0:    
                {
					// The texture is built only once, so later calls with other sizes reuse the
					// first allocation.
					if( m_RenderTex == null )
            		{
                        // The third argument is the depth-buffer bit count.
                        m_RenderTex = new RenderTexture( a_iSizeX, a_iSizeY, 24 );
            		}

            		// Reallocates the GPU storage; this call returns false, so the caller must
            		// call again for step 1.
            		m_RenderTex.Release();
            		m_RenderTex.Create();

                    ++m_iTexCreateProg;
                    break;
                }

            case 1:    
                {
                    // Until the texture exists the counter stays at 1 and each call returns false.
                    if (m_RenderTex.IsCreated() == true)
            		{
                        m_iTexCreateProg = 0;
					    m_RenderTex.name = "RenderTex_" +  a_iSizeX.ToString() + "x" + a_iSizeY.ToString();

                        // Restores the widget to m_DefWidth by m_DefHeight, 1136 by 640 unless
                        // changed in the inspector.
                        m_Object.width = m_DefWidth;
                        m_Object.height = m_DefHeight;

                        m_Object.mainTexture = m_RenderTex;
                        m_RenderCamera.targetTexture = m_RenderTex;

                        // Starts invisible so FadeIn can raise it from 0.
                        m_Object.alpha = 0.0f;

                        SetCameraDepth(0);

            			return( true );
            		}

                    break;
                }
        }

        return( false );
    }
    //=====================================================================================
    // Name : RenderTexRelease()
    // When : 2013-10-07
    // Desc : RenderTex 해제
	//=====================================================================================    
    public void RenderTexRelease()
    {
        // The RenderTexture object is kept, so the next CreateRenderTex reuses it after Release.
        m_Object.mainTexture = null;

        if (m_RenderCamera != null)
        {
            m_RenderCamera.targetTexture = null;
        }

        if (m_RenderTex != null)
        {
            m_RenderTex.Release();
        }        
    }
    //=====================================================================================
    // Name : FadeIn(float a_time, int a_Type )
    // When : 2013-09-21
    // Desc : Change to From black.
    // input : Time / Type Call setting
	//=====================================================================================
    public override void FadeIn(float a_time, int a_Type)
    {
        // a_Type is ignored; only the alpha fade exists here.
        m_bFade = true;
        m_eRenderTexState = eRENDER_TEX_STATE.eRENDER_TEX_FADE_IN;
        NormalFade(0.0f, 1.0f, 0.0f, a_time);

		Debug.Log("Fade In");
    }
	//=====================================================================================
    // Name : FadeOut(float a_time, int a_Type )
    // When : 2013-09-21
    // Desc : Change to From Black.
    // input : Time / Type Call setting    
	//=====================================================================================
    public override void FadeOut(float a_time, int a_Type)
    {
        m_bFade = true;
        m_eRenderTexState = eRENDER_TEX_STATE.eRENDER_TEX_FADE_OUT; 
        NormalFade(1.0f, 0.0f, 255.0f, a_time);

		Debug.Log("Fade Out");
    }

    //=====================================================================================
    // Name : SetCameraDepth(int iDepth)
    // When : 2013-10-21
    // Desc : RenderTex SetDepth
	//=====================================================================================
    public void SetCameraDepth(int iDepth)
    {
        // Depth goes to the object FindDeep returns for "Camera", looked up by name rather than
        // through m_RenderCamera.
        GameObject Obj = this.gameObject.FindDeep("Camera", true);
        Camera cam = Obj.GetComponent<Camera>();

        cam.depth = (float)iDepth;
    }

    //=====================================================================================
    // Name : Variable
    // When : 2013-10-08
	//===================================================================================== 
    public int m_DefWidth = 1136;
    public int m_DefHeight = 640;
}

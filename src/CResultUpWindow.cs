/*
 * Fills the result screen's top panel from the selected music: the title, the level sprites, and
 * the style and difficulty text sprites chosen by id, each resized to its atlas sprite with
 * MakePixelPerfect.
 */
using UnityEngine;

public class CResultUpWindow : MonoBehaviour {
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private CMusicLevel m_Level;
    [SerializeField]
    private UISprite m_StyleUI;
    [SerializeField]
    private UISprite m_DifficultUI;
    
    public void Setup() 
    {
        // 楽曲情報の取得
        CMusicListParam.CMusicData music_param = CMonoSingleton < CParamManager >.Instance.m_MusicListParam.GetMusicSelectParam();

        // With no selected music, only an error is logged and the widgets keep their previous
        // content.
        if( music_param == null )
        {
            Debug.LogError( "Not stMusicData!" );
        }
        else
        {
            // 曲情報の設定
            m_TitleLabel.text = music_param.m_Title;
            // レベル
            m_Level.SetLevel(music_param.m_Level);

            // STYLE
            string[] style_tex =
            {
                string.Empty,
                "tex_11gr_styletxt_01",
                "tex_11gr_styletxt_02",
            };
            // The ids index the arrays directly: style 1 or 2 and difficulty 1 to 5 pick a sprite,
            // and 0 gives an empty name.
            m_StyleUI.spriteName = style_tex[music_param.m_Style];
            // アトラスからPixel Perfect
            m_StyleUI.MakePixelPerfect();

            // 難易度
            string[] def_tex =
            {
                string.Empty,
                "tex_11gr_deftxt_01",
                "tex_11gr_deftxt_02",
                "tex_11gr_deftxt_03",
                "tex_11gr_deftxt_04",
                "tex_11gr_deftxt_05",
            };
            m_DifficultUI.spriteName = def_tex[music_param.m_Difficulty];
            // アトラスからPixel Perfect
            m_DifficultUI.MakePixelPerfect();
        }
	}
}

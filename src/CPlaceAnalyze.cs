//=============================================================================
/**
 *	@file CPlaceAnalyze.cs
 *	@brief バイナリPlace_*.bytesを取得するクラス
 */
//=============================================================================
using System;
using UnityEngine;

//-----------------------------------------------------------------------------
/// @brief ノートの座標取得クラス
/// @file CPlaceAnalyze.cs
/// @note
///   バイナリPlace_*.bytesを取得するクラス
///   ゲームシーン以外からも使用するので注意
//-----------------------------------------------------------------------------
public class CPlaceAnalyze
{
    //!< ノーツ座標情報
    public stNotePlaceData m_Place;

    //--------------------------------------------------------------------

    // バイナリ形式の座標データを読み込む
    public void LoadData( byte [] a_Data)
    {
	    // Reads a packed buffer in host byte order: two int counts, then start_num + end_num float
	    // pairs, the same number of int ids, start_num child counts, and finally each start's
	    // child indices. With 2 starts and 3 ends, the positions occupy offsets 8 to 47, the ids
	    // 48 to 67, the child counts 68 to 75, and the indices begin at 76. If the buffer is
	    // shorter than these counts require, BitConverter throws and m_Place is left partly
	    // filled.
	    int		offset = 0;
	    int  	total=0;
	
	    // タップ数
	    m_Place.start_num=BitConverter.ToInt32(a_Data,offset);
	    offset+=sizeof(int);
	    
	    // 終点の数
        m_Place.end_num=BitConverter.ToInt32(a_Data,offset);
	    offset+=sizeof(int);
	
        // 判定線から移動するときのアニメーションの座標
        total = m_Place.start_num + m_Place.end_num;
	    // The first start_num entries are start points and the remaining end_num entries are end
	    // points; id follows the same order.
	    m_Place.note_pos = new Vector2[ total ];
	    for ( int i=0; i<total; i++ )   
	    {
            m_Place.note_pos[i].x = BitConverter.ToSingle( a_Data, offset );
            offset += sizeof(float);
            m_Place.note_pos[i].y = BitConverter.ToSingle( a_Data, offset );
		    offset+=sizeof(float);
	    }	

	    // 座標に紐づくID
	    m_Place.id = new int[ total ];
	    for( int i=0; i<total; i++ )
	    {
		    m_Place.id[i] = BitConverter.ToInt32( a_Data, offset );
		    offset+=sizeof(int);

	    }
	
	    // 判定線から始まる物は移動先のIDが複数存在するため格納
        m_Place.child_num = new int[ m_Place.start_num ];
        for( int i=0; i<m_Place.start_num; i++ )
	    {
		    m_Place.child_num[i]=BitConverter.ToInt32(a_Data,offset);
		    offset+=sizeof(int);
	    }

	    // 判定線から始まる物は移動先のIDが複数存在するため格納
        m_Place.child_index = new int[ m_Place.start_num ][];
	    for( int i=0; i<m_Place.start_num; i++ )
	    {
            // Each start's index array is sized by its child count, so the reads below consume
            // exactly the sum of all child counts.
            m_Place.child_index[i] = new int[ m_Place.child_num[i] ];

		    for( int j=0; j<m_Place.child_num[i]; j++ )
		    {
                m_Place.child_index[i][j]=BitConverter.ToInt32(a_Data,offset);
                offset+=sizeof(int);
		    }
	    }
	}

    //--------------------------------------------------------------------

    //!< 座標機能構造体
    public struct stNotePlaceData
    {
        // @note
        //   判定線から移動するノーツ数
        public int     start_num;
        //   移動後の数
        public int     end_num;
        //   両方座標
        public Vector2[] note_pos;
        //  座標に紐づくID
        public int[]   id;
        //   終点タップから判定線に行く数
        public int[]   child_num;
        //   終点タップから判定線からのIDのみ格納
        public int[][] child_index;
    };
}

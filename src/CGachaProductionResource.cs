/*
 * Describes gacha staging data in five tables: per-rarity objects, fixed attach names, per-type
 * box, curtain and camera assets, per-character motion and voice IDs, and per-rarity float values.
 * Each getter scans its table in stored order and returns the first row whose keys match, or null
 * when none does. Every table starts null and has to be assigned before its getter is called.
 */
using UnityEngine;

public class CGachaProductionResource
{
	/// <summary>
	/// Object and motion IDs for one rarity, found by its Rare value.
	/// </summary>
	public class CGachaRareDataList		//Rarity
	{
		public int						Rare;
		public int						RareObj;
		public int						RareObjMotion;
	}
	
	public class CGachaFixDataList		//Except Rarity
	{
		public string					AttachName;
		public int						WhiteFadeObj;
		public int						WhiteFadeObjMotion;
		public string					EffectAttachName;
	}
	
	/// <summary>
	/// Keyed by the pair Type and isEvent; isEvent is an int compared for equality rather than a
	/// bool.
	/// </summary>
	public class CGachaGachatypeDataList		//Type
	{
		public int						Type;
		public int						isEvent;
		public int						PresentBoxObjSmall;
		public int						PresentBoxObjLarge;
		public int						PresentBoxTex1;
		public int						PresentBoxTex2;
		public int						PresentBoxTex3;
		public int						PresentBoxTex4;
		public int						PresentBoxEffectSmall;
		public int						PresentBoxEffectLarge;
		public int						PresentBoxEffectSmallMotion;
		public int						PresentBoxEffectLargeMotion;
		public int						BgObj;
		public int						BgObjMotion;
		public int						CurtainEffect3;
		public int						CurtainEffect3Motion;
		public int						CharaSilhouetteObj;
		public int						CharaSilhouetteObjMotion;
		public int						FreezeEffectObj;
		public int						FreezeEffectObjMotion;
		public int						WipeEffectObj;
		public int						WipeEffectObjMotion;
		public int						CameraMotion;
		public int						HeartEffect;
		public int						HeartEffectMotion;
		public int						CurtainTexture1;
		public int						CurtainTexture2;
		public int						CurtainTexture3;
		public int						CurtainTexture4;
		public int						PresentboxEffectTexture1;
		public int						PresentboxEffectTexture2;
		public int						PresentboxEffectTexture3;
		public int						PresentboxEffectTexture4;
	}
	
	/// <summary>
	/// Keyed by the pair IdolID and ClassID; the voice fields come in groups of pack, lip and cue
	/// ID, one start group and three get groups.
	/// </summary>
	public class CGachaCharaDataList		//Character
	{
		public int						IdolID;
		public int						ClassID;
		public int						Motion;
		public int						ShadowTex;
		public int						CamMot;
		public int						Morph;
		public int						StartVoicePackID;
		public int						StartVoiceLipID;
		public int						StartVoiceCueID;
		public int						GetVoicePackID1;
		public int						GetVoiceLipID1;
		public int						GetVoiceCueID1;
		public int						GetVoicePackID2;
		public int						GetVoiceLipID2;
		public int						GetVoiceCueID2;
		public int						GetVoicePackID3;
		public int						GetVoiceLipID3;
		public int						GetVoiceCueID3;
	}

	/// <summary>
	/// One row per Rarity, returned by GetProbabilityDataList; the floats are only stored here, and
	/// no range is enforced on them.
	/// </summary>
	public class CGachaProbabilityDataList		//Probability
	{
		public int						Rarity;
		public float					BigBox;
		public float					BoxUp1;
		public float					BoxUp2;
		public float					CurtainUp1;
		public float					CurtainUp2;
		public float					CurtainUp3;
		public float					Heart;
		public float					Freeze;
	}
	
	/// <summary>
	/// Each getter enumerates its array without a null check, so a table still at null makes its
	/// getter throw.
	/// </summary>
	public CGachaRareDataList[]			RareData = null;
	public CGachaFixDataList[]			FixData = null;

	public CGachaGachatypeDataList[]	GachatypeData	= null;

	public CGachaCharaDataList[]		CharaData = null;

	public CGachaProbabilityDataList[]	ProbabilityData	 = null;

	/// <summary>
	/// Both keys must match, so type 2 with isEvent 1 and type 2 with isEvent 0 are separate rows.
	/// </summary>
	public CGachaGachatypeDataList GetGachatypeDataList( int a_type, int a_isEvent )
	{
		foreach( CGachaGachatypeDataList t in GachatypeData )
		{
			if( t.Type == a_type && t.isEvent == a_isEvent)
			{
				return t;
			}
		}
		return null;
	}

	public CGachaRareDataList GetRareDataList(int a_rarity)
	{
		foreach( CGachaRareDataList t in RareData )
		{
			if( t.Rare == a_rarity )
			{
				return t;
			}
		}
		return null;
	}

	/// <summary>
	/// If several rows share the same IdolID and ClassID, only the earliest one is ever returned.
	/// </summary>
	public CGachaCharaDataList GetCharaDataList(int a_id, int a_class )
	{
		foreach( CGachaCharaDataList t in CharaData )
		{
			if(( t.IdolID == a_id )&&
			   ( t.ClassID == a_class ) )
			{
				return t;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first row whose Rarity equals a_rarity, or null.
	/// </summary>
	public CGachaProbabilityDataList GetProbabilityDataList( int a_rarity )
	{
		foreach( CGachaProbabilityDataList t in ProbabilityData )
		{
			if( t.Rarity == a_rarity )
			{
				return t;
			}
		}
		return null;
	}
}

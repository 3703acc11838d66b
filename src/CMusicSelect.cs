/*
 * Drives the song-select panel. Once FuncStart is called, Update loads an event JSON table, one
 * jacket atlas per song, a rank atlas and any event atlases, then fills the panel and plays its
 * intro animation. The selected song index, style and difficulty are read from and written back to
 * the shared music list parameters, and each display refresh reads the current song's data from
 * there. Swipes and arrow buttons shift the selection by one with wrap-around, rebuild the ring of
 * visible jacket slots and start a move animation. Update finishes the move when that animation
 * nears its end, and m_bMove and m_bOut block new moves until then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class CMusicSelect : MonoBehaviour
{
	private enum eSTYLE
	{
		eSTYLE_START = 1,
		eDD_STYLE = 1,
		eSS_STYLE,
		eSTYLE_MAX
	}
	[SerializeField]
	private UISprite m_SelectTitleSpr;
	[SerializeField]
	private UISprite m_WindowSpr;
	[SerializeField]
	private UISprite m_EventIconSpr;
	[SerializeField]
	private UISprite[] m_JacketWakuSpr;
	[SerializeField]
	private UIButton m_StyleUI;
	[SerializeField]
	private UISprite[] m_JacketUI;
	[SerializeField]
	private UIButton m_JacketUIButton;
	[SerializeField]
	private UISprite m_JacketStyleUI;
	[SerializeField]
	private Animator m_Animtor;
	[SerializeField]
	private CDifficultyButton m_DifficultyButton;
	[SerializeField]
	private CMusicLevel m_MusicLevel;
	[SerializeField]
	private CMusicHiScore m_MusicHiScore;
	[SerializeField]
	private UILabel m_GenkiValue;
	[SerializeField]
	private UISprite m_RankSpr;
	[SerializeField]
	private UISprite m_ClearSpr;
	[SerializeField]
	private UISprite m_FullComboSpr;
	[SerializeField]
	private UISprite m_PerfectSpr;
	[SerializeField]
	private UILabel m_MusicGenre;
	[SerializeField]
	private UISprite m_MusicGenreIcon;
	[SerializeField]
	private UILabel m_MusicTitle;
	/// <summary>
	/// Step of the loading state machine in Update; 0 idles until FuncStart sets 1, and 7 is the
	/// steady state, which is never left.
	/// </summary>
	private int m_State;
	/// <summary>
	/// Jacket resource handles in music list order, so the song at index i uses m_JacketHandle[i];
	/// filled once in state 3.
	/// </summary>
	private List<int> m_JacketHandle = new List<int>();
	private int m_RankHandle = -1;
	/// <summary>
	/// After ChangeStyle has run this is 1 or 2, and it indexes ChangeStyle's sprite tables
	/// directly.
	/// </summary>
	private int m_Style = 1;
	/// <summary>
	/// Difficulty 1 to 5; the difficulty button's cursor uses this value minus one.
	/// </summary>
	private int m_Difficult = 1;
	private int m_SelectIndex;
	private Vector3 m_PressVec = default(Vector3);
	/// <summary>
	/// Song index shown by each jacket slot, with the same length as m_JacketUI; slot 0 holds the
	/// selected song.
	/// </summary>
	private int[] m_DrawMusicList;
	/// <summary>
	/// Set while a jacket move animation plays; state 7 of Update clears it.
	/// </summary>
	private bool m_bMove;
	/// <summary>
	/// True until PlayInAnim runs and true again after PlayOutAnim, so jackets can't be moved
	/// before the intro or while the panel leaves.
	/// </summary>
	private bool m_bOut = true;
	private int m_JsonHandle = -1;
	private CMusicSelectEventResource m_EventResource;
	private int m_EventJacketHandle = -1;
	private int m_EventIconHandle = -1;
	/// <summary>
	/// Per-song atlas cache indexed like m_JacketHandle, so each jacket atlas is fetched from the
	/// resource manager only once.
	/// </summary>
	private UIAtlas[] m_AtlasList;
	/// <summary>
	/// Called once from Update after all loads finish. The stored style is reduced by one here
	/// because ChangeStyle below advances it by one again: a stored 2 becomes 1 and then 2, a
	/// stored 1 becomes 0 and then 1, and a stored 0 becomes -1, is reset to 1 and ends as 2.
	/// </summary>
	private void Setup()
	{
		this.m_SelectIndex = CMonoSingleton<CParamManager>.Instance.m_MusicListParam.GetIndex();
		this.m_Style = CMonoSingleton<CParamManager>.Instance.m_MusicListParam.GetStyle() - 1;
		if (this.m_Style < 0)
		{
			this.m_Style = 1;
		}
		this.m_Difficult = CMonoSingleton<CParamManager>.Instance.m_MusicListParam.GetDifficulty();
		// A stored difficulty of 0 falls back to 1, which puts the cursor on index 0.
		if (this.m_Difficult == 0)
		{
			this.m_Difficult = 1;
		}
		// ChangeJacketList has to run before ChangeJacketUI, because it creates m_DrawMusicList
		// and m_AtlasList and fills the slot indices ChangeJacketUI reads.
		this.ChangeJacketList();
		this.ChangeStyle();
		this.ChangeInfo();
		this.ChangeJacketUI();
		this.SetDifficultyButton();
		// Event visuals are applied only when an event ID is selected; their atlases were loaded
		// in state 3.
		if (CMonoSingleton<CParamManager>.Instance.m_EventParam.m_SelectMstEventID != 0u)
		{
			this.EventSetup();
		}
	}
	/// <summary>
	/// Starts loading on the next Update; CMusicSelectMain calls this once its fade-out has
	/// finished.
	/// </summary>
	public void FuncStart()
	{
		this.m_State = 1;
	}
	private void Update()
	{
		switch (this.m_State)
		{
		case 0:
			return;
		case 1:
			// Queues the event table JSON; state 2 polls the handle and state 3 parses it.
			this.m_JsonHandle = CMonoSingleton<CResourceManager>.Instance.Load((int)CDefine.FILE_CATEGORY.kJSON, 13, 1f);
			this.m_State++;
			return;
		case 2:
			if (CMonoSingleton<CResourceManager>.Instance.IsLoadEnd(this.m_JsonHandle, 0f))
			{
				this.m_State++;
				return;
			}
			break;
		case 3:
		{
			// If the music list is not available yet, the state is not advanced, so this step
			// retries every frame.
			CMusicListParam.CMusicData[] musicList = CMonoSingleton<CParamManager>.Instance.m_MusicListParam.GetMusicList();
			if (musicList == null)
			{
				return;
			}
			for (int i = 0; i < musicList.Length; i++)
			{
				// One jacket load per song in list order, which is what keeps m_JacketHandle
				// indices aligned with song indices.
				this.m_JacketHandle.Add(CMonoSingleton<CResourceManager>.Instance.Load((int)CDefine.FILE_CATEGORY.k2D, musicList[i].m_JacketID, 1f));
			}
			this.m_RankHandle = CMonoSingleton<CResourceManager>.Instance.Load((int)CDefine.FILE_CATEGORY.k2D, 104, 1f);
			string tableData = CMonoSingleton<CResourceManager>.Instance.GetTableData(this.m_JsonHandle);
			this.m_EventResource = JsonFx.Json.JsonReader.Deserialize<CMusicSelectEventResource>(tableData);
			// Event atlases are loaded only when the selected event ID has an entry in the table;
			// otherwise their handles stay -1.
			CMusicSelectEventResource.CEventData eventData = this.m_EventResource.GetEventData(CMonoSingleton<CParamManager>.Instance.m_EventParam.m_SelectMstEventID);
			if (eventData != null)
			{
				this.m_EventJacketHandle = CMonoSingleton<CResourceManager>.Instance.Load((int)CDefine.FILE_CATEGORY.k2D, eventData.Jacket.AtlasID, 1f);
				this.m_EventIconHandle = CMonoSingleton<CResourceManager>.Instance.Load((int)CDefine.FILE_CATEGORY.k2D, eventData.Icon.AtlasID, 1f);
			}
			this.m_State++;
			return;
		}
		case 4:
		{
			bool isLoaded = true;
			// Every queued resource must report finished before Setup runs; the jacket loop stops
			// at the first unfinished one, since one is enough to wait another frame.
			for (int j = 0; j < this.m_JacketHandle.Count; j++)
			{
				if (!CMonoSingleton<CResourceManager>.Instance.IsLoadEnd(this.m_JacketHandle[j], 0f))
				{
					isLoaded = false;
					break;
				}
			}
			if (!CMonoSingleton<CResourceManager>.Instance.IsLoadEnd(this.m_RankHandle, 0f))
			{
				isLoaded = false;
			}
			// The event lookup is repeated so the event handles are checked only when state 3
			// actually loaded them.
			if (this.m_EventResource.GetEventData(CMonoSingleton<CParamManager>.Instance.m_EventParam.m_SelectMstEventID) != null)
			{
				if (!CMonoSingleton<CResourceManager>.Instance.IsLoadEnd(this.m_EventJacketHandle, 0f))
				{
					isLoaded = false;
				}
				if (!CMonoSingleton<CResourceManager>.Instance.IsLoadEnd(this.m_EventIconHandle, 0f))
				{
					isLoaded = false;
				}
			}
			if (isLoaded)
			{
				this.Setup();
				this.PlayInAnim();
				this.m_State++;
				return;
			}
			break;
		}
		case 5:
			// Waits for the intro animation to reach its end before placing the difficulty cursor.
			if (this.IsPlayAnimEnd())
			{
				this.m_State++;
				return;
			}
			break;
		case 6:
			this.m_DifficultyButton.SetCursor(this.m_Difficult - 1);
			this.m_State++;
			return;
		case 7:
		{
			// Steady state. When a "Move"-tagged jacket animation is 90% through, the panel goes
			// back to the wait animation and the slots and song info are redrawn for the new
			// selection. m_bMove is then cleared so the next move is accepted.
			AnimatorStateInfo currentAnimatorStateInfo = this.m_Animtor.GetCurrentAnimatorStateInfo(0);
			if (currentAnimatorStateInfo.IsTag("Move") && currentAnimatorStateInfo.normalizedTime >= 0.9f)
			{
				this.m_Animtor.Play("MusicSelectWait");
				this.ChangeJacketUI();
				this.ChangeInfo();
				this.m_JacketUI[0].CompulsionAlpha = true;
				this.m_bMove = false;
				return;
			}
			break;
		}
		default:
			return;
		}
	}
	/// <summary>
	/// Counts above 5 or below 1 are ignored. Otherwise the count picks one of five animator bools:
	/// a count of 3 sets "ThreeButton" to true.
	/// </summary>
	public void SetButton(int a_num)
	{
		if (a_num > 5)
		{
			return;
		}
		if (a_num <= 0)
		{
			return;
		}
		string[] buttonNames = new string[]
		{
			"OneButton",
			"TwoButton",
			"ThreeButton",
			"FourButton",
			"FiveButton"
		};
		this.m_Animtor.SetBool(buttonNames[a_num - 1], true);
	}
	public void ChangeStyle()
	{
		// Toggles between the two styles: 1 becomes 2 and 2 wraps back to 1, so a starting value
		// from 0 to 2 never reaches index 0, the empty entry, of the sprite tables below.
		this.m_Style++;
		if (this.m_Style >= 3)
		{
			this.m_Style = 1;
		}
		string[] styleSprites = new string[]
		{
			string.Empty,
			"tex_02acti_msel_00dd_01",
			"tex_02acti_msel_01ss_01"
		};
		this.m_StyleUI.normalSprite = styleSprites[this.m_Style];
		string[] jacketStyleSprites = new string[]
		{
			string.Empty,
			"tex_02acti_msel_style_01",
			"tex_02acti_msel_style_02"
		};
		this.m_JacketStyleUI.spriteName = jacketStyleSprites[this.m_Style];
		// The shown song data depends on the style, so the info panel is refreshed.
		this.ChangeInfo();
	}
	/// <summary>
	/// Records the press position that ReleaseJacket measures the swipe against.
	/// </summary>
	public void PressJacket()
	{
		this.m_PressVec = Input.mousePosition;
	}
	/// <summary>
	/// The swipe runs from release to press. The larger axis decides what it does, and a move of 50
	/// pixels or less on that axis is ignored. Example: pressing at x 300 and releasing at x 400
	/// gives dx of -100, a horizontal swipe, so MoveJacket(true) runs.
	/// </summary>
	public void ReleaseJacket()
	{
		float dx = this.m_PressVec.x - Input.mousePosition.x;
		float dy = this.m_PressVec.y - Input.mousePosition.y;
		float absDx = Math.Abs(dx);
		float absDy = Math.Abs(dy);
		if (absDy >= absDx)
		{
			if (absDy <= 50f)
			{
				return;
			}
			// A vertical swipe toggles the style.
			this.ChangeStyle();
			CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_SE, 7, 1, false, 0, false, 0);
		}
		else
		{
			if (absDx <= 50f)
			{
				return;
			}
			// A negative dx means the pointer moved right between press and release.
			if (dx < 0f)
			{
				this.MoveJacket(true);
			}
			else
			{
				this.MoveJacket(false);
			}
			CMonoSingleton<CSoundManager>.Instance.Play(CSoundManager.eSoundType.eST_SE, 7, 2, false, 0, false, 0);
		}
	}
	/// <summary>
	/// Button handler keyed on the sender's object name: "ToLeft" calls MoveJacket(true) and
	/// "ToRight" calls MoveJacket(false); any other name does nothing.
	/// </summary>
	public void ChangeJacket(GameObject a_Obj)
	{
		string name = a_Obj.name;
		if (name != null)
		{
			if (!(name == "ToRight"))
			{
				if (name == "ToLeft")
				{
					this.MoveJacket(true);
					return;
				}
			}
			else
			{
				this.MoveJacket(false);
			}
		}
	}
	/// <summary>
	/// Ignored while a move animation is still running or while the panel is not shown.
	/// </summary>
	private void MoveJacket(bool a_bRight)
	{
		if (this.m_bMove)
		{
			return;
		}
		if (this.m_bOut)
		{
			return;
		}
		// CompulsionAlpha on slot 0 is switched off for the move, and state 7 of Update switches
		// it back on.
		this.m_JacketUI[0].CompulsionAlpha = false;
		CMusicListParam.CMusicData[] musicList = CMonoSingleton<CParamManager>.Instance.m_MusicListParam.GetMusicList();
		// Moving right selects the previous song, wrapping from 0 to the last index; moving left
		// selects the next song, wrapping from the last index back to 0.
		if (a_bRight)
		{
			this.m_SelectIndex--;
			if (this.m_SelectIndex < 0)
			{
				this.m_SelectIndex = musicList.Length - 1;
			}
			this.ChangeJacketList();
			// The incoming jacket is drawn into slot 3 before the animation starts. It comes from
			// slot 4 of the rebuilt list for a right move and from slot 2 for a left move, so
			// m_JacketUI needs at least five entries. The atlas is fetched through the handle
			// here, not from m_AtlasList.
			int drawSlot = 4;
			GameObject jacketObject = CMonoSingleton<CResourceManager>.Instance.GetData(this.m_JacketHandle[this.m_DrawMusicList[drawSlot]]) as GameObject;
			this.m_JacketUI[3].atlas = jacketObject.GetComponent<UIAtlas>();
			this.m_JacketUI[3].spriteName = musicList[this.m_DrawMusicList[drawSlot]].m_JacketName;
			this.m_Animtor.Play("JacketMoveR");
		}
		else
		{
			this.m_SelectIndex++;
			if (this.m_SelectIndex >= musicList.Length)
			{
				this.m_SelectIndex = 0;
			}
			this.ChangeJacketList();
			int drawSlot = 2;
			GameObject jacketObject = CMonoSingleton<CResourceManager>.Instance.GetData(this.m_JacketHandle[this.m_DrawMusicList[drawSlot]]) as GameObject;
			this.m_JacketUI[3].atlas = jacketObject.GetComponent<UIAtlas>();
			this.m_JacketUI[3].spriteName = musicList[this.m_DrawMusicList[drawSlot]].m_JacketName;
			this.m_Animtor.Play("JacketMoveL");
		}
		// Stays set until Update sees the move animation near its end.
		this.m_bMove = true;
	}
	/// <summary>
	/// Lays out songs around the selection, wrapping at both ends of the music list. The first half
	/// of the slots take the selected song and those after it, and the rest, filled from the last
	/// slot backwards, take the songs before it. Example with five slots, ten songs and index 0:
	/// slots 0 and 1 get songs 0 and 1, then slots 4, 3 and 2 get songs 9, 8 and 7.
	/// </summary>
	private void ChangeJacketList()
	{
		CMusicListParam.CMusicData[] musicList = CMonoSingleton<CParamManager>.Instance.m_MusicListParam.GetMusicList();
		if (this.m_DrawMusicList == null)
		{
			// Both arrays are created on the first call only. m_AtlasList takes its size from the
			// jacket handles, so that first call has to come after state 3 has queued them.
			this.m_DrawMusicList = new int[this.m_JacketUI.Length];
		}
		if (this.m_AtlasList == null)
		{
			this.m_AtlasList = new UIAtlas[this.m_JacketHandle.Count];
		}
		int musicIndex = this.m_SelectIndex;
		for (int i = 0; i < this.m_DrawMusicList.Length / 2; i++)
		{
			this.m_DrawMusicList[i] = musicIndex;
			musicIndex++;
			if (musicIndex >= musicList.Length)
			{
				musicIndex = 0;
			}
		}
		musicIndex = this.m_SelectIndex - 1;
		if (musicIndex < 0)
		{
			musicIndex = musicList.Length - 1;
		}
		for (int i = this.m_DrawMusicList.Length - 1; i >= this.m_DrawMusicList.Length / 2; i--)
		{
			this.m_DrawMusicList[i] = musicIndex;
			musicIndex--;
			if (musicIndex < 0)
			{
				musicIndex = musicList.Length - 1;
			}
		}
	}
	/// <summary>
	/// Maps the pressed button's object name, Easy through Special, to difficulty 1 to 5. An
	/// unknown name keeps the current difficulty, but the cursor and info are still refreshed.
	/// </summary>
	public void ChangeDifficult(GameObject a_Obj)
	{
		string name = a_Obj.name;
		if (name != null)
		{
			if (!(name == "Easy"))
			{
				if (!(name == "Normal"))
				{
					if (!(name == "Hard"))
					{
						if (!(name == "Expert"))
						{
							if (name == "Special")
							{
								this.m_Difficult = 5;
							}
						}
						else
						{
							this.m_Difficult = 4;
						}
					}
					else
					{
						this.m_Difficult = 3;
					}
				}
				else
				{
					this.m_Difficult = 2;
				}
			}
			else
			{
				this.m_Difficult = 1;
			}
		}
		this.m_DifficultyButton.SetCursor(this.m_Difficult - 1);
		this.ChangeInfo();
	}
	/// <summary>
	/// Counts the non-null entries returned for the current song and style, and passes the count to
	/// SetButton to choose the difficulty button layout.
	/// </summary>
	private void SetDifficultyButton()
	{
		CMusicListParam.CMusicData[] musicParamList = CMonoSingleton<CParamManager>.Instance.m_MusicListParam.GetMusicParamList(this.m_SelectIndex, this.m_Style);
		if (musicParamList == null)
		{
			return;
		}
		int difficultyCount = 0;
		for (int i = 0; i < musicParamList.Length; i++)
		{
			if (musicParamList[i] != null)
			{
				difficultyCount++;
			}
		}
		this.SetButton(difficultyCount);
	}
	/// <summary>
	/// Reads the song for the current index, difficulty and style. If there is no such entry, an
	/// error is logged and every display keeps its previous values.
	/// </summary>
	private void ChangeInfo()
	{
		CMusicListParam.CMusicData musicParam = CMonoSingleton<CParamManager>.Instance.m_MusicListParam.GetMusicParam(this.m_SelectIndex, this.m_Difficult, this.m_Style);
		if (musicParam == null)
		{
			Debug.LogError("Not CMusicData!: index:" + this.m_SelectIndex + " diff:" + this.m_Difficult + " style:" + this.m_Style);
			return;
		}
		this.m_MusicLevel.SetLevel(musicParam.m_Level);
		this.m_MusicHiScore.SetScore(musicParam.m_HiScore);
		string[] rankSprites = new string[]
		{
			string.Empty,
			"tex_11gr_rank_01",
			"tex_11gr_rank_02",
			"tex_11gr_rank_03",
			"tex_11gr_rank_04",
			"tex_11gr_rank_05",
			"tex_11gr_rank_06"
		};
		// Rank 0 clears the atlas so no rank is drawn; ranks 1 to 6 index the sprite names above.
		if (musicParam.m_Rank == 0)
		{
			this.m_RankSpr.atlas = null;
		}
		else
		{
			GameObject gameObject = CMonoSingleton<CResourceManager>.Instance.GetData(this.m_RankHandle) as GameObject;
			this.m_RankSpr.atlas = gameObject.GetComponent<UIAtlas>();
			this.m_RankSpr.spriteName = rankSprites[musicParam.m_Rank];
			this.m_RankSpr.MakePixelPerfect();
		}
		// Only the full combo mark can appear here; the perfect and clear marks are hidden in both
		// branches.
		if (musicParam.m_FullCombo)
		{
			this.m_PerfectSpr.gameObject.SetActive(false);
			this.m_FullComboSpr.gameObject.SetActive(true);
			this.m_ClearSpr.gameObject.SetActive(false);
		}
		else
		{
			this.m_PerfectSpr.gameObject.SetActive(false);
			this.m_FullComboSpr.gameObject.SetActive(false);
			this.m_ClearSpr.gameObject.SetActive(false);
		}
		this.m_GenkiValue.text = musicParam.m_UseGenki.ToString();
		this.m_MusicTitle.text = musicParam.m_Title;
		this.m_MusicGenre.text = musicParam.m_Genre;
		// The genre icon sprite name is the prefix followed by the genre ID in decimal.
		this.m_MusicGenreIcon.spriteName = "tex_03mana_att0" + musicParam.m_GenreID;
	}
	/// <summary>
	/// Draws each slot from m_DrawMusicList. The first time a song is shown, its atlas comes from
	/// the resource manager and is cached in m_AtlasList. Later the cached atlas is reassigned, and
	/// the widget is updated and its alpha recalculated at once. The jacket button then copies the
	/// sprite name of slot 0, the selected song.
	/// </summary>
	private void ChangeJacketUI()
	{
		CMusicListParam.CMusicData[] musicList = CMonoSingleton<CParamManager>.Instance.m_MusicListParam.GetMusicList();
		if (musicList == null)
		{
			Debug.LogError("Not CMusicData!: index:" + this.m_SelectIndex + " diff:" + this.m_Difficult + " style:" + this.m_Style);
			return;
		}
		for (int i = 0; i < this.m_JacketUI.Length; i++)
		{
			if (this.m_AtlasList[this.m_DrawMusicList[i]] == null)
			{
				GameObject gameObject = CMonoSingleton<CResourceManager>.Instance.GetData(this.m_JacketHandle[this.m_DrawMusicList[i]]) as GameObject;
				this.m_JacketUI[i].atlas = gameObject.GetComponent<UIAtlas>();
				this.m_JacketUI[i].spriteName = musicList[this.m_DrawMusicList[i]].m_JacketName;
				this.m_AtlasList[this.m_DrawMusicList[i]] = this.m_JacketUI[i].atlas;
			}
			else
			{
				this.m_JacketUI[i].atlas = this.m_AtlasList[this.m_DrawMusicList[i]];
				this.m_JacketUI[i].spriteName = musicList[this.m_DrawMusicList[i]].m_JacketName;
				this.m_JacketUI[i].Update();
				this.m_JacketUI[i].CalculateFinalAlpha(0);
			}
		}
		this.m_JacketUIButton.normalSprite = this.m_JacketUI[0].spriteName;
	}
	/// <summary>
	/// Stores the current index, style and difficulty in the shared music list parameters, the same
	/// values Setup reads at start.
	/// </summary>
	public void GetSetlectMusicParam()
	{
		CMonoSingleton<CParamManager>.Instance.m_MusicListParam.SetMusicSelectParam(this.m_SelectIndex, this.m_Style, this.m_Difficult);
	}
	/// <summary>
	/// Clearing m_bOut lets MoveJacket run again.
	/// </summary>
	public void PlayInAnim()
	{
		this.m_Animtor.Play("MusicSelectIn");
		this.m_bMove = false;
		this.m_bOut = false;
	}
	/// <summary>
	/// Setting m_bOut blocks jacket moves while the panel leaves.
	/// </summary>
	public void PlayOutAnim()
	{
		this.m_Animtor.Play("MusicSelectOut");
		this.m_bMove = false;
		this.m_bOut = true;
	}
	/// <summary>
	/// True once the current state on animator layer 0 has played through at least once, meaning a
	/// normalized time of 1 or more.
	/// </summary>
	public bool IsPlayAnimEnd()
	{
		bool result = false;
		AnimatorStateInfo currentAnimatorStateInfo = this.m_Animtor.GetCurrentAnimatorStateInfo(0);
		if (currentAnimatorStateInfo.normalizedTime >= 1f)
		{
			result = true;
		}
		return result;
	}
	/// <summary>
	/// Swaps the title and window sprites for event versions, then shows the event icon and puts
	/// the event frame sprite on every jacket frame, using the atlases loaded in state 3. If the
	/// event has no table entry, only the title and window change.
	/// </summary>
	private void EventSetup()
	{
		this.m_SelectTitleSpr.spriteName = "tex_02acti_selEvetit_01";
		this.m_SelectTitleSpr.MakePixelPerfect();
		this.m_WindowSpr.spriteName = "tex_02acti_sel_win_02";
		CMusicSelectEventResource.CEventData eventData = this.m_EventResource.GetEventData(CMonoSingleton<CParamManager>.Instance.m_EventParam.m_SelectMstEventID);
		if (eventData != null)
		{
			GameObject gameObject = CMonoSingleton<CResourceManager>.Instance.GetData(this.m_EventIconHandle) as GameObject;
			this.m_EventIconSpr.atlas = gameObject.GetComponent<UIAtlas>();
			this.m_EventIconSpr.spriteName = eventData.Icon.Name;
			this.m_EventIconSpr.gameObject.SetActive(true);
			gameObject = (CMonoSingleton<CResourceManager>.Instance.GetData(this.m_EventJacketHandle) as GameObject);
			for (int i = 0; i < this.m_JacketWakuSpr.Length; i++)
			{
				this.m_JacketWakuSpr[i].atlas = gameObject.GetComponent<UIAtlas>();
				this.m_JacketWakuSpr[i].spriteName = eventData.Jacket.Name;
				this.m_JacketWakuSpr[i].gameObject.SetActive(true);
			}
		}
	}
}

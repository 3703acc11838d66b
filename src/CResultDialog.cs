/*
 * Runs the reward dialog shown after results as a state machine in Update, with m_Step following
 * the eSTEP values. It waits for the table manager to be idle and loads the wear and event-reward
 * tables. It then lists the awarded wear names and their total coin value and stops at step 2
 * until a click handler jumps to step 3. From there it sends the network request for the chosen
 * check type, waits for it, plays the out animation, and reports done through IsEnd.
 */
using UnityEngine;

public class CResultDialog : CWindowBase
{
	private enum eCHECK_TYPE
	{
		eNONE,
		eTO_BOX,
		eTO_COIN,
		eTO_SHELFEXTEND
	}

	private enum eSTEP
	{
		eSTART,
		eTABLE_WAIT,
		eCLICK_WAIT,
		eNETWORK,
		eNETWORK_END,
		eOUT,
		eOUT_WAIT,
		eEND
	}

	/// <summary>
	/// Holds an eCHECK_TYPE value as int: which request step 3 sends.
	/// </summary>
	private int m_CheckType;

	private int m_Step;

	public CResultNetwork m_Network;

	[SerializeField]
	private UILabel m_ItemNameLabel;

	[SerializeField]
	private UILabel m_CoinNumLabel;

	private void Update()
	{
		switch (this.m_Step)
		{
		case 0:
			// New tables are requested only when no load is in progress.
			if (!CMonoSingleton<CTableManager>.Instance.isLoad())
			{
				CMonoSingleton<CTableManager>.Instance.LoadRequest(CTableManager.eTABLE_TYPE.eMST_WEAR);
				CMonoSingleton<CTableManager>.Instance.LoadRequest(CTableManager.eTABLE_TYPE.eMST_EVENT_REWARD);
				this.m_Step++;
			}
			break;
		case 1:
			if (!CMonoSingleton<CTableManager>.Instance.isLoad())
			{
				CAsEndLive endLive = CMonoSingleton<CParamManager>.Instance.m_MusicParam.m_EndLive;
				int num = 0;
				this.m_ItemNameLabel.text = string.Empty;
				// Names go one per line and coins add up. E.g. two wears worth 100 and 50 show two
				// lines and 150.
				for (int i = 0; i < endLive.mst_wear_ids.Length; i++)
				{
					CMstWear.CMstWearData mstWearData = CMonoSingleton<CTableManager>.Instance.m_MstWear.GetMstWearData(endLive.mst_wear_ids[i]);
					if (i >= 1)
					{
						this.m_ItemNameLabel.text += "\n";
					}
					this.m_ItemNameLabel.text += mstWearData.name;
					this.m_ItemNameLabel.MakePixelPerfect();
					num += mstWearData.coin;
				}
				this.m_CoinNumLabel.text = num.ToString();
				this.m_Step++;
			}
			break;
		// Step 2 has no case, so the dialog waits there for a click. Check type 0 sends nothing
		// but still advances.
		case 3:
			switch (this.m_CheckType)
			{
			case 1:
				this.m_Network.Request(1);
				break;
			case 2:
				this.m_Network.Request(2);
				break;
			case 3:
				this.m_Network.Request(3);
				break;
			}
			this.m_Step++;
			break;
		case 4:
			if (!this.m_Network.isRequest())
			{
				this.m_Step++;
			}
			break;
		case 5:
			this.PlayAnimation(false);
			this.m_Step++;
			break;
		case 6:
			if (!base.IsEndAnimation())
			{
				this.m_Step++;
			}
			break;
		}
	}

	public bool IsEnd()
	{
		return this.m_Step >= 7;
	}

	public void StartDialog()
	{
		this.PlayAnimation(true);
		// Restarts the machine with no check type chosen.
		this.m_Step = 0;
		this.m_CheckType = 0;
	}

	public void OnClickToPresentBox()
	{
		this.m_CheckType = 1;
		// Jumping to step 3 sends the request on the next Update.
		this.m_Step = 3;
	}

	public void OnClickToCoin()
	{
		this.m_CheckType = 2;
		this.m_Step = 3;
	}

	public void OnClickToShelfExtend()
	{
	}
}

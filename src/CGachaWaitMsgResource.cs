/*
 * Holds message lines for one idol, speaker, language and class, each tying a message ID to voice
 * and lip file IDs.
 */
using UnityEngine;

public class CGachaWaitMsgResource
{
	public class CMSGDataList		//MSG
	{
		public int						MsgID;
		public int						VoiceCueID;
		public int						VoiceFileID;
		public int						LipFileID;
	}

	public int IdoleID;
	public int SpeakerID;
	public int LangID;
	public int ClassID;

	public CMSGDataList[]	MsgList = null;
}

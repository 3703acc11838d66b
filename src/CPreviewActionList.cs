/// <summary>
/// Nested data for preview actions. Each idol has a voice pack and per-class entries with motion,
/// lip pack, scale, camera and character transforms, and four lists of voice and motion id pairs.
/// </summary>
public class CPreviewActionList
{
    public CPreviewActionList.CPreviewActionListData[] preview_action_list;

    public class CEmotionData
    {
        public int VoiceID;

        public int MotID;
    }

    public class CClassData
    {
        public int MotCtrID;

        public int LipPackID;

        public float Scale;

        /// <summary>
        /// The positions and rotations are plain float arrays. Their length is set by the loaded
        /// data, not checked here.
        /// </summary>
        public float[] CamPos;

        public float[] CamRot;

        public float[] CharaPos;

        public float[] CharaRot;

        public CPreviewActionList.CEmotionData[] Happy;

        public CPreviewActionList.CEmotionData[] Good;

        public CPreviewActionList.CEmotionData[] NotGood;

        public CPreviewActionList.CEmotionData[] Bad;
    }

    public class CPreviewActionListData
    {
        public int IdolID;

        public int VoicePackID;

        public CPreviewActionList.CClassData[] ClassData;
    }
}

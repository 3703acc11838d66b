/// <summary>
/// Saved record holding a selected character ID and class ID; CSaveDataManager writes it to disk
/// when the application quits.
/// </summary>
public class CAppEndParameter : CSaveParameter
{
	public int selectCharaID;
	public int selectClassID;
}

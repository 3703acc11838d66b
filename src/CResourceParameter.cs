/// <summary>
/// Saved record of a player ID, a music volume, and a version that is set to 1 on creation.
/// </summary>
public class CResourceParameter : CSaveParameter
{
	public int playerID;

	public int musicVolume;

	public int version;

	public CResourceParameter()
	{
		playerID = 0;
		musicVolume = 0;
		version = 1;
	}
}

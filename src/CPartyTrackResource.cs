/// <summary>
/// Saved record of a format version number and a table of per-event sent flags, one byte each.
/// </summary>
public class CPartyTrackResource : CSaveParameter
{
	public int version;

	public byte[] m_Data;
}

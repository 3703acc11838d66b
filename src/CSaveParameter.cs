/// <summary>
/// Empty base type that marks a class as storable in a CSaveDataManager slot.
/// </summary>
public class CSaveParameter
{
}

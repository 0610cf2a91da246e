/// <summary>
/// Extra mark kinds, with none as the default zero value.
/// </summary>
public enum EExtraMarkType
{
	none, wild, bonus, scatter
}

/// <summary>
/// Four bonus kinds, with coins as the default zero value.
/// </summary>
public enum EBonusType
{
	coins, wild, scatter, gems
}

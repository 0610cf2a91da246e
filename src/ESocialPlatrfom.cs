/// <summary>
/// Social platforms: mobile, the default zero value, and ok.
/// </summary>
public enum ESocialPlatrfom
{
	mobile, ok
}

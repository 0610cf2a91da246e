/// <summary>
/// Kinds of loadable resource: texture, material, atlas and sound.
/// </summary>
public enum EResourceType
{
	texture, material, atlas, sound
}

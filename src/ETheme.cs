public enum ETheme
{
	NONE = 0,
	green = 1,
	// Declared right after green, in value order, so .NET names the value 1 "green" (ToString builds resource names).
	AfricanMask = green,
	usa, mexico, indiana, africa, egypt, italy, germany, ukraine, turkey, china, india, russia, japan, australia, newzeland
}

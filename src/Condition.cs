/// <summary>
/// How ShowWhenAttribute compares the named property with its value.
/// </summary>
public enum Condition {
	Equal,
	NotEqual,
	Greater,
	GreaterOrEqual,
	Less,
	LessOrEqual
}

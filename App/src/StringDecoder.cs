/// <summary>
/// Hidden strings stay as they are written: Decode returns its argument and decodes nothing.
/// </summary>
internal static class StringDecoder
{
	public static string Decode( string s )
	{
		return s;
	}
}

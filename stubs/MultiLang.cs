// Stand-in for the MultiLangManager language asset: the keys are already the English text.
public static class MultiLangManager
{
	public static string GetText(string key)
	{
		return key;
	}
}

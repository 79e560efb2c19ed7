/*
 * Builds two prefix strings and caches them. Each joins the service prefix with either the brand
 * prefix or the server-side brand prefix. Both are rebuilt lazily when empty, and CleanData resets
 * them so that changed values are used.
 */
using UnityEngine;

public struct DataPrefixs
{
	static string mainPrefix;
	public static string MainPrefix
	{
		get
		{
			// An empty result counts as unset, so it is rebuilt on every read.
			if(string.IsNullOrEmpty(mainPrefix))
			{
				System.Text.StringBuilder builder = new System.Text.StringBuilder();
				builder.Append(ServicePrefix.Prefix);
				builder.Append(BrandPrefix.Prefix);
				mainPrefix = builder.ToString();
			}
			return mainPrefix;
		}
	}

	static string mainPrefixLong;
	public static string MainPrefixServerSide
	{
		get
		{
			if(string.IsNullOrEmpty(mainPrefixLong))
			{
				System.Text.StringBuilder builder = new System.Text.StringBuilder();
				builder.Append(ServicePrefix.Prefix);
				builder.Append(BrandPrefix.PrefixServerSide);
				mainPrefixLong = builder.ToString();
			}
			return mainPrefixLong;
		}
	}

	public static void CleanData()
	{
		mainPrefix = null;
		mainPrefixLong = null;
	}
}

// Stand-in for the PreciseLocale plugin (global class PreciseLocale): the device's region, here the
// two-letter region of the machine's current culture (empty when the culture names no region).
using System.Globalization;

public static class PreciseLocale
{
	public static string GetRegion()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		if (culture.IsNeutralCulture || culture.Name.Length == 0)
		{
			return string.Empty;
		}
		return new RegionInfo(culture.Name).TwoLetterISORegionName;
	}
}

/*
 * Reads numeric XML attributes with invariant-culture parsing, returning the default when the
 * attribute is absent.
 */
using System.Globalization;
using System.Xml;

public class XmlUtil
{
	public static float GetFloat(XmlReader reader, string name, float defValue)
	{
		var s = reader[name];
		return s == null ? defValue : (float)double.Parse(s, CultureInfo.InvariantCulture);
	}
	
	public static int GetInt(XmlReader reader, string name, int defValue)
	{
		// Parsed as float, then truncated, so "2.7" gives 2.
		return (int)GetFloat(reader, name, defValue);
	}
}

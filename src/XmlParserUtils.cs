using System.Globalization;
using System.IO;
using System.Xml;
using UnityEngine;

public static class XmlParserUtils
{
    #region Factory

    public static XmlReader CreateReader(string filePath, ContentLocation location)
    {
        switch (location)
        {
            case ContentLocation.External:
                return XmlReader.Create(filePath);
            // Any location other than External is read from a TextAsset under Resources; a missing
            // one gives null.
            default:
                var resource = Resources.Load(filePath) as TextAsset;
                if (resource == null)
                {
                    Debug.LogError("Can't load local resource from " + filePath);
                    return null;
                }
                return XmlReader.Create(new StringReader(resource.text));
        }
    }

    #endregion

    public static void TryGetFloatValue(XmlReader reader, string attribute, out float value)
    {
        var str = reader[attribute];
        // A missing attribute yields -1, which cannot be told apart from a stored -1. Parsing uses
        // the invariant culture, as the XML is written.
        value = str != null ? (float)double.Parse(str, CultureInfo.InvariantCulture) : -1;
    }
}

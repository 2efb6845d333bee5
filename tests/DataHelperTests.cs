/*
 * Unit tests for the data helpers: JSON output, XML readers over a file or a Resources asset,
 * fraction wrapping, hierarchy size and activation utilities, and file MD5 checks. The XML test
 * switches to a culture with a comma decimal separator and restores the original in finally, so
 * later tests are not affected.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using UnityEngine;
using Xunit;

public class DataHelperTests : GameTest
{
    [Fact]
    public void JSON_is_written_from_dictionaries_and_lists()
    {
        var json = JSONUtils.ConvertToJSON(new Dictionary<string, object>
        {
            { "int", 3 }, { "long", 4L }, { "float", 1.5f }, { "double", 0.25 }, { "text", "hi" }, { "none", null }, { "flag", true },
            { "nested", new Dictionary<string, object> { { "a", 1 } } },
            { "list", new ArrayList { 1, "b", null, new ArrayList() } },
            { "empty", new Dictionary<string, object>() },
            { "say \"it\"", new ArrayList { "a\\b\nc" } }
        });
        Assert.Equal("{\"int\":3,\"long\":4,\"float\":1.50000000,\"double\":0.25000000,\"text\":\"hi\",\"none\":null,\"flag\":\"True\"," +
                     "\"nested\":{\"a\":1},\"list\":[1,\"b\",null,[]],\"empty\":{}," +
                     "\"say \\\"it\\\"\":[\"a\\\\b\\u000ac\"]}", json);
    }

    [Fact]
    public void XML_is_read_from_a_file_or_from_Resources()
    {
        var file = Path.Combine(Application.persistentDataPath, "levels.xml");
        File.WriteAllText(file, "<levels><level speed=\"4\"/></levels>");
        var external = XmlParserUtils.CreateReader(file, ContentLocation.External);
        external.ReadToFollowing("level");
        float speed;
        XmlParserUtils.TryGetFloatValue(external, "speed", out speed);
        Assert.Equal(4, speed);
        // A missing attribute leaves -1 in the out value.
        XmlParserUtils.TryGetFloatValue(external, "missing", out speed);
        Assert.Equal(-1, speed);

        // A Resources path with nothing behind it yields a null reader rather than an exception.
        Assert.Null(XmlParserUtils.CreateReader("Data/none", ContentLocation.Internal));
        var internalReader = XmlParserUtils.CreateReader("Data/levels", ContentLocation.Internal);
        internalReader.ReadToFollowing("level");
        var culture = CultureInfo.CurrentCulture;
        var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        comma.NumberFormat.NumberGroupSeparator = ".";
        // Under this culture a culture-sensitive parse could read 2.9 as 29, so the expected 2.9
        // shows the readers parse independently of the current culture.
        CultureInfo.CurrentCulture = comma;
        try
        {
            Assert.Equal(2.9f, XmlUtil.GetFloat(internalReader, "speed", 0));
            // The integer read of the same 2.9 drops the fraction, giving 2. A missing attribute
            // returns the supplied default, 7.
            Assert.Equal(2, XmlUtil.GetInt(internalReader, "speed", 0));
            Assert.Equal(-9, XmlUtil.GetInt(internalReader, "gravity", 0));
            Assert.Equal(7, XmlUtil.GetInt(internalReader, "missing", 7));
            XmlParserUtils.TryGetFloatValue(internalReader, "speed", out speed);
            Assert.Equal(2.9f, speed);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void Floats_keep_their_fraction_in_zero_to_one()
    {
        // The fraction is taken toward minus infinity: -1.25 - floor(-1.25) = -1.25 + 2 = 0.75,
        // and a whole number such as -2 gives 0.
        Assert.Equal(0.75f, MathUtils.NormolizeFloat(-1.25f));
        Assert.Equal(0, MathUtils.NormolizeFloat(-2));
        Assert.Equal(0.5f, MathUtils.NormolizeFloat(3.5f));
    }

    [Fact]
    public void Sizes_activation_and_child_search_walk_the_hierarchy()
    {
        var root = GameScenes.Make("Root");
        root.transform.localScale = new Vector3(2, 1, 1);
        root.AddComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(1, 3, 1)) };
        GameScenes.Box(root, 2, 1, false);
        var a = GameScenes.Make("A", root.transform);
        var kept = GameScenes.Make("Kept", a.transform);
        var deep = GameScenes.Make("Deep", kept.transform);
        var camera = GameScenes.Make("B", root.transform);
        camera.AddComponent<Camera>();

        // Mesh bounds (1, 3, 1) times scale (2, 1, 1) give (2, 3, 1), and the 2 by 1 box scaled
        // the same way gives (4, 1, 1).
        Assert.Equal(new Vector3(2, 3, 1), UnityUtils.MeshRealSize(root.transform));
        Assert.Equal(new Vector3(4, 1, 1), root.collider.ColliderRealSize());
        Assert.Equal(deep.transform, root.transform.FindChildByName("Deep"));
        // The search includes the starting transform itself and returns null when no name matches.
        Assert.Equal(root.transform, root.transform.FindChildByName("Root"));
        Assert.Null(root.transform.FindChildByName("None"));

        // A child carrying an excluded component type, here the camera on B, keeps its state.
        UnityUtils.SetObjectActive(root, false, new[] { typeof(Camera) });
        Assert.False(root.activeSelf);
        Assert.False(a.activeSelf);
        Assert.True(camera.activeSelf);
        // The named exclusion skips Kept and the Deep beneath it, while A is switched on.
        UnityUtils.SetObjectActive(root, true, new[] { "Kept" }, false, 2);
        Assert.True(a.activeSelf);
        Assert.False(kept.activeSelf);
        Assert.False(deep.activeSelf);
        UnityUtils.SetChildrenObjectActive(kept, true);
        Assert.False(kept.activeSelf);
        Assert.True(deep.activeSelf);

        var names = new List<string>();
        UnityUtils.ForObjectAndChilds(root, go => names.Add(go.name));
        // The walk is depth first, parent before children, in child order.
        Assert.Equal(new[] { "Root", "A", "Kept", "Deep", "B" }, names);
    }

    [Fact]
    public void The_MD5_of_a_file_is_checked_without_case()
    {
        var file = Path.Combine(Application.persistentDataPath, "data.bin");
        File.WriteAllText(file, "abc");
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Md5Utils.GetMD5(file));
        // The uppercase digest still matches, so the comparison ignores case.
        Assert.True(Md5Utils.CheckMD5(file, "900150983CD24FB0D6963F7D28E17F72"));
        Assert.False(Md5Utils.CheckMD5(file, "00000000000000000000000000000000"));
    }
}

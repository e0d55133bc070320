/*
 * Exercises CynoRel through Program.Place, which needs the schema under _USTN_PROJECTDATASET. Each
 * placement starts from the 90° elbow in Elbow, with any extra name=value changes appended, and
 * then checks the texts, run port, drawn elements, volume and weight written back into the
 * instance. Two tests read xmlProcessor's material list and font settings from the dataset, and
 * the font test puts 1,3 back in finally so later reads still see the starting values.
 */
using System.Collections.Generic;
using System.Linq;
using Bentley.Building.Mechanical.ComponentLibrary.Common;
using Bentley.Building.Mechanical.Components;
using Bentley.ECObjects.Instance;
using CYNOREL;
using Example;
using Xunit;

// Run with _USTN_PROJECTDATASET set to dataset and MONO_IOMAP=all (see README).
public class CynoRelTests
{
    private static readonly string[] Elbow = { "jieshu=4", "wanqu_banjing=300", "wanqu_jiaodu=90", "bihou=6", "OD=219", "OUTSIDE_DIAMETER=219", "NOMINAL_DIAMETER=200", "caizhi=_20", "end_cond_1=BW", "ANGLE=90" };

    /// <summary>
    /// Changes come after Elbow's values, so a change to a property Elbow already sets overwrites
    /// it, because the last assignment wins.
    /// </summary>
    private static IECInstance Place(out List<ElementHolder> elements, params string[] changes)
    {
        return Program.Place(Elbow.Concat(changes), out elements)._bmECObject.Instance;
    }

    [Fact]
    public void PlacingWritesTheTextsAndLaysTheRunPort()
    {
        List<ElementHolder> elements;
        TwoPortPipingComponent component = Program.Place(Elbow, out elements);
        IECInstance instance = component._bmECObject.Instance;
        Port runPort = component.runPort;
        Assert.Equal("90°虾米弯", instance.GetPropertyValue("mingcheng").StringValue);
        Assert.Equal("对焊端,φ219×6,R=300", instance.GetPropertyValue("guige").StringValue);
        Assert.Equal("90°虾米弯,对焊端,φ219×6,R=300", instance.GetPropertyValue("DESCRIPTION").StringValue);
        Assert.Equal("90°虾米弯", instance.GetPropertyValue("SHORT_DESCRIPTION").StringValue);
        Assert.Equal("对焊端,φ219×6,R=300", instance.GetPropertyValue("PIECE_MARK").StringValue);
        Assert.Equal("20", instance.GetPropertyValue("MATERIAL").StringValue);
        Assert.Equal(6, instance.GetPropertyValue("WALL_THICKNESS").DoubleValue);
        // Rounding to nine places clears floating-point remainders so exact 300, 0 and 1 can be
        // compared; with R=300 and 90° the run port is expected 300 along X and 300 along Z,
        // pointing along +Z.
        Assert.Equal(new[] { 300.0, 0, 300, 0, 0, 1 }, new[] { runPort.LocationInMM.X, runPort.LocationInMM.Y, runPort.LocationInMM.Z, runPort.Direction.X, runPort.Direction.Y, runPort.Direction.Z }.Select(v => System.Math.Round(v, 9)));
        Port bent = Program.Place(Elbow.Concat(new[] { "wanqu_jiaodu=120" }), out elements).runPort;
        // The expected values are −sin 120° and cos 120°, rounded like the run port above.
        Assert.Equal(new[] { -0.866025404, 0, -0.5 }, new[] { bent.Orientation.X, bent.Orientation.Y, bent.Orientation.Z }.Select(v => System.Math.Round(v, 9)));
    }

    [Fact]
    public void DrawingGivesTheBodyAndCenterlineAndWeighsIt()
    {
        List<ElementHolder> elements;
        IECInstance instance = Place(out elements);
        // Assert.Equal compares the sequences in order: four Accessory pieces first, then the
        // Centerline last.
        Assert.Equal(new BMdGraphicsType?[] { BMdGraphicsType.Accessory, BMdGraphicsType.Accessory, BMdGraphicsType.Accessory, BMdGraphicsType.Accessory, BMdGraphicsType.Centerline }, elements.Select(e => e.GraphicsType));
        // Doubles are compared exactly, so the stored volume and weight must already be rounded to
        // these digits.
        Assert.Equal(0.001991, instance.GetPropertyValue("tiji").DoubleValue);
        Assert.Equal(15.629, instance.GetPropertyValue("zhongliang").DoubleValue);
        Assert.Equal(15.629, instance.GetPropertyValue("DRY_WEIGHT").DoubleValue);
    }

    [Fact]
    public void InsulationIsDrawnAgainAfterTheVolumeIsTaken()
    {
        List<ElementHolder> elements;
        IECInstance instance = Place(out elements, "INSULATION_THICKNESS=50");
        // The first five elements are as without insulation, and the five from index 5 on are all
        // marked Insulation; the volume below is the same as without insulation.
        Assert.Equal(10, elements.Count);
        Assert.All(elements.Skip(5), e => Assert.Equal(BMdGraphicsType.Insulation, e.GraphicsType));
        Assert.Equal(0.001991, instance.GetPropertyValue("tiji").DoubleValue);
    }

    [Fact]
    public void MaterialListGivesEachMaterialWithItsDensity()
    {
        var materials = xmlProcessor.get_caizhi_list("MIDU_VALUE_MAP");
        // Densities come back as strings, keyed by material codes that keep their leading
        // underscore.
        Assert.Equal(3, materials.Count);
        Assert.Equal("7850", materials["_Q235B"]);
        Assert.Equal("7930", materials["_06Cr19Ni10"]);
    }

    [Fact]
    public void FontSettingsAreReadAndSet()
    {
        Assert.Equal(new[] { 1, 3 }, xmlProcessor.get_ziti_canshu("zhusi"));
        string file = System.IO.Path.Combine(System.Environment.GetEnvironmentVariable("_USTN_PROJECTDATASET"), "Schemas", "zhusi_ziti_yangshi.xml");
        try
        {
            xmlProcessor.set_ziti_canshu(new[] { 2, 5 });
            Assert.Equal(new[] { 2, 5 }, xmlProcessor.get_ziti_canshu("zhusi"));
            Assert.Contains("<zigao>5</zigao>", System.IO.File.ReadAllText(file));
        }
        finally
        {
            xmlProcessor.set_ziti_canshu(new[] { 1, 3 });
        }
    }

    [Fact]
    public void EmptyCaizhiGivesNoMaterialAndNoWeight()
    {
        List<ElementHolder> elements;
        // "caizhi=" splits to an empty value, so the material text is empty and the weight is 0,
        // while the volume is still worked out.
        IECInstance instance = Place(out elements, "caizhi=");
        Assert.Equal("", instance.GetPropertyValue("MATERIAL").StringValue);
        Assert.Equal(0.001991, instance.GetPropertyValue("tiji").DoubleValue);
        Assert.Equal(0, instance.GetPropertyValue("zhongliang").DoubleValue);
        Assert.Equal(0, instance.GetPropertyValue("DRY_WEIGHT").DoubleValue);
    }

    [Fact]
    public void OnePieceDrawsOnlyTheCenterline()
    {
        List<ElementHolder> elements;
        // Assert.Single fails unless exactly one element comes back, and with no body piece drawn
        // the volume stays 0.
        IECInstance instance = Place(out elements, "jieshu=1");
        Assert.Equal(BMdGraphicsType.Centerline, Assert.Single(elements).GraphicsType);
        Assert.Equal(0, instance.GetPropertyValue("tiji").DoubleValue);
    }

    /// <summary>
    /// An end code with no word of its own leaves guige with no leading comma, not an empty first
    /// part.
    /// </summary>
    [Theory]
    [InlineData("PL", "平端,φ219×6,R=300")]
    [InlineData("XX", "φ219×6,R=300")]
    public void OtherEndsGiveTheirWordOrNone(string end, string guige)
    {
        List<ElementHolder> elements;
        IECInstance instance = Place(out elements, "end_cond_1=" + end);
        Assert.Equal(guige, instance.GetPropertyValue("guige").StringValue);
    }
}

/*
 * Tests the serializer's JSON, XML and copy behaviour, the hasher, and the reading of licence
 * texts embedded in the test assembly. The serializer writes camelCase names and enum names,
 * leaves nulls out, and returns null for blank input. The hasher reports failures through the
 * status of its response instead of throwing.
 */
using System.Text;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Rigging;

namespace Brirevia.Essentials.Tests.Essentials;

/// <summary>
/// Gives the serializer tests a string, a member left null, an enum and a list to check.
/// </summary>
public class SampleRecord
{
    public string FirstName { get; set; }
    public string Note { get; set; }
    public ExecutionStatus Status { get; set; }
    public List<int> Values { get; set; }
}

/// <summary>
/// Holds a dictionary, used to check that dictionary keys are not camel-cased like property names.
/// </summary>
public class KeyedRecord
{
    public Dictionary<string, string> Items { get; set; }
}

public class SerializerTests
{
    private readonly Serializer serializer = new Serializer();

    [Fact]
    public void JsonRoundTripIsCamelCaseWithEnumNamesAndNoNulls()
    {
        var json = serializer.ToJsonString(new SampleRecord { FirstName = "Ann", Status = ExecutionStatus.Rejected, Values = new List<int> { 1, 2 } });

        // Note is null, so it is absent from the output. Status is written by name, not by number.
        Assert.Equal("{\"firstName\":\"Ann\",\"status\":\"Rejected\",\"values\":[1,2]}", json);
        var back = serializer.ToObjectFromJson<SampleRecord>(json);
        Assert.Equal("Ann", back.FirstName);
        Assert.Null(back.Note);
        Assert.Equal(ExecutionStatus.Rejected, back.Status);
        Assert.Equal(new[] { 1, 2 }, back.Values);
    }

    [Fact]
    public void DictionaryKeysStayAsWrittenAfterTheTypeWasFirstRead()
    {
        var read = serializer.ToObjectFromJson<KeyedRecord>("{\"items\":{\"UserId\":\"7\"}}");

        // The key "UserId" keeps its capitals on the way back out, even though property names are
        // camel-cased.
        Assert.Equal("{\"items\":{\"UserId\":\"7\"}}", serializer.ToJsonString(read));
    }

    [Fact]
    public void BlankJsonAndNullValuesGiveNull()
    {
        Assert.Null(serializer.ToObjectFromJson<SampleRecord>("  "));
        Assert.Null(serializer.ToJsonString<SampleRecord>(null));
    }

    [Fact]
    public void XmlRoundTripDeclaresTheSettingsEncoding()
    {
        // Encoding.Unicode is UTF-16, so the XML declaration names utf-16, and reading back needs
        // the same settings.
        var settings = new SerializerSettings { Encoding = Encoding.Unicode };

        var xml = serializer.ToXmlString(new SampleRecord { FirstName = "Bo", Status = ExecutionStatus.Pending }, settings);

        Assert.Contains("encoding=\"utf-16\"", xml);
        var back = serializer.ToObjectFromXml<SampleRecord>(xml, settings);
        Assert.Equal("Bo", back.FirstName);
        Assert.Equal(ExecutionStatus.Pending, back.Status);
    }

    [Fact]
    public void CopyGivesAnEqualSeparateObject()
    {
        var source = new SampleRecord { FirstName = "Cy", Values = new List<int> { 3 } };

        var copy = serializer.Copy<SampleRecord>(source);

        Assert.NotSame(source, copy);
        // A separate Values list shows that the copy also duplicates nested objects.
        Assert.NotSame(source.Values, copy.Values);
        Assert.Equal("Cy", copy.FirstName);
        Assert.Equal(new[] { 3 }, copy.Values);
    }
}

public class HasherTests
{
    [Fact]
    public void HashThenVerifyAcceptsOnlyTheRightValue()
    {
        var hasher = new Hasher(new HasherSettings(false, 4));

        var hash = hasher.Hash("1234");

        Assert.True(hash.WasSuccessful());
        Assert.NotEqual("1234", hash.Value);
        Assert.True(hasher.Verify("1234", hash.Value).Value);
        Assert.False(hasher.Verify("4321", hash.Value).Value);
    }

    [Fact]
    public void SaltSettingHashesTheSameWayEachTime()
    {
        var salt = BCrypt.Net.BCrypt.GenerateSalt(4);
        var hasher = new Hasher(new HasherSettings(false, salt));

        Assert.Equal(hasher.Hash("pin").Value, hasher.Hash("pin").Value);
        Assert.True(hasher.Verify("pin", hasher.Hash("pin").Value).Value);
    }

    [Fact]
    public void MissingOrBadSettingsAreReportedNotThrown()
    {
        Assert.Equal(ExecutionStatus.BusinessException, new Hasher(null).Hash("x").Status);

        // A salt that cannot be parsed yields an Exception status carrying a message instead of a
        // thrown error.
        var bad = new Hasher(new HasherSettings(false, "not-a-salt")).Hash("x");
        Assert.Equal(ExecutionStatus.Exception, bad.Status);
        Assert.False(string.IsNullOrWhiteSpace(bad.Message));
    }
}

public class ThirdPartyLicenseManagerTests
{
    [Fact]
    public void ListsLicencesUnderThePrefixAndReadsOne()
    {
        var manager = new ThirdPartyLicenseManager(typeof(ThirdPartyLicenseManagerTests).Assembly, "Brirevia.Essentials.Tests.Data.Licenses");

        // Only resources under the prefix are listed, in the order shown.
        Assert.Equal(new[] { "Brirevia.Essentials.Tests.Data.Licenses.Alpha.txt", "Brirevia.Essentials.Tests.Data.Licenses.Beta.Lib.txt" }, manager.LicenseResourceNames);
        // The prefix and the ".txt" ending are removed, but inner dots stay, which gives
        // "Beta.Lib".
        Assert.Equal("Beta.Lib", manager.GetLicenseFileNameWithoutExtension(manager.LicenseResourceNames[1]));
        Assert.Equal("Alpha licence text\n", manager.GetLicenseText(manager.LicenseResourceNames[0]));
        // A resource name that does not exist gives null text.
        Assert.Null(manager.GetLicenseText("Brirevia.Essentials.Tests.Data.Licenses.Missing.txt"));
    }
}

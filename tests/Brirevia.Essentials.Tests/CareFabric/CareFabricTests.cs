/*
 * Tests three separate things that share no state: the SDK date text extensions, the success check
 * on responses, and a payload that travels as JSON text inside another JSON object. The date tests
 * show that writing always yields UTC text ending in Z, while reading gives back the same instant
 * expressed in the machine's local zone. That is why expected values are built from the local zone
 * and not written as fixed text.
 */
using Brirevia.Essentials.CareFabric.Cdm.Entities;
using Brirevia.Essentials.CareFabric.Sdk.Rigging;
using Brirevia.Essentials.Enumerations;
using Brirevia.Essentials.Rigging;

namespace Brirevia.Essentials.Tests.CareFabric;

public class SdkDateTests
{
    [Fact]
    public void RoundTripKeepsTheInstantWrittenInUtcAndReadAsLocal()
    {
        var visitStart = new DateTimeOffset(2024, 3, 5, 8, 30, 15, 123, TimeSpan.FromHours(-6));

        var text = visitStart.ToSdkUtcString();

        Assert.Equal("2024-03-05T14:30:15.123Z", text);
        // DateTimeOffset equality compares instants, not offsets, so this holds even though the
        // parsed offset differs from -6.
        var parsed = text.ToDateTimeOffsetFromSdkString().Value;
        Assert.Equal(visitStart, parsed);
        // The offset is whatever the local zone has at that instant, so the test passes on a
        // machine in any time zone.
        Assert.Equal(TimeZoneInfo.Local.GetUtcOffset(visitStart), parsed.Offset);
        var local = text.ToDateTimeFromSdkString().Value;
        Assert.Equal(DateTimeKind.Local, local.Kind);
        Assert.Equal(visitStart.LocalDateTime, local);
    }

    [Fact]
    public void LocalDateTimeIsWrittenInUtcAndFalseLeavesOutMilliseconds()
    {
        var local = new DateTime(2024, 3, 5, 8, 30, 15, 123, DateTimeKind.Local);

        // The expected text comes from the same UTC conversion without a fraction, because false
        // drops the .123.
        Assert.Equal(local.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'"), local.ToSdkUtcString(false));
        // The dropped milliseconds do not come back, so the parsed value is 123 ms earlier than
        // the original.
        Assert.Equal(local.AddMilliseconds(-123), local.ToSdkUtcString(false).ToDateTimeFromSdkString());
        Assert.Equal(local, ((DateTime?)local).ToSdkUtcString().ToDateTimeFromSdkString());
        // A null nullable DateTime gives null text instead of throwing.
        Assert.Null(((DateTime?)null).ToSdkUtcString());
    }

    [Theory]
    [InlineData(null)]
    [InlineData("")]
    [InlineData("   ")]
    [InlineData("not a date")]
    [InlineData("2024-13-45T99:00:00Z")]
    public void BlankOrUnreadableTextGivesNull(string text)
    {
        Assert.Null(text.ToDateTimeOffsetFromSdkString());
        Assert.Null(text.ToDateTimeFromSdkString());
    }
}

public class WasSuccessfulTests
{
    /// <summary>
    /// Of the listed statuses, only Successful counts as success.
    /// </summary>
    [Theory]
    [InlineData(ExecutionStatus.Successful, true)]
    [InlineData(ExecutionStatus.Failed, false)]
    [InlineData(ExecutionStatus.Canceled, false)]
    [InlineData(ExecutionStatus.MessageQueued, false)]
    [InlineData(ExecutionStatus.MessageRejected, false)]
    [InlineData(ExecutionStatus.Exception, false)]
    [InlineData(ExecutionStatus.Pending, false)]
    public void OnlyTheSuccessFamilyCounts(ExecutionStatus status, bool expected)
    {
        Assert.Equal(expected, new Response(status).WasSuccessful());
        // A null value does not affect the result; only the status decides.
        Assert.Equal(expected, new Response<CareFabricProxyResponse>(status, null).WasSuccessful());
    }
}

public class StewardPayloadTests
{
    [Fact]
    public void AppointmentsPayloadSurvivesTheProxyResponseRoundTrip()
    {
        var serializer = new Serializer();
        var start = new DateTimeOffset(2024, 3, 5, 9, 0, 0, TimeSpan.Zero).ToSdkUtcString();
        var payload = new ListMobileAppointmentOutputPayload
        {
            SelectedMobileAppointments = new List<MobileAppointment>
            {
                new MobileAppointment
                {
                    AppointmentID = new CareFabricID(null, "A-1", "Brirevia:DEMO"),
                    StartDate = start,
                    AtAddress = new Address { Street1 = "1 Main St", City = "Austin", StateCode = "TX", ZipCode = "78701", Latitude = 30.25f },
                    IsEvv = true,
                    TaskCodes = new List<EvvNotedCodedEntry> { new EvvNotedCodedEntry { Code = "Task1", DisplayName = "Bathing", Note = "Assist" } },
                    TaskExceptionReasonCodes = new List<ValidationCodedEntry> { new ValidationCodedEntry { Code = "R1", IsRequired = true, MinimumReasonLength = 5 } },
                    ConfigurationOverrides = new EvvConfigurationOverrides { ClockOutPastMidnightGracePeriodInMinutes = 30 },
                },
            },
        };
        // The payload is serialized to a string and stored inside the proxy response, so its
        // quotes are escaped a second time in proxyJson.
        var proxyJson = serializer.ToJsonString(new CareFabricProxyResponse { Status = "S", Payload = serializer.ToJsonString(payload) });

        var proxyResponse = serializer.ToObjectFromJson<CareFabricProxyResponse>(proxyJson);
        var appointment = serializer.ToObjectFromJson<ListMobileAppointmentOutputPayload>(proxyResponse.Payload).SelectedMobileAppointments.Single();

        // The escaped quotes show the payload is carried as a JSON string, and that keys are
        // written in camelCase.
        Assert.StartsWith("{\"status\":\"S\",\"payload\":\"{\\\"selectedMobileAppointments\\\":[{\\\"appointmentID\\\":{\\\"id\\\":\\\"A-1\\\"", proxyJson);
        Assert.Equal("A-1", appointment.AppointmentID.ID);
        Assert.Equal("Brirevia:DEMO", appointment.AppointmentID.ScopeID);
        Assert.Equal(start, appointment.StartDate);
        // CityStateZip is built from City, StateCode and ZipCode as "City, ST Zip".
        Assert.Equal("Austin, TX 78701", appointment.AtAddress.CityStateZip);
        Assert.Equal(30.25f, appointment.AtAddress.Latitude);
        Assert.True(appointment.IsEvv);
        Assert.Equal("Assist", appointment.TaskCodes.Single().Note);
        Assert.Equal(5, appointment.TaskExceptionReasonCodes.Single().MinimumReasonLength);
        Assert.Equal(30, appointment.ConfigurationOverrides.ClockOutPastMidnightGracePeriodInMinutes);
        // An override that was never set comes back as null rather than a default value.
        Assert.Null(appointment.ConfigurationOverrides.IsClockInDayMustMatchScheduledStartDayEnforced);
    }
}

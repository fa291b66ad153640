using Sytadex.Nsi.Tests.Infrastructure;

namespace Sytadex.Nsi.Tests.Records;

/// <summary>
/// Manual-record audit. Audit.NET's configuration is global to the process, so this runs alone.
/// </summary>
[CollectionDefinition(nameof(ManualRecordAuditTests), DisableParallelization = true)]
[Collection(nameof(ManualRecordAuditTests))]
public class ManualRecordAuditTests
{
    [Fact]
    public async Task Records_inserted_through_the_record_api_are_reported_as_manual()
    {
        await using var factory = new NsiProgramFactory();
        factory.Settings["SytadexNsi:AuditRefbookManualRecords"] = "true";
        var client = factory.CreateClient();

        // ath is saved by its own EF service (Audit.NET pipeline), country by the generic raw insert.
        var ath = await client.PostIdAsync("ath", new { code = "A", name = "Пищеварительный тракт" });
        var country = await client.PostIdAsync("country", new { code = "643", name = "Россия", begin = "1900-01-01", end = "2222-01-01" });
        await factory.ScalarAsync("insert into nsi.mnn(code, name) values ('1', 'Загружено из ЕСКЛП')");

        Assert.True((bool)(await client.GetJsonAsync($"ath/{ath}/isManual")));
        Assert.True((bool)(await client.GetJsonAsync($"country/{country}/isManual")));
        Assert.False((bool)(await client.GetJsonAsync("mnn/1/isManual")));
        Assert.Equal(2L, await factory.ScalarAsync("select count(*) from nsi_service.refbook_manual_record"));
    }
}

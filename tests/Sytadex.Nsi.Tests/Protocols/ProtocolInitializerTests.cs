using Sytadex.Nsi.Tests.Infrastructure;

namespace Sytadex.Nsi.Tests.Protocols;

public class ProtocolInitializerTests
{
    [Fact]
    public async Task Protocols_are_imported_at_start_past_a_broken_file_and_newer_files_replace_older_rows()
    {
        var folder = $"init_{Guid.NewGuid():N}";
        var root = Path.Combine(AppContext.BaseDirectory, "protocol", folder);
        Guid first = Guid.NewGuid(), second = Guid.NewGuid(), third = Guid.NewGuid();
        Write(Path.Combine(root, "a.yaml"), Yaml(first, "старый", "2024-01-01"));
        Write(Path.Combine(root, "sub", "b.json"), Json(second, "второй", "2024-01-01"));
        // Parsed, but refused on save: PostgreSQL text holds no NUL.
        Write(Path.Combine(root, "broken.json"), Json(Guid.NewGuid(), "битый\\u0000", "2024-01-01"));
        try
        {
            await using var factory = new NsiProgramFactory();
            factory.Settings["SytadexNsi:InitProtocolPaths:0"] = folder;
            factory.CreateClient();
            Assert.Equal("старый|второй", await NamesAsync(factory, first, second));

            Write(Path.Combine(root, "a.yaml"), Yaml(first, "новый", "2024-06-01"));
            Write(Path.Combine(root, "sub", "b.json"), Json(second, "не новее", "2024-01-01"));
            Write(Path.Combine(root, "sub", "deeper", "c.yaml"), Yaml(third, "третий", "2023-01-01"));
            await using var restarted = factory.WithWebHostBuilder(_ => { });
            restarted.CreateClient();
            Assert.Equal("новый|второй|третий", await NamesAsync(factory, first, second, third));
        }
        finally
        {
            Directory.Delete(root, true);
        }
    }

    private static async Task<object?> NamesAsync(NsiProgramFactory factory, params Guid[] guids) => await factory.ScalarAsync(
        "select string_agg(name, '|' order by array_position($1, protocol_guid)) from nsi_service.protocol", guids);

    private static void Write(string path, string content)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllText(path, content);
    }

    private static string Yaml(Guid guid, string name, string date) => $"""
        name: {name}
        guid: {guid}
        lastChangeDate: {date}T00:00:00.000+03:00
        acts:
        - '!t': ScriptProtocolAct
          name: s
          script: select 1
        """;

    private static string Json(Guid guid, string name, string date) => $$"""
        {"Name": "{{name}}", "Guid": "{{guid}}", "LastChangeDate": "{{date}}T00:00:00+03:00",
         "Acts": [{"!t": "ScriptProtocolAct", "Name": "s", "Script": "select 1"}]}
        """;
}

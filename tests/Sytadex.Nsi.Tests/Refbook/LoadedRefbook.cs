using Sytadex.Nsi.Tests.Infrastructure;

namespace Sytadex.Nsi.Tests.Refbook;

/// <summary>
/// Makes a refbook the way the loaders (e.g. FrnsiRefbookVersionService) leave it: a row in nsi_service.refbook,
/// one refbook_version with its refbook_version_field rows per version, and the data table nsi."code__major.minor".
/// </summary>
public static class LoadedRefbook
{
    /// <summary>Fields of every version: column name, type, description.</summary>
    public static readonly (string Name, string Type, string Description)[] Fields =
        [("id", "integer", "Идентификатор"), ("name", "text", "Наименование")];

    /// <summary>
    /// Creates the refbook (unless it exists) with the versions given ("1.0", ...), each table holding the rows given;
    /// returns the version ids.
    /// </summary>
    public static async Task<List<int>> CreateAsync(NsiProgramFactory factory, string typeName, string code,
        string[] versions, params string[] names)
    {
        var refbookId = await factory.ScalarAsync("select refbook_id from nsi_service.refbook where code = $1", code)
            ?? await factory.ScalarAsync(
                "insert into nsi_service.refbook(code, name, refbook_type_id) select $1, $2, refbook_type_id from nsi_service.refbook_type where name = $3 returning refbook_id",
                code, $"Справочник {code}", typeName);
        var ids = new List<int>();
        foreach (var version in versions)
        {
            var parts = version.Split('.');
            var versionId = (int)(await factory.ScalarAsync(
                "insert into nsi_service.refbook_version(refbook_id, major, minor, ts_create, ts_publish) values ($1, $2, $3, localtimestamp, localtimestamp) returning refbook_version_id",
                refbookId!, int.Parse(parts[0]), int.Parse(parts[1])))!;
            ids.Add(versionId);
            foreach (var field in Fields)
                await factory.ScalarAsync(
                    "insert into nsi_service.refbook_version_field(refbook_version_id, name, data_type, description, is_required) values ($1, $2, $3, $4, false)",
                    versionId, field.Name, field.Type, field.Description);
            var table = $"nsi.\"{code}__{version}\"";
            await factory.ScalarAsync($"create table {table} ({string.Join(", ", Fields.Select(f => $"{f.Name} {f.Type}"))})");
            for (var i = 0; i < names.Length; i++)
                await factory.ScalarAsync($"insert into {table}(id, name) values ($1, $2)", i + 1, names[i]);
        }
        return ids;
    }

    /// <summary>Whether the table nsi."name" exists.</summary>
    public static async Task<bool> TableExistsAsync(NsiProgramFactory factory, string name) =>
        (bool)(await factory.ScalarAsync("select exists(select 1 from information_schema.tables where table_schema = 'nsi' and table_name = $1)", name))!;
}

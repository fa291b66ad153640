// Part of the SQL Server stand-in (see Program.cs): not a real SQL Server.
using System.Text.RegularExpressions;

namespace SqlServer;

/// <summary>
/// Turns the T-SQL forms the program's statements use into PostgreSQL; string literals are left as they are.
/// </summary>
public static partial class TSqlTranslator
{
    [GeneratedRegex("""
        (?<literal>'(?:[^']|'')*')
        | convert\s*\(\s*datetime\s*,\s*(?<date>'(?:[^']|'')*')\s*,\s*120\s*\)
        | \[(?<bracketed>[^\]]+)\]
        | create\s+table\s+\#(?<newTemp>\w+)
        | \#(?<temp>\w+)
        | \btop\s*\(?\s*(?<top>\d+)\s*\)?
        | (?<count>\bcount\s*\(\s*\*\s*\))
        | (?<like>\blike\b)
        | \b(?<type>uniqueidentifier\b|n?varchar\s*\(\s*max\s*\)|datetime\b|binary\b)
        """, RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace)]
    private static partial Regex Forms();

    /// <summary>
    /// top n → limit n at the end; [name] and #name → quoted lower-case names (T-SQL names ignore case);
    /// create table #name → a temporary table of the session; convert(DATETIME, '…', 120) → cast as timestamp;
    /// count(*) → int, as in T-SQL; like → ilike (a case-insensitive collation); the column types of
    /// create table: uniqueidentifier → uuid, varchar(max) → text, datetime → timestamp, binary (written 1/0) → int.
    /// </summary>
    public static string Translate(string sql)
    {
        string? limit = null;
        var result = Forms().Replace(sql, match =>
        {
            var groups = match.Groups;
            if (groups["literal"].Success) return match.Value;
            if (groups["date"].Success) return $"cast({groups["date"].Value} as timestamp)";
            if (groups["bracketed"].Success) return $"\"{groups["bracketed"].Value.ToLowerInvariant()}\"";
            if (groups["newTemp"].Success) return $"create temp table \"#{groups["newTemp"].Value.ToLowerInvariant()}\"";
            if (groups["temp"].Success) return $"\"#{groups["temp"].Value.ToLowerInvariant()}\"";
            if (groups["top"].Success)
            {
                limit = groups["top"].Value;
                return string.Empty;
            }
            if (groups["count"].Success) return $"cast({match.Value} as int)";
            if (groups["like"].Success) return "ilike";
            return groups["type"].Value.ToLowerInvariant() switch
            {
                "uniqueidentifier" => "uuid",
                "datetime" => "timestamp",
                "binary" => "int",
                _ => "text",
            };
        });
        return limit == null ? result : $"{result.TrimEnd().TrimEnd(';')} limit {limit}";
    }
}

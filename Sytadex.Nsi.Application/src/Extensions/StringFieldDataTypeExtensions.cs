namespace Sytadex.Nsi.Application.Extensions;

/// <summary>
/// Расширения для типов полей справочников
/// </summary>
public static class StringFieldDataTypeExtensions
{
    /// <summary>
    /// Конвертация типов из MS SQL в PostgreSQL
    /// </summary>
    /// <param name="fieldDataType"></param>
    /// <returns></returns>
    public static string GetMsToPgDataType(this string fieldDataType)
    {
        // PostgreSQL has no tinyint. Every other name, including "TINYINT" in capitals, passes
        // through unchanged.
        return fieldDataType switch
        {
            "tinyint" => "smallint",
            _ => fieldDataType
        };
    }
}

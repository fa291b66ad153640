namespace Sytadex.Nsi.Api.Model.Domain;

/// <summary>
/// Представляет регистрационное удостоверение с файлом.
/// </summary>
public class RegistrationCertificateEntity
{
    /// <summary>
    /// Возвращает или задает уникальный идентификатор объекта.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Возвращает или задает номер удостоверения.
    /// </summary>
    public string? Number { get; set; }

    /// <summary>
    /// Возвращает или задает имя файла.
    /// </summary>
    public string? FileName { get; set; }

    /// <summary>
    /// Возвращает или задает тип содержимого файла.
    /// </summary>
    public string? FileContentType { get; set; }

    /// <summary>
    /// Возвращает или задает содержимое файла.
    /// </summary>
    public byte[]? FileContent { get; set; }
}

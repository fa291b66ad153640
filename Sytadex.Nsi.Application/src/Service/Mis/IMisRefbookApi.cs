using Microsoft.AspNetCore.Builder;

namespace Sytadex.Nsi.Application.Service.Mis;

/// <summary>
/// Справочник Mis Api.
/// </summary>
public interface IMisRefbookApi
{
    /// <summary>
    /// Инициализация.
    /// </summary>
    /// <param name="application">Приложение asp.net.</param>
    Task InitAsync(WebApplication application);
}

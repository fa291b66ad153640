using Sytadex.Nsi.Domain.Entities;

namespace Sytadex.Nsi.Application.Service.Mis;

/// <summary>
/// Фабрика интерфейсов к справочникам Mis Api.
/// </summary>
public interface IMisRefbookApiFactory
{
    /// <summary>
    /// Создание.
    /// </summary>
    /// <param name="refbook">Запись справочника.</param>
    /// <returns>Интерфейс к справочнику.</returns>
    IMisRefbookApi Create(RefbookEntity refbook);
}

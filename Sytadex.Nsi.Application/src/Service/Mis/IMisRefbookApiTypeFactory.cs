using Sytadex.Nsi.Domain.Entities;

namespace Sytadex.Nsi.Application.Service.Mis;

/// <summary>
/// Интерфейс по типам интерфейса справочника Mis Api
/// </summary>
public interface IMisRefbookApiTypeFactory
{
    /// <summary>
    /// Получить тип списка постранично.
    /// </summary>
    /// <param name="refbook">Запись справочника.</param>
    /// <returns>Тип.</returns>
    Type GetPageListProduceResponseType(RefbookEntity refbook);

    /// <summary>
    /// Получить тип краткого списка.
    /// </summary>
    /// <param name="refbook">Запись справочника.</param>
    /// <returns>Тип.</returns>
    Type GetBaseListShortProduceResponseType(RefbookEntity refbook);

    /// <summary>
    /// Получить тип списка постранично. для клиента.
    /// </summary>
    /// <param name="refbook">Запись справочника.</param>
    /// <returns>Тип.</returns>
    Type GetPageListViewProduceResponseType(RefbookEntity refbook);
    
    
    /// <summary>
    /// Получить тип записи.
    /// </summary>
    /// <param name="refbook">Запись справочника.</param>
    /// <returns>Тип.</returns>
    Type GetRecordProduceResponseType(RefbookEntity refbook);

    /// <summary>
    /// Получить тип для сохранения записи.
    /// </summary>
    /// <param name="refbook">Запись справочника.</param>
    /// <returns>Тип.</returns>
    Type GetSaveModelProduceResponseType(RefbookEntity refbook);
}

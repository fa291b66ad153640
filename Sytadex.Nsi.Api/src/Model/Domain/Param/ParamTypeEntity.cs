using System.ComponentModel.DataAnnotations.Schema;
using Sytadex.Mis.Core.Dto;
using Sytadex.Nsi.Domain;

namespace Sytadex.Nsi.Api.Model.Domain.Param;

/// <summary>
/// Представляет тип параметра, включая его дату начала действия, дату окончания действия, код и имя.
/// </summary>
public class ParamTypeEntity
{
    /// <summary>
    /// Возвращает или задает уникальный идентификатор.
    /// </summary>
    public int Id { get; set; }
    /// <summary>
    /// Возвращает или задает уникальный идентификатор, ассоциированный с объектом.
    /// </summary>
    public Guid Guid { get; set; }
    /// <summary>
    /// Возвращает или задает дату начала действия объекта.
    /// </summary>
    public DateOnly Begin { get; set; }
    /// <summary>
    /// Возвращает или задает дату окончания действия объекта.
    /// </summary>
    public DateOnly End { get; set; }
    /// <summary>
    /// Возвращает или задает код объекта.
    /// </summary>
    public string Code { get; set; } = null!;
    /// <summary>
    /// Возвращает или задает имя объекта.
    /// </summary>
    public string Name { get; set; } = null!;
};

using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace Sytadex.Nsi.Api.Model.Domain.RefDocType;

#region Сущности
/// <summary>
/// Представляет сущность типа полиссылки для документа, содержащую информацию о сроке действия, домене, таблице данных и
/// связанных полиссылках.
/// </summary>
/// <remarks>Класс <see cref="PolyRefDocTypeEntity"/> используется для идентификации и управления типами
/// полиссылок, применяемыми в документах. Он содержит метаинформацию о домене, к которому относится документ, а также сведения о
/// соответствующих таблицах данных и их столбцах. Дополнительно предоставляет коллекцию <see
/// cref="PolyRefEntity"/>, позволяющую связывать различные сущности. Каждый экземпляр класса уникален благодаря
/// свойствам <see cref="Id"/> и <see cref="Guid"/>.</remarks>
public class PolyRefDocTypeEntity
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
    /// Возвращает или задает дату начала действия.
    /// </summary>
    public DateOnly Begin { get; set; }

    /// <summary>
    /// Возвращает или задает дату окончания действия.
    /// </summary>
    public DateOnly End { get; set; }

    /// <summary>
    /// Возвращает или задает имя объекта.
    /// </summary>
    public string Name { get; set; } = null!;

    /// <summary>
    /// Возвращает или задает код домена, к которому относится документ.
    /// </summary>
    public string DomainCode { get; set; } = null!;

    /// <summary>
    /// Возвращает или задает код таблицы в хранилище, к которой относится документ.
    /// </summary>
    public string DataTableCode { get; set; } = null!;

    /// <summary>
    /// Возвращает или задает код соответствующей колонки в данных.
    /// </summary>
    public string DataTableColumnCode { get; set; } = null!;

    /// <summary>
    /// Возвращает или задает коллекцию связанных полиссылок.
    /// </summary>
    [InverseProperty(nameof(PolyRefEntity.PolyRefDocType))]
    public virtual ICollection<PolyRefEntity> PolyRefs { get; set; } = [];
}

/// <summary>
/// Представляет сущность полиссылки, содержащую информацию о сроке действия и связанных типах документов.
/// </summary>
/// <remarks>Класс <see cref="PolyRefEntity"/> используется для моделирования связи между различными типами
/// документов, устанавливая временные рамки действия этой связи. Включает уникальные идентификаторы для самой полиссылки и
/// ссылок на связанные типы документов, что упрощает управление и анализ зависимостей в рамках системы.</remarks>
public class PolyRefEntity
{
    /// <summary>
    /// Возвращает или задает уникальный идентификатор объекта.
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
    /// Возвращает или задает уникальный идентификатор типа исходного документа, к которому относится текущий объект.
    /// </summary>
    [ForeignKey(nameof(SrcDocType))]
    public Guid SrcDocTypeGuid { get; set; }

    /// <summary>
    /// Возвращает или задает тип исходного документа, к которому относится данный объект.
    /// </summary>
    [InverseProperty(nameof(RefDocType.SrcDocTypeEntity.PolyRefs))]
    public virtual SrcDocTypeEntity SrcDocType { get; set; } = null!;

    /// <summary>
    /// Возвращает или задает уникальный идентификатор типа PolyRefDocType, связанного с текущим объектом.
    /// </summary>
    [ForeignKey(nameof(PolyRefDocType))]
    public Guid PolyRefDocTypeGuid { get; set; }

    /// <summary>
    /// Возвращает или задает тип PolyRefDocType, связанный с текущим объектом.
    /// </summary>
    [InverseProperty(nameof(RefDocType.PolyRefDocTypeEntity.PolyRefs))]
    public virtual PolyRefDocTypeEntity PolyRefDocType { get; set; } = null!;
}

/// <summary>
/// Представляет сущность исходного типа документа, содержащую информацию о сроке действия и данных домена.
/// </summary>
/// <remarks>Класс <see cref="SrcDocTypeEntity"/> используется для моделирования типа документа с возможностью
/// указания временных рамок действия и связи с конкретным доменом и таблицей данных. Включает коллекцию связанных ссылок
/// типов документов, что упрощает управление зависимостями и навигацию по взаимосвязям между документами. Этот класс
/// предназначен для сценариев, где требуется отслеживать срок действия и структуру исходных документов в системе
/// бизнес-данных.</remarks>
public class SrcDocTypeEntity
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
    /// Возвращает или задает имя объекта.
    /// </summary>
    public string Name { get; set; } = null!;

    /// <summary>
    /// Возвращает или задает дату начала действия.
    /// </summary>
    public DateOnly Begin { get; set; }

    /// <summary>
    /// Возвращает или задает дату окончания действия.
    /// </summary>
    public DateOnly End { get; set; }

    /// <summary>
    /// Возвращает или задает код домена, к которому относится документ.
    /// </summary>
    public string DomainCode { get; set; } = null!;

    /// <summary>
    /// Возвращает или задает код таблицы в хранилище, к которой относится документ.
    /// </summary>
    public string DataTableCode { get; set; } = null!;

    /// <summary>
    /// Возвращает или задает код соответствующей колонки в данных.
    /// </summary>
    public string DataTableColumnCode { get; set; } = null!;

    /// <summary>
    /// Возвращает или задает коллекцию связанных полиссылок для текущего типа документа.
    /// </summary>
    [InverseProperty(nameof(PolyRefEntity.SrcDocType))]
    public virtual ICollection<PolyRefEntity> PolyRefs { get; set; } = new List<PolyRefEntity>();
}
#endregion

using System.ComponentModel.DataAnnotations.Schema;

namespace Sytadex.Nsi.Api.Model.Domain.Param;

/// <summary>
/// Представляет жизненно важный параметр с настраиваемыми свойствами, такими как единицы измерения и тип данных.
/// </summary>
public class VitalParamEntity
{
    /// <summary>
    /// Возвращает или задает уникальный идентификатор.
    /// </summary>
    public int Id {get;set;}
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
    /// <summary>
    /// Возвращает или задает код единицы измерения.
    /// </summary>
    public string? UnitCode { get; set; }
    /// <summary>
    /// Возвращает или задает код типа данных NSI.
    /// </summary>
    public string? NsiDataTypeCode { get; set; }
    /// <summary>
    /// Возвращает или задает идентификатор связанной единицы измерения.
    /// </summary>
    public int? UnitId {get; set;}
    /// <summary>
    /// Возвращает или задает идентификатор типа данных для NSI (Нормативно-справочной информации).
    /// </summary>
    public int? NsiDataTypeId {get;set;}
    /// <summary>
    /// Возвращает или задает синоним объекта.
    /// </summary>
    public string? Synonym {get;set;}
    /// <summary>
    /// Возвращает или задает анатомическую локализацию.
    /// </summary>
    public string AnatomicalLocalization { get; set; } = null!;
    /// <summary>
    /// Возвращает или задает размерность.
    /// </summary>
    public string Dimension { get; set; } = null!;
    /// <summary>
    /// Возвращает или задает метод, который используется в данном контексте.
    /// </summary>
    public string Method { get; set; } = null!;
    /// <summary>
    /// Возвращает или задает OID (Object Identifier) справочника, который можно использовать для идентификации справочника в системе.
    /// </summary>
    public string? DirectoryOid { get; set; }
    /// <summary>
    /// Возвращает или задает код OID (Object Identifier) каталога, который можно использовать для идентификации справочника в системе.
    /// </summary>
    public string? DirectoryOidCode { get; set; }

    /// <summary>
    /// Возвращает или задает информацию о единице измерения.
    /// </summary>
    public virtual UnitEntity Unit { get; set; } = null!;

    /// <summary>
    /// Получает или задает тип данных NSI, ассоциированный с этой записью.
    /// </summary>
    public virtual NsiDataTypeEntity NsiDataType { get; set; } = null!;

    /// <summary>
    /// Возвращает или задает коллекцию связанных параметров.
    /// </summary>
    [InverseProperty(nameof(ParamEntity.VitalParam))]
    public virtual ICollection<ParamEntity> Params {get;set;} = [];
};

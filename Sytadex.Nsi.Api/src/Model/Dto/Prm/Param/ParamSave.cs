namespace Sytadex.Nsi.Api.Model.Dto.Prm.Param;

/// <summary>
/// Begin and End are plain DateOnly values, so an omitted date stays default(DateOnly), which is
/// 0001-01-01, not Param's 1900-01-01 and 2222-01-01 defaults. NsiDataTypeId and ParamTypeId
/// likewise default to 0 when omitted.
/// </summary>
public class ParamSave {
	/// <summary>
	/// Код
	/// </summary>
	public string? Code { get; set; }
    
	/// <summary>
	/// Наименование
	/// </summary>
	public string? Name { get; set; }

	/// <summary>
	/// Дата начала действия
	/// </summary>
	public DateOnly Begin { get; set; }

	/// <summary>
	/// Дата окончания
	/// </summary>
	public DateOnly End { get; set; }

	/// <summary>
	/// Минимальное значение
	/// </summary>
	public decimal? MinValue { get; set; }

	/// <summary>
	/// Максимальное значение
	/// </summary>
	public decimal? MaxValue { get; set; }
	
	/// <summary>
	/// Тип данных
	/// </summary>
	public int NsiDataTypeId { get; set; }

	/// <summary>
	/// Тип признака
	/// </summary>
	public int ParamTypeId { get; set; }

	/// <summary>
	/// Единица измерения по умолчанию
	/// </summary>
	public int? UnitId { get; set; }
	
	/// <summary>
	/// Поле для ссылки на guid справочника вариантов
	/// </summary>
	public Guid? OptionDocTypeGuid { get; set; }

	/// <summary>
	/// Код жизненно важного признака
	/// </summary>
	public int? VitalParamId { get; set; }
	
	/// <summary>
	/// Список вариантов значений признака
	/// </summary>
	public string? OptionCodeList { get; set; }
}

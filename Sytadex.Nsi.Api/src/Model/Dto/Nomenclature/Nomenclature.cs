using Sytadex.Nsi.Api.Model.Dto.Lf;
using Sytadex.Nsi.Api.Model.Dto.Mnn;
using Sytadex.Nsi.Api.Model.Dto.PkuGroup;
using Sytadex.Nsi.Api.Model.Dto.Trn;
using Sytadex.Nsi.Api.Model.Dto.Unit;

namespace Sytadex.Nsi.Api.Model.Dto.Nomenclature;

/// <summary>
/// Several quantities pair a value with a unit object: DlsCount with Dls, VlfCount with Vlf,
/// MlfCount with Mlf, and ActiveLfCount with ActiveLfUnit. For example, a VlfCount of 5 means 5 of
/// whatever unit Vlf names. DlsCount is text, while the other counts are decimal. ActiveLfCount,
/// DozeCount, LfCount and Spoon are non-nullable and read 0 when never set, whereas VlfCount and
/// MlfCount can be null. PkuGroup is annotated as non-nullable but has no initializer, so it holds
/// null until assigned. Ntfr, Ath, Ftg and Okpd2 are written with their namespace prefix
/// (Ntfr.NtfrShort, Ath.AthShort, Ftg.FtgShort, Okpd2.Okpd2Short) because this file imports none of
/// those namespaces. Pack counts and names come at three levels: first, second and third.
/// </summary>
public class Nomenclature {
	/// <summary>
	/// Поле идентификатора
	/// </summary>
	public int Id { get; set; }

	/// <summary>
	/// Глобальный идентификатор
	/// </summary>
	public Guid Guid { get; set; }

	/// <summary>
	/// Дата начала действия
	/// </summary>
	public DateOnly Begin { get; set; }

	/// <summary>
	/// Дата окончания
	/// </summary>
	public DateOnly End { get; set; }

	/// <summary>
	/// Код
	/// </summary>
	public string? Code { get; set; }

	/// <summary>
	/// Наименование
	/// </summary>
	public string? Name { get; set; }
	
	/// <summary>
	/// Объект торгового наименования
	/// </summary>
	public TrnShort? Trn { get; set; }

	/// <summary>
	/// Объект ГРУППИРОВОЧНОГО НАИМЕНОВАНИЯ
	/// </summary>
	public MnnShort? Mnn { get; set; }

	/// <summary>
	/// Объект лекарственной формы
	/// </summary>
	public LfShort? Lf { get; set; }

	/// <summary>
	/// Дозировка
	/// </summary>
	public string? DlsCount { get; set; }

	/// <summary>
	/// Единицы дозировки
	/// </summary>
	public UnitShort? Dls { get; set; }

	/// <summary>
	/// Объем лекарственной формы
	/// </summary>
	public decimal? VlfCount { get; set; }

	/// <summary>
	/// Единицы объема лекарственной формы
	/// </summary>
	public UnitShort? Vlf { get; set; }

	/// <summary>
	/// Масса лекарственной формы
	/// </summary>
	public decimal? MlfCount { get; set; }

	/// <summary>
	/// Единицы массы лекарственной формы
	/// </summary>
	public UnitShort? Mlf { get; set; }

	/// <summary>
	/// Количество в ед.д.лек.ф.
	/// </summary>
	public decimal ActiveLfCount { get; set; }

	/// <summary>
	/// Единицы количества в ед.д.лек.ф.
	/// </summary>
	public UnitShort? ActiveLfUnit { get; set; }

	/// <summary>
	/// Число ед.д.лек.ф. в дозе
	/// </summary>
	public int DozeCount { get; set; }

	/// <summary>
	/// Число ед.д.лек.ф. в упаковке 
	/// </summary>
	public int LfCount { get; set; }
	
	/// <summary>
	/// Объект дела ЛС
	/// </summary>
	public string? DrugSetName { get; set; }

	/// <summary>
	/// Страна владельца РУ
	/// </summary>
	public string? OwnerCountryName { get; set; }

	/// <summary>
	/// Наименование владельца РУ
	/// </summary>
	public string? OwnerName { get; set; }

	/// <summary>
	/// Страна производителя
	/// </summary>
	public string? ProducerCountryName { get; set; }

	/// <summary>
	/// Наименование производителя
	/// </summary>
	public string? ProducerName { get; set; }

	/// <summary>
	/// Страна фасовщика
	/// </summary>
	public string? PackerCountryName { get; set; }

	/// <summary>
	/// Наименование фасовщика
	/// </summary>
	public string? PackerName { get; set; }
	
	/// <summary>
	/// Группа ПКУ
	/// </summary>
	public PkuGroupShort PkuGroup { get; set; }

	/// <summary>
	/// Объект НТФР
	/// </summary>
	public Ntfr.NtfrShort? Ntfr { get; set; }

    /// <summary>
    /// Объект АТХ
    /// </summary>
    public Ath.AthShort? Ath { get; set; }

    /// <summary>
    /// Объект ФТГ
    /// </summary>
    public Ftg.FtgShort? Ftg { get; set; }

    /// <summary>
    /// Объект ОКПД2
    /// </summary>
    public Okpd2.Okpd2Short? Okpd2 { get; set; }

	/// <summary>
	/// ГНВЛП
	/// </summary>
	public bool IsGnvlp { get; set; }
		
	/// <summary>
	/// Признак экстемпорального изготовления
	/// </summary>
	public bool IsExtemp { get; set; }

    /// <summary>
    /// Количество первичных упаковок
    /// </summary>
    public int? FirstDrugPackCount { get; set; }

    /// <summary>
    /// Тип упаковки
    /// </summary>
    public string? FirstDrugPackName { get; set; }

    /// <summary>
    /// Количество вторичных (потребительских) упаковок
    /// </summary>
    public int? SecondDrugPackCount { get; set; }

    /// <summary>
    /// Тип упаковки
    /// </summary>
    public string? SecondDrugPackName { get; set; }

    /// <summary>
    /// Количество транспортных упаковок
    /// </summary>
    public int? ThirdDrugPackCount { get; set; }

    /// <summary>
    /// Тип упаковки
    /// </summary>
    public string? ThirdDrugPackName { get; set; }
	
	/// <summary>
	/// Код объекта справочника clKLP
	/// </summary>
	public string? KlpCode { get; set; }

	/// <summary>
	/// Код объекта справочника NUTRITION
	/// </summary>
	public string? NutritionCode { get; set; }
	
	/// <summary>
	/// Код объекта справочника clmKTRU
	/// </summary>
	public string? MedDeviceKtruCode { get; set; }
	
	/// <summary>
	/// Код системы(росминздрав)
	/// </summary>
	public int? RznCode { get; set; }
	
	/// <summary>
	/// Регистрационный номер из регистрационного удостоверения
	/// </summary>
	public string? RegistrationNumber { get; set; }
	
	/// <summary>
	/// Размер ложки с предметным аликвотным веществом
	/// </summary>
	public decimal Spoon { get; set; }
}

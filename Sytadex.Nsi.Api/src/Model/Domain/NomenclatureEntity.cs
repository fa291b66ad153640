namespace Sytadex.Nsi.Api.Model.Domain;

/// <summary>
/// Представляет позицию номенклатуры.
/// </summary>
public class NomenclatureEntity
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
    /// Возвращает или задает код объекта.
    /// </summary>
    public string? Code { get; set; }

    /// <summary>
    /// Возвращает или задает наименование объекта.
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// Возвращает или задает идентификатор торгового наименования.
    /// </summary>
    public int? TrnId { get; set; }

    /// <summary>
    /// Возвращает или задает торгового наименования.
    /// </summary>
    public TrnEntity? Trn { get; set; }

    /// <summary>
    /// Возвращает или задает идентификатор МНН.
    /// </summary>
    public int? MnnId { get; set; }

    /// <summary>
    /// Возвращает или задает МНН.
    /// </summary>
    public MnnEntity? Mnn { get; set; }

    /// <summary>
    /// Возвращает или задает идентификатор лекарственной формы.
    /// </summary>
    public int? LfId { get; set; }

    /// <summary>
    /// Возвращает или задает лекарственной формы.
    /// </summary>
    public LfEntity? Lf { get; set; }

    /// <summary>
    /// Возвращает или задает дозировку.
    /// </summary>
    public string? DlsCount { get; set; }

    /// <summary>
    /// Возвращает или задает идентификатор единицы дозировки.
    /// </summary>
    public int? DlsId { get; set; }

    /// <summary>
    /// Возвращает или задает единицу дозировки.
    /// </summary>
    public UnitEntity? Dls { get; set; }

    /// <summary>
    /// Возвращает или задает объем лекарственной формы.
    /// </summary>
    public decimal? VlfCount { get; set; }

    /// <summary>
    /// Возвращает или задает идентификатор единицы объема лекарственной формы.
    /// </summary>
    public int? VlfId { get; set; }

    /// <summary>
    /// Возвращает или задает единицу объема лекарственной формы.
    /// </summary>
    public UnitEntity? Vlf { get; set; }

    /// <summary>
    /// Возвращает или задает массу лекарственной формы.
    /// </summary>
    public decimal? MlfCount { get; set; }

    /// <summary>
    /// Возвращает или задает идентификатор единицы массы лекарственной формы.
    /// </summary>
    public int? MlfId { get; set; }

    /// <summary>
    /// Возвращает или задает единицу массы лекарственной формы.
    /// </summary>
    public UnitEntity? Mlf { get; set; }

    /// <summary>
    /// Возвращает или задает количество в единице дозированной лекарственной формы.
    /// </summary>
    public decimal ActiveLfCount { get; set; }

    /// <summary>
    /// Возвращает или задает идентификатор единицы количества в единице дозированной лекарственной формы.
    /// </summary>
    public int? ActiveLfUnitId { get; set; }

    /// <summary>
    /// Возвращает или задает единицы количества в единице дозированной лекарственной формы.
    /// </summary>
    public UnitEntity? ActiveLfUnit { get; set; }

    /// <summary>
    /// Возвращает или задает число единиц лекарственной формы в дозе.
    /// </summary>
    public int DozeCount { get; set; }

    /// <summary>
    /// Возвращает или задает число единиц лекарственной формы в упаковке.
    /// </summary>
    public int LfCount { get; set; }

    /// <summary>
    /// Возвращает или задает наименование комплекта.
    /// </summary>
    public string? DrugSetName { get; set; }

    /// <summary>
    /// Возвращает или задает страну владельца РУ.
    /// </summary>
    public string? OwnerCountryName { get; set; }

    /// <summary>
    /// Возвращает или задает наименование владельца РУ.
    /// </summary>
    public string? OwnerName { get; set; }

    /// <summary>
    /// Возвращает или задает страну производителя.
    /// </summary>
    public string? ProducerCountryName { get; set; }

    /// <summary>
    /// Возвращает или задает наименование производителя.
    /// </summary>
    public string? ProducerName { get; set; }

    /// <summary>
    /// Возвращает или задает страну фасовщика.
    /// </summary>
    public string? PackerCountryName { get; set; }

    /// <summary>
    /// Возвращает или задает наименование фасовщика.
    /// </summary>
    public string? PackerName { get; set; }

    /// <summary>
    /// Возвращает или задает идентификатор группы ПКУ.
    /// </summary>
    public int? PkuGroupId { get; set; }

    /// <summary>
    /// Возвращает или задает группы ПКУ.
    /// </summary>
    public PkuGroupEntity? PkuGroup { get; set; }

    /// <summary>
    /// Возвращает или задает идентификатор НТФР.
    /// </summary>
    public int? NtfrId { get; set; }

    /// <summary>
    /// Возвращает или задает НТФР.
    /// </summary>
    public NtfrEntity? Ntfr { get; set; }

    /// <summary>
    /// Возвращает или задает идентификатор АТХ.
    /// </summary>
    public int? AthId { get; set; }

    /// <summary>
    /// Возвращает или задает АТХ.
    /// </summary>
    public AthEntity? Ath { get; set; }

    /// <summary>
    /// Возвращает или задает идентификатор фармакотерапевтической группы.
    /// </summary>
    public int? FtgId { get; set; }

    /// <summary>
    /// Возвращает или задает фармакотерапевтической группы.
    /// </summary>
    public FtgEntity? Ftg { get; set; }

    /// <summary>
    /// Возвращает или задает идентификатор ОКПД2.
    /// </summary>
    public int? Okpd2Id { get; set; }

    /// <summary>
    /// Возвращает или задает ОКПД2.
    /// </summary>
    public Okpd2Entity? Okpd2 { get; set; }

    /// <summary>
    /// Возвращает или задает признак ЖНВЛП.
    /// </summary>
    public bool IsGnvlp { get; set; }

    /// <summary>
    /// Возвращает или задает признак экстемпорального изготовления.
    /// </summary>
    public bool IsExtemp { get; set; }

    /// <summary>
    /// Возвращает или задает количество первичных упаковок.
    /// </summary>
    public int? FirstDrugPackCount { get; set; }

    /// <summary>
    /// Возвращает или задает тип первичной упаковки.
    /// </summary>
    public string? FirstDrugPackName { get; set; }

    /// <summary>
    /// Возвращает или задает количество вторичных (потребительских) упаковок.
    /// </summary>
    public int? SecondDrugPackCount { get; set; }

    /// <summary>
    /// Возвращает или задает тип вторичной упаковки.
    /// </summary>
    public string? SecondDrugPackName { get; set; }

    /// <summary>
    /// Возвращает или задает количество транспортных упаковок.
    /// </summary>
    public int? ThirdDrugPackCount { get; set; }

    /// <summary>
    /// Возвращает или задает тип транспортной упаковки.
    /// </summary>
    public string? ThirdDrugPackName { get; set; }

    /// <summary>
    /// Возвращает или задает код КЛП.
    /// </summary>
    public string? KlpCode { get; set; }

    /// <summary>
    /// Возвращает или задает код справочника лечебного питания.
    /// </summary>
    public string? NutritionCode { get; set; }

    /// <summary>
    /// Возвращает или задает код КТРУ медицинского изделия.
    /// </summary>
    public string? MedDeviceKtruCode { get; set; }

    /// <summary>
    /// Возвращает или задает код Росздравнадзора.
    /// </summary>
    public int? RznCode { get; set; }

    /// <summary>
    /// Возвращает или задает идентификатор группы изделий медицинского назначения.
    /// </summary>
    public int? ImnGroupId { get; set; }

    /// <summary>
    /// Возвращает или задает группы изделий медицинского назначения.
    /// </summary>
    public ImnGroupEntity? ImnGroup { get; set; }

    /// <summary>
    /// Возвращает или задает регистрационный номер.
    /// </summary>
    public string? RegistrationNumber { get; set; }

    /// <summary>
    /// Возвращает или задает размер ложки.
    /// </summary>
    public decimal Spoon { get; set; }
}

namespace Sytadex.Nsi.Api.Model.Domain;

/// <summary>
/// Представляет запись каталога лекарственных препаратов (КЛП).
/// </summary>
public class KlpEntity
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
    /// Возвращает или задает идентификатор стандартизованного МНН.
    /// </summary>
    public int? SmnnId { get; set; }

    /// <summary>
    /// Возвращает или задает стандартизованного МНН.
    /// </summary>
    public SmnnEntity? Smnn { get; set; }

    /// <summary>
    /// Возвращает или задает наименование МНН.
    /// </summary>
    public string? MnnName { get; set; }

    /// <summary>
    /// Возвращает или задает идентификатор МНН.
    /// </summary>
    public int? MnnId { get; set; }

    /// <summary>
    /// Возвращает или задает МНН.
    /// </summary>
    public MnnEntity? Mnn { get; set; }

    /// <summary>
    /// Возвращает или задает наименование дозировки.
    /// </summary>
    public string? DosageName { get; set; }

    /// <summary>
    /// Возвращает или задает наименование лекарственной формы.
    /// </summary>
    public string? LfName { get; set; }

    /// <summary>
    /// Возвращает или задает идентификатор лекарственной формы.
    /// </summary>
    public int? LfId { get; set; }

    /// <summary>
    /// Возвращает или задает лекарственной формы.
    /// </summary>
    public LfEntity? Lf { get; set; }

    /// <summary>
    /// Возвращает или задает число единиц лекарственной формы в дозе.
    /// </summary>
    public int DozeCount { get; set; }

    /// <summary>
    /// Возвращает или задает число единиц лекарственной формы в упаковке.
    /// </summary>
    public int LfCount { get; set; }

    /// <summary>
    /// Возвращает или задает признак дозированной формы.
    /// </summary>
    public bool IsDosed { get; set; }

    /// <summary>
    /// Возвращает или задает признак ЖНВЛП.
    /// </summary>
    public bool IsZnvlp { get; set; }

    /// <summary>
    /// Возвращает или задает признак наркотического средства.
    /// </summary>
    public bool IsNarcotic { get; set; }

    /// <summary>
    /// Возвращает или задает торговое наименование.
    /// </summary>
    public string? TrnName { get; set; }

    /// <summary>
    /// Возвращает или задает идентификатор торгового наименования.
    /// </summary>
    public int? TrnId { get; set; }

    /// <summary>
    /// Возвращает или задает торгового наименования.
    /// </summary>
    public TrnEntity? Trn { get; set; }

    /// <summary>
    /// Возвращает или задает количество в первичной упаковке.
    /// </summary>
    public decimal? Pack1Num { get; set; }

    /// <summary>
    /// Возвращает или задает наименование первичной упаковки.
    /// </summary>
    public string? Pack1Name { get; set; }

    /// <summary>
    /// Возвращает или задает количество во вторичной упаковке.
    /// </summary>
    public decimal? Pack2Num { get; set; }

    /// <summary>
    /// Возвращает или задает наименование вторичной упаковки.
    /// </summary>
    public string? Pack2Name { get; set; }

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
    /// Возвращает или задает массу (объем).
    /// </summary>
    public decimal? MassVolumeNum { get; set; }

    /// <summary>
    /// Возвращает или задает единицу массы (объема).
    /// </summary>
    public string? MassVolumeName { get; set; }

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
    /// Возвращает или задает количество в потребительской упаковке.
    /// </summary>
    public decimal? ConsumerTotal { get; set; }

    /// <summary>
    /// Возвращает или задает комплектность.
    /// </summary>
    public string? Completeness { get; set; }

    /// <summary>
    /// Возвращает или задает наименование владельца РУ.
    /// </summary>
    public string? OwnerName { get; set; }

    /// <summary>
    /// Возвращает или задает код страны владельца РУ.
    /// </summary>
    public string? OwnerCountryCode { get; set; }

    /// <summary>
    /// Возвращает или задает страну владельца РУ.
    /// </summary>
    public string? OwnerCountryName { get; set; }

    /// <summary>
    /// Возвращает или задает номер регистрационного удостоверения.
    /// </summary>
    public string? NumReg { get; set; }

    /// <summary>
    /// Возвращает или задает наименование производителя.
    /// </summary>
    public string? ManufacturerName { get; set; }

    /// <summary>
    /// Возвращает или задает код страны производителя.
    /// </summary>
    public string? ManufacturerCountryCode { get; set; }

    /// <summary>
    /// Возвращает или задает страну производителя.
    /// </summary>
    public string? ManufacturerCountryName { get; set; }

    /// <summary>
    /// Возвращает или задает наименование АТХ.
    /// </summary>
    public string? AthName { get; set; }

    /// <summary>
    /// Возвращает или задает идентификатор АТХ.
    /// </summary>
    public int? AthId { get; set; }

    /// <summary>
    /// Возвращает или задает АТХ.
    /// </summary>
    public AthEntity? Ath { get; set; }

    /// <summary>
    /// Возвращает или задает наименование фармакотерапевтической группы.
    /// </summary>
    public string? FtgName { get; set; }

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
    /// Возвращает или задает идентификатор группы ПКУ.
    /// </summary>
    public int? PkuGroupId { get; set; }

    /// <summary>
    /// Возвращает или задает группы ПКУ.
    /// </summary>
    public PkuGroupEntity? PkuGroup { get; set; }
}

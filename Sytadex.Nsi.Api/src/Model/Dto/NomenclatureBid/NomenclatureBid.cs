using Sytadex.Nsi.Api.Model.Dto.Ath;
using Sytadex.Nsi.Api.Model.Dto.Ftg;
using Sytadex.Nsi.Api.Model.Dto.Lf;
using Sytadex.Nsi.Api.Model.Dto.Mnn;
using Sytadex.Nsi.Api.Model.Dto.Nomenclature;
using Sytadex.Nsi.Api.Model.Dto.Ntfr;
using Sytadex.Nsi.Api.Model.Dto.Okpd2;
using Sytadex.Nsi.Api.Model.Dto.PkuGroup;
using Sytadex.Nsi.Api.Model.Dto.Trn;
using Sytadex.Nsi.Api.Model.Dto.Unit;

namespace Sytadex.Nsi.Api.Model.Dto.NomenclatureBid;

/// <summary>
/// Заявка на внесение позиции номенклатуры со связанными записями справочников.
/// </summary>
public class NomenclatureBid
{
    /// <summary>
    /// Поле идентификатора
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Идентификатор заявки
    /// </summary>
    public int BidId { get; set; }

    /// <summary>
    /// Заявка
    /// </summary>
    public Bid.Bid Bid { get; set; } = null!;

    /// <summary>
    /// Идентификатор позиции номенклатуры
    /// </summary>
    public int? NomenclatureId { get; set; }

    /// <summary>
    /// Позиция номенклатуры
    /// </summary>
    public NomenclatureShort? Nomenclature { get; set; }

    /// <summary>
    /// Наименование
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// Идентификатор торгового наименования
    /// </summary>
    public int? TrnId { get; set; }

    /// <summary>
    /// Объект торгового наименования
    /// </summary>
    public TrnShort? Trn { get; set; }

    /// <summary>
    /// Идентификатор МНН
    /// </summary>
    public int? MnnId { get; set; }

    /// <summary>
    /// Объект МНН
    /// </summary>
    public MnnShort? Mnn { get; set; }

    /// <summary>
    /// Идентификатор лекарственной формы
    /// </summary>
    public int? LfId { get; set; }

    /// <summary>
    /// Объект лекарственной формы
    /// </summary>
    public LfShort? Lf { get; set; }

    /// <summary>
    /// Дозировка
    /// </summary>
    public string? DlsCount { get; set; }

    /// <summary>
    /// Идентификатор единицы дозировки
    /// </summary>
    public int? DlsId { get; set; }

    /// <summary>
    /// Единицы дозировки
    /// </summary>
    public UnitShort? Dls { get; set; }

    /// <summary>
    /// Объем лекарственной формы
    /// </summary>
    public decimal? VlfCount { get; set; }

    /// <summary>
    /// Идентификатор единицы объема
    /// </summary>
    public int? VlfId { get; set; }

    /// <summary>
    /// Единицы объема лекарственной формы
    /// </summary>
    public UnitShort? Vlf { get; set; }

    /// <summary>
    /// Масса лекарственной формы
    /// </summary>
    public decimal? MlfCount { get; set; }

    /// <summary>
    /// Идентификатор единицы массы
    /// </summary>
    public int? MlfId { get; set; }

    /// <summary>
    /// Единицы массы лекарственной формы
    /// </summary>
    public UnitShort? Mlf { get; set; }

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
    /// Идентификатор группы ПКУ
    /// </summary>
    public int? PkuGroupId { get; set; }

    /// <summary>
    /// Группа ПКУ
    /// </summary>
    public PkuGroupShort? PkuGroup { get; set; }

    /// <summary>
    /// Идентификатор НТФР
    /// </summary>
    public int? NtfrId { get; set; }

    /// <summary>
    /// Объект НТФР
    /// </summary>
    public NtfrShort? Ntfr { get; set; }

    /// <summary>
    /// Идентификатор АТХ
    /// </summary>
    public int? AthId { get; set; }

    /// <summary>
    /// Объект АТХ
    /// </summary>
    public AthShort? Ath { get; set; }

    /// <summary>
    /// Идентификатор ФТГ
    /// </summary>
    public int? FtgId { get; set; }

    /// <summary>
    /// Объект ФТГ
    /// </summary>
    public FtgShort? Ftg { get; set; }

    /// <summary>
    /// Идентификатор ОКПД2
    /// </summary>
    public int? Okpd2Id { get; set; }

    /// <summary>
    /// Объект ОКПД2
    /// </summary>
    public Okpd2Short? Okpd2 { get; set; }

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
    /// Тип первичной упаковки
    /// </summary>
    public string? FirstDrugPackName { get; set; }

    /// <summary>
    /// Количество вторичных (потребительских) упаковок
    /// </summary>
    public int? SecondDrugPackCount { get; set; }

    /// <summary>
    /// Тип вторичной упаковки
    /// </summary>
    public string? SecondDrugPackName { get; set; }

    /// <summary>
    /// Количество транспортных упаковок
    /// </summary>
    public int? ThirdDrugPackCount { get; set; }

    /// <summary>
    /// Тип транспортной упаковки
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
    /// Идентификатор регистрационного удостоверения
    /// </summary>
    public int? RegistrationCertificateId { get; set; }

    /// <summary>
    /// Регистрационное удостоверение
    /// </summary>
    public RegistrationCertificate.RegistrationCertificate? RegistrationCertificate { get; set; }

    /// <summary>
    /// Размер ложки с предметным аликвотным веществом
    /// </summary>
    public decimal Spoon { get; set; }
}

/*
 * Plain data classes with no behaviour of their own. They describe a tree of Esklp groups, where a
 * group points to its parent by id and holds a list of EsklpSmnn records. Each EsklpSmnn in turn
 * holds lists of EsklpGrlsMnn, EsklpGrlsLf and EsklpKlp records. EsklpIdCounter keeps a running id
 * per entity kind together with a creation timestamp.
 */
namespace Sytadex.Nsi.Application.Service.Esklp;

/// <summary>
/// Each id property starts at 1 and changes only through its setter. CreateDate is set from local
/// DateTime.Now when the counter is constructed, so it holds the moment the instance was created.
/// </summary>
public class EsklpIdCounter
{
    public int EsklpGrlsLfId { get; set; } = 1;
    public int EsklpGrlsMnnId { get; set; } = 1;
    public int EsklpGroupId { get; set; } = 1;
    public int EsklpKlpId { get; set; } = 1;
    public int EsklpSmnnId { get; set; } = 1;

    /// <summary>
    /// Дата создания версии: время начала разбора файла.
    /// </summary>
    public DateTime? CreateDate { get; set; } = DateTime.Now;
}

public class EsklpGroup
{
    public int Id { get; set; }

    public Guid Guid { get; set; }

    public string Name { get; set; }

    /// <summary>
    /// A nullable parent id lets groups nest, so a group with null here sits at the top of the
    /// tree.
    /// </summary>
    public int? EsklpGroupParentId { get; set; }

    /// <summary>
    /// The child list has no initialiser and stays null until something assigns it, so code that
    /// adds to it must create it first.
    /// </summary>
    public List<EsklpSmnn> EsklpSmnns { get; set; }
}

public class EsklpSmnn
{
    public int Id { get; set; }

    public Guid Guid { get; set; }

    public string Okpd2 { get; set; }

    public string Code { get; set; }

    public string Mnn { get; set; }

    public string Form { get; set; }

    public string DosageGrlsValue { get; set; }

    public string DosageUnitName { get; set; }

    public string DosageUnitOkeiCode { get; set; }

    public string DosageUnitOkeiName { get; set; }

    /// <summary>
    /// DosageNum is a non-nullable decimal, so a dosage that was never set reads as 0 rather than
    /// as missing.
    /// </summary>
    public decimal DosageNum { get; set; }

    public string DosageUserName { get; set; }

    public string DosageUserOkeiCode { get; set; }

    public string DosageUserOkeiName { get; set; }

    public string Ftg { get; set; }

    public bool IsZnvlp { get; set; }

    public bool IsNarcotic { get; set; }

    public string AthName { get; set; }

    public string AthCode { get; set; }

    public DateTime DateCreate { get; set; }

    public DateTime DateStart { get; set; }

    /// <summary>
    /// DateStart is required while DateEnd is nullable, so an entry with no end date reads as still
    /// in force.
    /// </summary>
    public DateTime? DateEnd { get; set; }

    public List<EsklpGrlsMnn> EsklpGrlsMnns { get; set; }

    public List<EsklpGrlsLf> EsklpGrlsLfs { get; set; }

    public List<EsklpKlp> EsklpKlps { get; set; }
}

public class EsklpGrlsMnn
{
    public int Id { get; set; }
    public string Name { get; set; }
}

public class EsklpGrlsLf
{
    public int Id { get; set; }

    public string DosageName { get; set; }

    public string LfName { get; set; }
}

public class EsklpKlp
{
    public int Id { get; set; }

    public Guid Guid { get; set; }

    public string Code { get; set; }

    public string MnnNormName { get; set; }

    public string DosageNormName { get; set; }

    public string LfNormName { get; set; }

    public bool IsDosed { get; set; }

    public bool IsZnvlp { get; set; }

    public bool IsNarcotic { get; set; }

    public string TradeName { get; set; }

    /// <summary>
    /// The pack counts default to 0 when unset, whereas MassVolumeNum can be null to mark a missing
    /// value.
    /// </summary>
    public decimal Pack1Num { get; set; }

    public string Pack1Name { get; set; }

    public decimal Pack2Num { get; set; }

    public string Pack2Name { get; set; }

    public decimal? MassVolumeNum { get; set; }

    public string MassVolumeName { get; set; }

    public decimal ConsumerTotal { get; set; }

    public string Completeness { get; set; }

    public string OwnerName { get; set; }

    public string OwnerCountryCode { get; set; }

    public string OwnerCountryName { get; set; }

    public string NumReg { get; set; }

    public string ManufacturerName { get; set; }

    public string ManufacturerCountryCode { get; set; }

    public string ManufacturerCountryName { get; set; }

    public DateTime DateStart { get; set; }

    public DateTime? DateEnd { get; set; }
}

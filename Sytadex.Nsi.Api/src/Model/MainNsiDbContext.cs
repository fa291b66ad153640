/*
 * Exposes an Entity Framework Core context over reference-data, parameter, document-type and bid
 * entities, extending NsiDbContext. Each DbSet property gives query and change-tracking access to
 * one entity type. The model for these entities is built in OnModelCreating, which runs the base
 * configuration first and then every configuration class found in this assembly.
 */
using System.Reflection;
using Sytadex.Nsi.Api.Model.Domain;
using Sytadex.Nsi.Api.Model.Domain.Param;
using Sytadex.Nsi.Api.Model.Domain.RefDocType;
using Sytadex.Nsi.DAL;
using Microsoft.EntityFrameworkCore;

namespace Sytadex.Nsi.Api.Model;

public class MainNsiDbContext : NsiDbContext
{
    /// <summary>
    /// Expression-bodied sets resolve through Set&lt;T&gt;() on each access. They give the same
    /// access as the settable properties below.
    /// </summary>
    public DbSet<TrnEntity> TrnEntities => Set<TrnEntity>();
    public DbSet<RecipeFormEntity> RecipeFormEntities => Set<RecipeFormEntity>();

    /// <summary>
    /// EF Core assigns public get/set DbSet properties when the context is constructed, so they are
    /// non-null without an explicit initializer.
    /// </summary>
    public DbSet<ParamEntity> ParamEntities { get; set; }
    public DbSet<ParamGroupEntity> ParamGroupEntities { get; set; }
    public DbSet<ParamOptionEntity> ParamOptionEntities { get; set; }
    public DbSet<ParamGroupContentEntity> ParamGroupContentEntities { get; set; }
    public DbSet<ParamTypeEntity> ParamTypeEntities { get; set; }
    public DbSet<VitalParamEntity> VitalParamEntities { get; set; }

    public DbSet<SrcDocTypeEntity> SrcDocTypeEntities { get; set; }
    public DbSet<PolyRefEntity> PolyRefEntities { get; set; }
    public DbSet<PolyRefDocTypeEntity> PolyRefDocTypeEntities { get; set; }
    public DbSet<NsiDataTypeEntity> NsiDataTypeEntities { get; set; }

    #region НСИ

    public DbSet<AthEntity> AthEntities => Set<AthEntity>();
    public DbSet<CountryEntity> CountryEntities => Set<CountryEntity>();
    public DbSet<DrugPackEntity> DrugPackEntities => Set<DrugPackEntity>();
    public DbSet<DrugSetEntity> DrugSetEntities => Set<DrugSetEntity>();
    public DbSet<FtgEntity> FtgEntities => Set<FtgEntity>();
    public DbSet<ImnGroupEntity> ImnGroupEntities => Set<ImnGroupEntity>();
    public DbSet<KlpEntity> KlpEntities => Set<KlpEntity>();
    public DbSet<LfEntity> LfEntities => Set<LfEntity>();
    public DbSet<MnnEntity> MnnEntities => Set<MnnEntity>();
    public DbSet<NomenclatureEntity> NomenclatureEntities => Set<NomenclatureEntity>();
    public DbSet<CounterpartyEntity> CounterpartyEntities => Set<CounterpartyEntity>();
    public DbSet<NtfrEntity> NtfrEntities => Set<NtfrEntity>();
    public DbSet<Okpd2Entity> Okpd2Entities => Set<Okpd2Entity>();
    public DbSet<PkuGroupEntity> PkuGroupEntities => Set<PkuGroupEntity>();
    public DbSet<SmnnEntity> SmnnEntities => Set<SmnnEntity>();
    public DbSet<UnitEntity> UnitEntities => Set<UnitEntity>();
    public DbSet<OkatoEntity> OkatoEntities => Set<OkatoEntity>();
    public DbSet<RznGnvlpEntity> RznGnvlpEntities => Set<RznGnvlpEntity>();
    public DbSet<RznVendorEntity> RznVendorEntities => Set<RznVendorEntity>();

    #endregion

    public DbSet<BidStateEntity> BidStateEntities => Set<BidStateEntity>();
    public DbSet<BidEntity> BidEntities => Set<BidEntity>();
    public DbSet<BidCommentEntity> BidCommentEntities => Set<BidCommentEntity>();
    public DbSet<RegistrationCertificateEntity> RegistrationCertificateEntities => Set<RegistrationCertificateEntity>();
    public DbSet<NomenclatureBidEntity> NomenclatureBidEntities => Set<NomenclatureBidEntity>();
    public DbSet<CounterpartyBidEntity> CounterpartyBidEntities => Set<CounterpartyBidEntity>();

    /// <summary>
    /// Options typed to MainNsiDbContext let this context be configured separately from other
    /// contexts. They are passed unchanged to the base constructor.
    /// </summary>
    public MainNsiDbContext(DbContextOptions<MainNsiDbContext> options) : base(options)
    {
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // The base configuration runs first, so configurations applied from this assembly
        // afterwards can override its settings for the same entities.
        base.OnModelCreating(modelBuilder);
        // Scans the assembly containing this context for IEntityTypeConfiguration implementations
        // and applies each one. A configuration class defined in another assembly would not be
        // applied here.
        modelBuilder.ApplyConfigurationsFromAssembly(Assembly.GetExecutingAssembly());
    }
}

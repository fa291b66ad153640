/*
 * Maps KlpEntity onto the nsi.klp table. It sets an identity key, a GUID and validity dates with
 * defaults, explicit snake_case columns for every scalar property, and eleven foreign-key
 * relationships. Ten relationships restrict deletion of the referenced row. The one to SmnnEntity
 * cascades instead.
 */
using Sytadex.Nsi.Api.Model.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.Api.DAL.Config;

public class KlpConfig : IEntityTypeConfiguration<KlpEntity>
{
    /// <summary>
    /// Runs when the context applies this configuration while building its model. Each column
    /// string here must match the existing nsi.klp table.
    /// </summary>
    public void Configure(EntityTypeBuilder<KlpEntity> builder)
    {
        builder.ToTable("klp", "nsi");
        builder.HasKey(x => x.Id);
        // The identity setup is the same as in ImnGroupConfiguration: the database assigns klp_id
        // on insert.
        builder.Property(x => x.Id).HasColumnName("klp_id").UseIdentityColumn();
        builder.Property(x => x.Guid)
            .HasColumnName("klp_guid")
            .HasDefaultValue(System.Guid.NewGuid());
        // EF Core leaves a column out of an INSERT when its property holds the CLR default, so the
        // database default applies instead. For example, a new entity with Begin unset gets dt_beg
        // 1900-01-01.
        builder.Property(x => x.Begin)
            .HasColumnName("dt_beg")
            .HasColumnType("date")
            .HasDefaultValue(new DateOnly(1900, 1, 1));
        builder.Property(x => x.End)
            .HasColumnName("dt_end")
            .HasColumnType("date")
            .HasDefaultValue(new DateOnly(2222, 1, 1));
        // Every column name is explicit. Renaming a C# property keeps its column, but editing a
        // string here changes which column EF reads and writes.
        builder.Property(x => x.Code).HasColumnName("code");
        builder.Property(x => x.Name).HasColumnName("name");
        // SmnnId, MnnId and the other *Id properties mapped here are the same properties that the
        // HasForeignKey calls below use.
        builder.Property(x => x.SmnnId).HasColumnName("smnn_id");
        // The *Name columns are stored beside their matching *Id columns. Nothing in this mapping
        // keeps, for example, mnn_name in step with the referenced MnnEntity row.
        builder.Property(x => x.MnnName).HasColumnName("mnn_name");
        builder.Property(x => x.MnnId).HasColumnName("mnn_id");
        builder.Property(x => x.DosageName).HasColumnName("dosage_name");
        builder.Property(x => x.LfName).HasColumnName("lf_name");
        builder.Property(x => x.LfId).HasColumnName("lf_id");
        builder.Property(x => x.DozeCount).HasColumnName("doze_count");
        builder.Property(x => x.LfCount).HasColumnName("lf_count");
        builder.Property(x => x.IsDosed).HasColumnName("is_dosed");
        builder.Property(x => x.IsZnvlp).HasColumnName("is_znvlp");
        builder.Property(x => x.IsNarcotic).HasColumnName("is_narcotic");
        builder.Property(x => x.TrnName).HasColumnName("trn_name");
        builder.Property(x => x.TrnId).HasColumnName("trn_id");
        builder.Property(x => x.Pack1Num).HasColumnName("pack1_num");
        builder.Property(x => x.Pack1Name).HasColumnName("pack1_name");
        builder.Property(x => x.Pack2Num).HasColumnName("pack2_num");
        builder.Property(x => x.Pack2Name).HasColumnName("pack2_name");
        builder.Property(x => x.FirstDrugPackCount).HasColumnName("first_drug_pack_count");
        builder.Property(x => x.FirstDrugPackName).HasColumnName("first_drug_pack_name");
        builder.Property(x => x.SecondDrugPackCount).HasColumnName("second_drug_pack_count");
        builder.Property(x => x.SecondDrugPackName).HasColumnName("second_drug_pack_name");
        builder.Property(x => x.ThirdDrugPackCount).HasColumnName("third_drug_pack_count");
        builder.Property(x => x.ThirdDrugPackName).HasColumnName("third_drug_pack_name");
        builder.Property(x => x.MassVolumeNum).HasColumnName("mass_volume_num");
        builder.Property(x => x.MassVolumeName).HasColumnName("mass_volume_name");
        builder.Property(x => x.DlsCount).HasColumnName("dls_count");
        builder.Property(x => x.DlsId).HasColumnName("dls_id");
        builder.Property(x => x.VlfCount).HasColumnName("vlf_count");
        builder.Property(x => x.VlfId).HasColumnName("vlf_id");
        builder.Property(x => x.MlfCount).HasColumnName("mlf_count");
        builder.Property(x => x.MlfId).HasColumnName("mlf_id");
        builder.Property(x => x.ConsumerTotal).HasColumnName("consumer_total");
        builder.Property(x => x.Completeness).HasColumnName("completeness");
        builder.Property(x => x.OwnerName).HasColumnName("owner_name");
        builder.Property(x => x.OwnerCountryCode).HasColumnName("owner_country_code");
        builder.Property(x => x.OwnerCountryName).HasColumnName("owner_country_name");
        builder.Property(x => x.NumReg).HasColumnName("num_reg");
        builder.Property(x => x.ManufacturerName).HasColumnName("manufacturer_name");
        builder.Property(x => x.ManufacturerCountryCode).HasColumnName("manufacturer_country_code");
        builder.Property(x => x.ManufacturerCountryName).HasColumnName("manufacturer_country_name");
        builder.Property(x => x.AthName).HasColumnName("ath_name");
        builder.Property(x => x.AthId).HasColumnName("ath_id");
        builder.Property(x => x.FtgName).HasColumnName("ftg_name");
        builder.Property(x => x.FtgId).HasColumnName("ftg_id");
        builder.Property(x => x.Okpd2Id).HasColumnName("okpd2_id");
        builder.Property(x => x.PkuGroupId).HasColumnName("pku_group_id");

        // Cascade: deleting an SmnnEntity row also deletes every klp row whose smnn_id points to
        // it. This is the only relationship here that does so.
        builder.HasOne<SmnnEntity>(m => m.Smnn).WithMany().HasForeignKey(m => m.SmnnId).OnDelete(DeleteBehavior.Cascade);
        // Restrict: deleting an MnnEntity row that any klp row still references is rejected rather
        // than propagated. The same holds for each relationship below.
        builder.HasOne<MnnEntity>(m => m.Mnn).WithMany().HasForeignKey(m => m.MnnId).OnDelete(DeleteBehavior.Restrict);
        builder.HasOne<LfEntity>(m => m.Lf).WithMany().HasForeignKey(m => m.LfId).OnDelete(DeleteBehavior.Restrict);
        builder.HasOne<TrnEntity>(m => m.Trn).WithMany().HasForeignKey(m => m.TrnId).OnDelete(DeleteBehavior.Restrict);
        // Dls, Vlf and Mlf all point to UnitEntity. Each has its own navigation and foreign key,
        // so EF keeps them as three separate relationships. One unit row can be referenced through
        // any of them, and each reference blocks the unit's deletion.
        builder.HasOne<UnitEntity>(m => m.Dls).WithMany().HasForeignKey(m => m.DlsId).OnDelete(DeleteBehavior.Restrict);
        builder.HasOne<UnitEntity>(m => m.Vlf).WithMany().HasForeignKey(m => m.VlfId).OnDelete(DeleteBehavior.Restrict);
        builder.HasOne<UnitEntity>(m => m.Mlf).WithMany().HasForeignKey(m => m.MlfId).OnDelete(DeleteBehavior.Restrict);
        builder.HasOne<AthEntity>(m => m.Ath).WithMany().HasForeignKey(m => m.AthId).OnDelete(DeleteBehavior.Restrict);
        builder.HasOne<FtgEntity>(m => m.Ftg).WithMany().HasForeignKey(m => m.FtgId).OnDelete(DeleteBehavior.Restrict);
        // As with the other relationships, WithMany() is called without an argument, so
        // Okpd2Entity and PkuGroupEntity get no collection of klp rows.
        builder.HasOne<Okpd2Entity>(m => m.Okpd2).WithMany().HasForeignKey(m => m.Okpd2Id).OnDelete(DeleteBehavior.Restrict);
        builder.HasOne<PkuGroupEntity>(m => m.PkuGroup).WithMany().HasForeignKey(m => m.PkuGroupId).OnDelete(DeleteBehavior.Restrict);
    }
}

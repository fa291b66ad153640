/*
 * Maps the nomenclature entity onto the nsi.nomenclature table for Entity Framework Core. The
 * mapping sets up a database-generated integer key, a Guid and a validity date range with database
 * defaults, one explicitly named column per scalar property, and thirteen many-to-one references
 * to lookup entities. EF Core calls Configure while building the model, not per query. Every
 * reference is declared without an inverse collection and with restricted delete, so a referenced
 * lookup row cannot be removed while nomenclature rows point at it.
 */
using Sytadex.Nsi.Api.Model.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.Api.DAL.Config;

public class NomenclatureConfiguration : IEntityTypeConfiguration<NomenclatureEntity>
{
    /// <summary>
    /// EF Core passes a builder scoped to NomenclatureEntity, so every call below configures only
    /// this entity and its outgoing foreign keys.
    /// </summary>
    public void Configure(EntityTypeBuilder<NomenclatureEntity> builder)
    {
        builder.ToTable("nomenclature", "nsi");
        // Id alone is the primary key. Because of the identity setting below, an entity inserted
        // with Id left at 0 has the column left out of the INSERT, and EF reads the generated
        // value back into Id.
        builder.HasKey(x => x.Id);

        builder.Property(x => x.Id)
        .HasColumnName("nomenclature_id")
        .UseIdentityColumn();

        builder.Property(x => x.Guid)
        .HasColumnName("nomenclature_guid")
        .HasDefaultValue(System.Guid.NewGuid());

        // dt_beg and dt_end are date-only columns with database defaults. If a new entity's Begin
        // still holds default(DateOnly), which is 0001-01-01, EF omits the column on insert and
        // the row gets 1900-01-01 instead.
        builder.Property(x => x.Begin)
        .HasColumnName("dt_beg")
        .HasColumnType("date")
        .HasDefaultValue(new DateOnly(1900, 1, 1));

        // Same rule for End: an unset End is stored as 2222-01-01, while any explicitly assigned
        // date is written as given.
        builder.Property(x => x.End)
        .HasColumnName("dt_end")
        .HasColumnType("date")
        .HasDefaultValue(new DateOnly(2222, 1, 1));

        // The remaining scalar properties only get snake_case column names. Their type, length and
        // nullability come from EF conventions applied to each property's CLR type.
        builder.Property(x => x.Code).HasColumnName("code");
        builder.Property(x => x.Name).HasColumnName("name");
        builder.Property(x => x.TrnId).HasColumnName("trn_id");
        builder.Property(x => x.MnnId).HasColumnName("mnn_id");
        builder.Property(x => x.LfId).HasColumnName("lf_id");
        builder.Property(x => x.DlsCount).HasColumnName("dls_count");
        builder.Property(x => x.DlsId).HasColumnName("dls_id");
        builder.Property(x => x.VlfCount).HasColumnName("vlf_count");
        builder.Property(x => x.VlfId).HasColumnName("vlf_id");
        builder.Property(x => x.MlfCount).HasColumnName("mlf_count");
        builder.Property(x => x.MlfId).HasColumnName("mlf_id");
        builder.Property(x => x.ActiveLfCount).HasColumnName("active_lf_count");
        builder.Property(x => x.ActiveLfUnitId).HasColumnName("active_lf_unit_id");
        builder.Property(x => x.DozeCount).HasColumnName("doze_count");
        builder.Property(x => x.LfCount).HasColumnName("lf_count");
        builder.Property(x => x.DrugSetName).HasColumnName("drug_set_name");
        builder.Property(x => x.OwnerCountryName).HasColumnName("owner_country_name");
        builder.Property(x => x.OwnerName).HasColumnName("owner_name");
        builder.Property(x => x.ProducerCountryName).HasColumnName("producer_country_name");
        builder.Property(x => x.ProducerName).HasColumnName("producer_name");
        builder.Property(x => x.PackerCountryName).HasColumnName("packer_country_name");
        builder.Property(x => x.PackerName).HasColumnName("packer_name");
        builder.Property(x => x.PkuGroupId).HasColumnName("pku_group_id");
        builder.Property(x => x.NtfrId).HasColumnName("ntfr_id");
        builder.Property(x => x.AthId).HasColumnName("ath_id");
        builder.Property(x => x.FtgId).HasColumnName("ftg_id");
        builder.Property(x => x.Okpd2Id).HasColumnName("okpd2_id");
        builder.Property(x => x.IsGnvlp).HasColumnName("is_gnvlp");
        builder.Property(x => x.IsExtemp).HasColumnName("is_extemp");
        builder.Property(x => x.FirstDrugPackCount).HasColumnName("first_drug_pack_count");
        builder.Property(x => x.FirstDrugPackName).HasColumnName("first_drug_pack_name");
        builder.Property(x => x.SecondDrugPackCount).HasColumnName("second_drug_pack_count");
        builder.Property(x => x.SecondDrugPackName).HasColumnName("second_drug_pack_name");
        builder.Property(x => x.ThirdDrugPackCount).HasColumnName("third_drug_pack_count");
        builder.Property(x => x.ThirdDrugPackName).HasColumnName("third_drug_pack_name");
        builder.Property(x => x.KlpCode).HasColumnName("klp_code");
        builder.Property(x => x.NutritionCode).HasColumnName("nutrition_code");
        builder.Property(x => x.MedDeviceKtruCode).HasColumnName("med_device_ktru_code");
        builder.Property(x => x.RznCode).HasColumnName("rzn_code");
        builder.Property(x => x.ImnGroupId).HasColumnName("imn_group_id");
        builder.Property(x => x.RegistrationNumber).HasColumnName("registration_number");
        builder.Property(x => x.Spoon).HasColumnName("spoon");

        // Many nomenclature rows can share one Trn row. WithMany() takes no argument, so Trn
        // carries no collection back. Restrict makes deleting a still-referenced Trn fail instead
        // of cascading to nomenclature rows.
        builder.HasOne(m => m.Trn)
        .WithMany()
        .HasForeignKey(m => m.TrnId)
        .OnDelete(DeleteBehavior.Restrict);

        // The same pattern repeats for each lookup. Each foreign key uses the Id property mapped
        // above, so the constraint uses that column name, for example mnn_id.
        builder.HasOne(m => m.Mnn)
        .WithMany()
        .HasForeignKey(m => m.MnnId)
        .OnDelete(DeleteBehavior.Restrict);

        builder.HasOne(m => m.Lf)
        .WithMany()
        .HasForeignKey(m => m.LfId)
        .OnDelete(DeleteBehavior.Restrict);

        builder.HasOne(m => m.Dls)
        .WithMany()
        .HasForeignKey(m => m.DlsId)
        .OnDelete(DeleteBehavior.Restrict);

        builder.HasOne(m => m.Vlf)
        .WithMany()
        .HasForeignKey(m => m.VlfId)
        .OnDelete(DeleteBehavior.Restrict);

        builder.HasOne(m => m.Mlf)
        .WithMany()
        .HasForeignKey(m => m.MlfId)
        .OnDelete(DeleteBehavior.Restrict);

        builder.HasOne(m => m.ActiveLfUnit)
        .WithMany()
        .HasForeignKey(m => m.ActiveLfUnitId)
        .OnDelete(DeleteBehavior.Restrict);

        builder.HasOne(m => m.PkuGroup)
        .WithMany()
        .HasForeignKey(m => m.PkuGroupId)
        .OnDelete(DeleteBehavior.Restrict);

        builder.HasOne(m => m.Ntfr)
        .WithMany()
        .HasForeignKey(m => m.NtfrId)
        .OnDelete(DeleteBehavior.Restrict);

        builder.HasOne(m => m.Ath)
        .WithMany()
        .HasForeignKey(m => m.AthId)
        .OnDelete(DeleteBehavior.Restrict);

        builder.HasOne(m => m.Ftg)
        .WithMany()
        .HasForeignKey(m => m.FtgId)
        .OnDelete(DeleteBehavior.Restrict);

        builder.HasOne(m => m.Okpd2)
        .WithMany()
        .HasForeignKey(m => m.Okpd2Id)
        .OnDelete(DeleteBehavior.Restrict);

        // This is the last reference. A new lookup needs both a column mapping in the scalar block
        // and a HasOne/WithMany pair like this one.
        builder.HasOne(m => m.ImnGroup)
        .WithMany()
        .HasForeignKey(m => m.ImnGroupId)
        .OnDelete(DeleteBehavior.Restrict);
    }
}

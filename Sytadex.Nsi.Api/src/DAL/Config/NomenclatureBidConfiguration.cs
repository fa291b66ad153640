/*
 * Maps NomenclatureBidEntity to nsi_service.nomenclature_bid, giving scalar properties snake_case
 * columns and tying each *Id property to its navigation as a foreign key. Each row belongs to a
 * bid and is deleted with it. The other entities it points to cannot be deleted while a row still
 * refers to them. None of the related types get a collection navigation back to these rows.
 */
using Sytadex.Nsi.Api.Model.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.Api.DAL.Config;

public class NomenclatureBidConfiguration : IEntityTypeConfiguration<NomenclatureBidEntity>
{
    public void Configure(EntityTypeBuilder<NomenclatureBidEntity> builder)
    {
        // Lives in the nsi_service schema, apart from the nsi tables such as nsi.lf and nsi.mnn
        // that it refers to through lf_id and mnn_id.
        builder.ToTable("nomenclature_bid", "nsi_service");

        builder.HasKey(x => x.Id);

        // Identity column: the database assigns nomenclature_bid_id on insert, so callers leave Id
        // unset.
        builder.Property(x => x.Id)
            .HasColumnName("nomenclature_bid_id")
            .UseIdentityColumn();

        // bid_id is the owning key (cascade below), while nomenclature_id and the later *_id
        // columns only reference other rows (restrict below).
        builder.Property(x => x.BidId)
            .HasColumnName("bid_id");

        builder.Property(x => x.NomenclatureId)
            .HasColumnName("nomenclature_id");

        builder.Property(x => x.Name)
            .HasColumnName("name");

        builder.Property(x => x.TrnId)
            .HasColumnName("trn_id");

        builder.Property(x => x.MnnId)
            .HasColumnName("mnn_id");

        builder.Property(x => x.LfId)
            .HasColumnName("lf_id");

        // Counts sit beside their matching key, for example dls_count with dls_id, vlf_count with
        // vlf_id and mlf_count with mlf_id; doze_count has no key column of its own here.
        builder.Property(x => x.DlsCount)
            .HasColumnName("dls_count");

        builder.Property(x => x.DlsId)
            .HasColumnName("dls_id");

        builder.Property(x => x.VlfCount)
            .HasColumnName("vlf_count");

        builder.Property(x => x.VlfId)
            .HasColumnName("vlf_id");

        builder.Property(x => x.MlfCount)
            .HasColumnName("mlf_count");

        builder.Property(x => x.MlfId)
            .HasColumnName("mlf_id");

        builder.Property(x => x.DozeCount)
            .HasColumnName("doze_count");

        builder.Property(x => x.LfCount)
            .HasColumnName("lf_count");

        builder.Property(x => x.DrugSetName)
            .HasColumnName("drug_set_name");

        builder.Property(x => x.OwnerCountryName)
            .HasColumnName("owner_country_name");

        builder.Property(x => x.OwnerName)
            .HasColumnName("owner_name");

        builder.Property(x => x.ProducerCountryName)
            .HasColumnName("producer_country_name");

        builder.Property(x => x.ProducerName)
            .HasColumnName("producer_name");

        builder.Property(x => x.PackerCountryName)
            .HasColumnName("packer_country_name");

        builder.Property(x => x.PackerName)
            .HasColumnName("packer_name");

        // pku_group_id through okpd2_id are plain columns at this point and become foreign keys
        // through the HasOne calls at the end of Configure.
        builder.Property(x => x.PkuGroupId)
            .HasColumnName("pku_group_id");

        builder.Property(x => x.NtfrId)
            .HasColumnName("ntfr_id");

        builder.Property(x => x.AthId)
            .HasColumnName("ath_id");

        builder.Property(x => x.FtgId)
            .HasColumnName("ftg_id");

        builder.Property(x => x.Okpd2Id)
            .HasColumnName("okpd2_id");

        builder.Property(x => x.IsGnvlp)
            .HasColumnName("is_gnvlp");

        builder.Property(x => x.IsExtemp)
            .HasColumnName("is_extemp");

        // Up to three pack levels are stored flat as count and name column pairs, first to third,
        // instead of in a separate table.
        builder.Property(x => x.FirstDrugPackCount)
            .HasColumnName("first_drug_pack_count");

        builder.Property(x => x.FirstDrugPackName)
            .HasColumnName("first_drug_pack_name");

        builder.Property(x => x.SecondDrugPackCount)
            .HasColumnName("second_drug_pack_count");

        builder.Property(x => x.SecondDrugPackName)
            .HasColumnName("second_drug_pack_name");

        builder.Property(x => x.ThirdDrugPackCount)
            .HasColumnName("third_drug_pack_count");

        builder.Property(x => x.ThirdDrugPackName)
            .HasColumnName("third_drug_pack_name");

        // These code columns have no relationship configured, so nothing in the database ties them
        // to another table.
        builder.Property(x => x.KlpCode)
            .HasColumnName("klp_code");

        builder.Property(x => x.NutritionCode)
            .HasColumnName("nutrition_code");

        builder.Property(x => x.MedDeviceKtruCode)
            .HasColumnName("med_device_ktru_code");

        builder.Property(x => x.RegistrationCertificateId)
            .HasColumnName("registration_certificate_id");
        
        builder.Property(x => x.Spoon)
            .HasColumnName("spoon");

        // Cascade: deleting a bid also deletes every nomenclature_bid row whose bid_id points to
        // it. With no argument, WithMany() leaves the bid side without a collection of these rows.
        builder.HasOne(m => m.Bid)
            .WithMany()
            .HasForeignKey(m => m.BidId)
            .OnDelete(DeleteBehavior.Cascade);

        // Restrict: deleting a nomenclature that any row still references fails, rather than
        // removing the row or clearing nomenclature_id.
        builder.HasOne(m => m.Nomenclature)
            .WithMany()
            .HasForeignKey(m => m.NomenclatureId)
            .OnDelete(DeleteBehavior.Restrict);

        // Each reference from here to the end uses the same Restrict rule, so a referenced row can
        // only be deleted after the rows that use it are removed or re-pointed.
        builder.HasOne(m => m.Trn)
            .WithMany()
            .HasForeignKey(m => m.TrnId)
            .OnDelete(DeleteBehavior.Restrict);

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

        // Declaring this key alongside the others lets EF load RegistrationCertificate and the
        // other navigations with Include.
        builder.HasOne(m => m.RegistrationCertificate)
            .WithMany()
            .HasForeignKey(m => m.RegistrationCertificateId)
            .OnDelete(DeleteBehavior.Restrict);
    }
}

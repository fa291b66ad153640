/*
 * Maps the SMNN drug reference entity to the PostgreSQL table nsi.smnn for Entity Framework Core,
 * which calls Configure once while building the model. Each drug row keeps name columns such as
 * mnn_name or lf_name next to the id columns mnn_id, lf_id, ftg_id and ath_id. Those ids then
 * serve as foreign keys to the Mnn, Lf, Ftg and Ath entities.
 */
using System.Linq.Expressions;
using Sytadex.Nsi.Api.Model.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.Api.DAL.Config;

/// <summary>
/// Конфигурация сущности справочника лекарственных препаратов SMNN.
/// Используется PostgreSQL таблица nsi.smnn.
/// </summary>
public class SmnnConfiguration : IEntityTypeConfiguration<SmnnEntity>
{
    public void Configure(EntityTypeBuilder<SmnnEntity> builder)
    {
        builder.ToTable("smnn", "nsi");

        builder.HasKey(x => x.Id);

        // Identity column, so PostgreSQL assigns Id on insert.
        builder.Property(x => x.Id)
            .HasColumnName("smnn_id")
            .UseIdentityColumn();

        builder.Property(x => x.Guid)
            .HasColumnName("smnn_guid")
            .HasDefaultValue(System.Guid.NewGuid());

        // A row saved with Begin left at default(DateOnly) has dt_beg omitted from the INSERT and
        // receives 1900-01-01 from the database; End likewise falls back to 2222-01-01.
        builder.Property(x => x.Begin)
            .HasColumnType("date")
            .HasColumnName("dt_beg")
            .HasDefaultValue(new System.DateOnly(1900, 1, 1));

        builder.Property(x => x.End)
            .HasColumnType("date")
            .HasColumnName("dt_end")
            .HasDefaultValue(new System.DateOnly(2222, 1, 1));

        builder.Property(x => x.Okpd2)
            .HasColumnName("okpd2");

        builder.Property(x => x.Code)
            .HasColumnName("code");

        builder.Property(x => x.MnnName)
            .HasColumnName("mnn_name");

        // This property is reused as the foreign key of the Mnn relationship below, so the
        // relationship uses mnn_id instead of adding a shadow column.
        builder.Property(x => x.MnnId)
            .HasColumnName("mnn_id");

        builder.Property(x => x.LfName)
            .HasColumnName("lf_name");

        builder.Property(x => x.LfId)
            .HasColumnName("lf_id");

        builder.Property(x => x.DosageGrlsValue)
            .HasColumnName("dosage_grls_value");

        builder.Property(x => x.DosageUnitName)
            .HasColumnName("dosage_unit_name");

        builder.Property(x => x.DosageUnitOkeiCode)
            .HasColumnName("dosage_unit_okei_code");

        builder.Property(x => x.DosageUnitOkeiName)
            .HasColumnName("dosage_unit_okei_name");

        builder.Property(x => x.DosageNum)
            .HasColumnName("dosage_num");

        builder.Property(x => x.DosageUserName)
            .HasColumnName("dosage_user_name");

        builder.Property(x => x.DosageUserOkeiCode)
            .HasColumnName("dosage_user_okei_code");

        builder.Property(x => x.DosageUserOkeiName)
            .HasColumnName("dosage_user_okei_name");

        builder.Property(x => x.FtgName)
            .HasColumnName("ftg_name");

        builder.Property(x => x.FtgId)
            .HasColumnName("ftg_id");

        builder.Property(x => x.IsZnvlp)
            .HasColumnName("is_znvlp");

        builder.Property(x => x.IsNarcotic)
            .HasColumnName("is_narcotic");

        builder.Property(x => x.AthName)
            .HasColumnName("ath_name");

        builder.Property(x => x.AthId)
            .HasColumnName("ath_id");

        // Whether each relationship is required follows from the nullability of its id property.
        // WithMany() with no argument gives the referenced entity no collection back. Restrict
        // makes deleting a referenced row fail while any smnn row still points to it.
        builder.HasOne(m => m.Mnn)
            .WithMany()
            .HasForeignKey(m => m.MnnId)
            .OnDelete(DeleteBehavior.Restrict);

        builder.HasOne(m => m.Lf)
            .WithMany()
            .HasForeignKey(m => m.LfId)
            .OnDelete(DeleteBehavior.Restrict);

        builder.HasOne(m => m.Ftg)
            .WithMany()
            .HasForeignKey(m => m.FtgId)
            .OnDelete(DeleteBehavior.Restrict);

        builder.HasOne(m => m.Ath)
            .WithMany()
            .HasForeignKey(m => m.AthId)
            .OnDelete(DeleteBehavior.Restrict);
    }
}

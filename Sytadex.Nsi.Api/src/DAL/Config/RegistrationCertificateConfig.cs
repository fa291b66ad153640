/*
 * Maps registration certificates to the table registration_certificate in the schema nsi_service,
 * not nsi. Each row holds a number and a file's name, content type and content.
 */
using Sytadex.Nsi.Api.Model.Domain;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Sytadex.Nsi.Api.DAL.Config;

public class RegistrationCertificateConfig : IEntityTypeConfiguration<RegistrationCertificateEntity>
{
    public void Configure(EntityTypeBuilder<RegistrationCertificateEntity> builder)
    {
        builder.ToTable("registration_certificate", "nsi_service");
        builder.HasKey(x => x.Id);
        builder.Property(x => x.Id)
            .HasColumnName("registration_certificate_id")
            .UseIdentityColumn();

        builder.Property(x => x.Number)
            .HasColumnName("number");

        builder.Property(x => x.FileName)
            .HasColumnName("file_name");

        builder.Property(x => x.FileContentType)
            .HasColumnName("file_content_type");

        // The file content sits in the same row, so loading the entity also loads the file body
        // unless the query projects that column out.
        builder.Property(x => x.FileContent)
            .HasColumnName("file_content");
    }
}

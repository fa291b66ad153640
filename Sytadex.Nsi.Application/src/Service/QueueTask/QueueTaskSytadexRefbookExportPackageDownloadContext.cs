/*
 * Mutable settings for a package download job: a data source name, an export package id, and three
 * flags for previous-package validation, Kafka publishing and related-protocol runs. Every value
 * comes from the constructor and can be reassigned afterwards.
 */
namespace Sytadex.Nsi.Application.Service.QueueTask;

public class QueueTaskSytadexRefbookExportPackageDownloadContext
{
    public QueueTaskSytadexRefbookExportPackageDownloadContext(string dataSourceName, int exportPackageId, bool validatePreviousPackage, bool kafkaPublish, bool executeRelatedProtocols)
    {
        DataSourceName = dataSourceName;
        ExportPackageId = exportPackageId;
        ValidatePreviousPackage = validatePreviousPackage;
        KafkaPublish = kafkaPublish;
        ExecuteRelatedProtocols = executeRelatedProtocols;
    }

    public string DataSourceName { get; set; }
    
    public int ExportPackageId { get; set; }
    
    public bool ValidatePreviousPackage { get; set; }
    
    public bool KafkaPublish { get; set; }
    
    public bool ExecuteRelatedProtocols { get; set; }
}

/*
 * Mutable settings for a package import job. It holds three flags, for validating the previous
 * package, publishing to Kafka and running related protocols, plus a file name and a data source
 * name. All values come from the constructor and can be reassigned afterwards.
 */
namespace Sytadex.Nsi.Application.Service.QueueTask;

public class QueueTaskImportPackageDownloadContext
{
    public QueueTaskImportPackageDownloadContext(bool validatePreviousPackage, bool kafkaPublish, bool executeRelatedProtocols, string fileName, string dataSourceName)
    {
        ValidatePreviousPackage = validatePreviousPackage;
        KafkaPublish = kafkaPublish;
        ExecuteRelatedProtocols = executeRelatedProtocols;
        FileName = fileName;
        DataSourceName = dataSourceName;
    }

    public bool ValidatePreviousPackage { get; set; }
    
    public bool KafkaPublish { get; set; }
    
    public bool ExecuteRelatedProtocols { get; set; }
    
    public string FileName { get; set; }
    
    public string DataSourceName { get; set; }
}

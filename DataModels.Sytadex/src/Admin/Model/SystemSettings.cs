using System.Runtime.Serialization;

namespace DataModels.Sytadex.Admin.Model
{
    /// <summary>
    /// SystemSettings
    /// </summary>
    [DataContract(Name = "SystemSettings")]
    public class SystemSettings
    {
    }
}

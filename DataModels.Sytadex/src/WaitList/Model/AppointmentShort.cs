using System.Runtime.Serialization;

namespace DataModels.Sytadex.WaitList.Model
{
    /// <summary>
    /// AppointmentShort
    /// </summary>
    [DataContract(Name = "AppointmentShort")]
    public class AppointmentShort
    {
    }
}

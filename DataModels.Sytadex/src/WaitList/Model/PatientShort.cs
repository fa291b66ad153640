using System.Runtime.Serialization;

namespace DataModels.Sytadex.WaitList.Model
{
    /// <summary>
    /// PatientShort
    /// </summary>
    [DataContract(Name = "PatientShort")]
    public class PatientShort
    {
    }
}

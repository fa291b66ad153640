using System.Runtime.Serialization;

namespace DataModels.Sytadex.WaitList.Model
{
    /// <summary>
    /// ResultShort
    /// </summary>
    [DataContract(Name = "ResultShort")]
    public class ResultShort
    {
    }
}

namespace Sytadex.Nsi.Application.Service.Mis
{
    /// <summary>
    /// MisEntityChangeRecord
    /// </summary>
    public class MisEntityChangeRecord
    {
        /// <summary>
        /// Data
        /// </summary>
        public object Data { get; set; }
        /// <summary>
        /// Action
        /// </summary>
        public string Action { get; set; }
    }
}

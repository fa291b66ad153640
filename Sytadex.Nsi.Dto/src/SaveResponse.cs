using CommonSaveResponse = Sytadex.DataModels.Common.Model.SaveResponse;

namespace Sytadex.Nsi.Dto;

/// <summary>
/// Ответ сохранения с идентификатором записи
/// </summary>
public class SaveResponse : CommonSaveResponse
{
}

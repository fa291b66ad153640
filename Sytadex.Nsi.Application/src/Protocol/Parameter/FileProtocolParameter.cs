/*
 * Parameter subtype that adds nothing to the base Name and Disabled.
 */
namespace Sytadex.Nsi.Application.Protocol.Parameter;

public class FileProtocolParameter : ProtocolParameterBase
{
}

// Stand-in for the client of the intex.w report service: the report only hands it on.
namespace ReflectionStudio.Core.Data
{
    public class IntexReptServBLClient
    {
    }
}

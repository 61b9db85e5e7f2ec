using System.Data;

namespace ReflectionStudio.Core.Database
{
    /// <summary>
    /// The DataSet of intex.w tables that a document keeps as a resource.
    /// </summary>
    public class INTEXDataSet : DataSet
    {
    }
}

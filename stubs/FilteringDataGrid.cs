// Stand-in for Labs.Filtering.FilteringDataGrid, an outside control that no registry serves:
// the grid the document shows its rows in, a plain DataGrid here.
using System.Windows.Controls;

namespace Labs.Filtering
{
    public class FilteringDataGrid : DataGrid
    {
    }
}

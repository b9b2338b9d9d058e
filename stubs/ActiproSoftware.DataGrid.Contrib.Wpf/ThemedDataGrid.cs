// Stand-in for the Actipro themed data grid (ThemedDataGrid) of ActiproSoftware.DataGrid.Contrib.Wpf.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/datagrid", "ActiproSoftware.Windows.Controls.DataGrid")]

namespace ActiproSoftware.Windows.Controls.DataGrid
{
    /// <summary>Themed data grid: a WPF DataGrid.</summary>
    public class ThemedDataGrid : System.Windows.Controls.DataGrid
    {
    }
}

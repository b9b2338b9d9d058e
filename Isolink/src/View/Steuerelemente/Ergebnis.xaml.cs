/*
 * Hides the bookkeeping columns of a DataRowView-backed result grid and gives every visible column
 * a shared text style and an empty header. The "RestEnergiedichte" column's binding is set to
 * raise TargetUpdated. Each time a value reaches one of its cells, the handler looks up the style
 * name stored in that row's "Zwischenergebnisse.Style" column and applies the matching resource
 * style to the cell.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Isolink.View.Steuerelemente
{
    /// <summary>
    /// Interaction logic for Ergebnis.xaml
    /// </summary>
    public partial class Ergebnis
    {
        public Ergebnis()
        {
            InitializeComponent();
        }

        private void ErgebnisDataGrid_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            // Style-name columns stay in the DataRow, so TargetUpdated can still read them, but
            // they are never shown.
            if (e.PropertyName.Contains("Style"))
            {
                e.Cancel = true;
            }
            else
            {
                // Lässst folgende Spalten nicht anzeigen:
                // RowError  und RowState
                if (e.PropertyName == "RowError" || e.PropertyName == "RowState")
                {
                    e.Cancel = true;
                    return;
                }

                var dataGridBoundColumn = e.Column as DataGridBoundColumn;
                // FindResource throws if the key is missing anywhere up the resource tree.
                Style myStyle = ErgebnisSteuerelement.FindResource("StyleImAusgabefenster") as Style;
                dataGridBoundColumn.ElementStyle = myStyle;
                dataGridBoundColumn.Header = "";

                if (e.PropertyName == "RestEnergiedichte")
                {
                    // TargetUpdated fires only for bindings with this flag, so this column drives
                    // the cell colouring below.
                    var myBinding = (dataGridBoundColumn.Binding as Binding);
                    myBinding.NotifyOnTargetUpdated = true;
                }
            }
        }

        private void ErgebnisDataGrid_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            if (e.TargetObject is TextBlock myTextBlock)
            {
                var myCell = myTextBlock.Parent as DataGridCell;
                string mySpaltenName = (((myCell?.Column as DataGridBoundColumn)?.Binding as Binding).Path.Path);
                if (mySpaltenName == "h" || mySpaltenName == "RestEnergiedichte")
                {
                    string styleSpaltenName = "Zwischenergebnisse.Style";
                    // The walk goes up to the DataGridRow because only the row's Item gives access
                    // to the underlying DataRow.
                    var myDataRow = (ViewModels.ErgebnisViewModel.GetParent<DataGridRow>(myCell).Item as System.Data.DataRowView).Row;
                    string styleName = myDataRow[styleSpaltenName].ToString();
                    // An empty style name leaves the cell's current style in place.
                    if (styleName != "")
                    {
                        Style myResourcenStyle = ErgebnisSteuerelement.FindResource(styleName) as Style;
                        myCell.Style = myResourcenStyle;
                    }
                }
            }
        }
    }
}

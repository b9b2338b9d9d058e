/*
 * Code-behind for the empty ProgrammInfo control, which only loads its XAML through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Isolink.View.Steuerelemente
{
    /// <summary>
    /// Interaction logic for ProgrammInfo.xaml
    /// </summary>
    public partial class ProgrammInfo : UserControl
    {
        public ProgrammInfo()
        {
			InitializeComponent();
        }
    }
}

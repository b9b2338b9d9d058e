/*
 * Facing-layer tool window; it only loads its empty XAML.
 */
namespace Isolink.View.Andockfenster
{
    public partial class Vorsatzschicht
    {
        public Vorsatzschicht()
        {
            InitializeComponent();
        }
    }
}

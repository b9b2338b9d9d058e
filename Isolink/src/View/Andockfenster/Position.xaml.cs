/*
 * Position tool window; it only loads the Position control from its XAML.
 */
namespace Isolink.View.Andockfenster
{
    public partial class Position
    {
        public Position()
        {
            InitializeComponent();
        }
    }
}

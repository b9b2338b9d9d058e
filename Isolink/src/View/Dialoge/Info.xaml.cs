/*
 * Modal about box opened from the ribbon's Info button; it shows the Info control.
 */
using System.Windows;

namespace Isolink.View.Dialoge
{
    public partial class Info : Window
    {
        public Info()
        {
            InitializeComponent();
        }
    }
}

/*
 * Base type whose instances get the class handler that moves focus on Enter.
 */
using System.Windows.Controls;

namespace Isolink.View
{
    public class EingabeControl : UserControl
    {
        public EingabeControl()
        {
        }

    }
}

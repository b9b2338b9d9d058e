/*
 * Works like the sibling selectors with its own key: items whose text contains neither excluded
 * class name get the template found in the container's resources, and all others get null.
 */
namespace Isolink.Gemeinsame.DataTemplateSelektoren
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    public class CheckComboBoxÖffnungenVorsatzschichtDataTemplateSelektor : DataTemplateSelector
    {
        public DataTemplate CheckBoxÖffnungenVorsatzschichtDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if ((container as FrameworkElement) is FrameworkElement fe
                && item != null)
            {
                string stItem = item.ToString();

                // nameof yields the plain class name, so the test is a substring match on that
                // name anywhere in the item's ToString output.
                if (!stItem.Contains(nameof(CheckComboBoxÖffnungenDataTemplateSelektor))
                 && !stItem.Contains(nameof(CheckComboBoxReberanpassungOberVorsatzschichtDataTemplateSelektor)))
                {
                    return fe.FindResource(nameof(CheckBoxÖffnungenVorsatzschichtDataTemplate)) as DataTemplate;
                }
            }

            return null;
        }
    }
}

/*
 * Returns a resource template for every item whose text names neither of two sibling selector
 * classes, and null otherwise.
 */
namespace Isolink.Gemeinsame.DataTemplateSelektoren
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    internal class CheckComboBoxVorsatzschichtDataTemplateSelektor : DataTemplateSelector
    {
        public DataTemplate CheckBoxVorsatzschichtDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if ((container as FrameworkElement) is FrameworkElement fe
                && item != null)
            {
                string stItem = item.ToString();

                if (!stItem.Contains(nameof(CheckComboBoxÖffnungenDataTemplateSelektor))
                 && !stItem.Contains(nameof(CheckComboBoxReberanpassungOberVorsatzschichtDataTemplateSelektor)))
                {
                    // FindResource searches up the element tree to the application resources and
                    // throws if the key is missing; "as" turns a resource that is not a template
                    // into null.
                    return fe.FindResource(nameof(CheckBoxVorsatzschichtDataTemplate)) as DataTemplate;
                }
            }

            return null;
        }
    }
}

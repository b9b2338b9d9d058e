/*
 * Returns the resource-keyed template for items whose text lacks two selector class names; null
 * items, non-element containers and matching items get null.
 */
namespace Isolink.Gemeinsame.DataTemplateSelektoren
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    internal class CheckComboBoxÖffnungenDataTemplateSelektor : DataTemplateSelector
    {
        public DataTemplate CheckBoxComboÖffnungenTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if ((container as FrameworkElement) is FrameworkElement fe
                && item != null)
            {
                string stItem = item.ToString();

                if (!stItem.Contains(nameof(CheckComboBoxÖffnungenVorsatzschichtDataTemplateSelektor))
                 && !stItem.Contains(nameof(CheckComboBoxReberanpassungOberVorsatzschichtDataTemplateSelektor)))
                {
                    // The resource key is the property's name text, so renaming the property
                    // changes the key, and the resource with that key must be renamed with it.
                    return fe.FindResource(nameof(CheckBoxComboÖffnungenTemplate)) as DataTemplate;
                }
            }

            return null;
        }
    }
}

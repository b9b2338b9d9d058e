/*
 * Checks each item's string form for two selector class names and, when neither appears, looks up
 * a template in the container's resources; every other case returns null.
 */
namespace Isolink.Gemeinsame.DataTemplateSelektoren
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    public class CheckComboBoxVerstärkungenVorsatzschichtDataTemplateSelektor : DataTemplateSelector
    {
        public DataTemplate CheckBoxVerstärkungenVorsatzschichtDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if ((container as FrameworkElement) is FrameworkElement fe
                && item != null)
            {
                string stItem = item.ToString();

                // Contains compares ordinally and case-sensitively, so an item whose text holds a
                // marker name in different casing still gets the template.
                if (!stItem.Contains(nameof(CheckComboBoxÖffnungenVorsatzschichtDataTemplateSelektor))
                 && !stItem.Contains(nameof(CheckComboBoxReberanpassungOberVorsatzschichtDataTemplateSelektor)))
                {
                    return fe.FindResource(nameof(CheckBoxVerstärkungenVorsatzschichtDataTemplate)) as DataTemplate;
                }
            }

            return null;
        }
    }
}

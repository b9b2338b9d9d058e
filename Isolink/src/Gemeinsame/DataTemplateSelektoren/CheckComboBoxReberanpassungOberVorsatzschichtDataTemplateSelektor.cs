/*
 * Empty selector: its siblings return no template for an item whose text contains this class
 * name. No view uses it, so it selects no template (the base returns null).
 */
namespace Isolink.Gemeinsame.DataTemplateSelektoren
{
    using System.Windows.Controls;

    internal class CheckComboBoxReberanpassungOberVorsatzschichtDataTemplateSelektor : DataTemplateSelector
    {
    }
}

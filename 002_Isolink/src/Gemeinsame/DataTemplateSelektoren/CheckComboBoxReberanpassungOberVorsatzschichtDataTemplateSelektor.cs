/*
 * Selector for the edge-adjustment items of the facing-layer check combo; its siblings name it to
 * leave those items to it. No view uses it yet, so it selects no template (the base returns null).
 */
namespace Isolink.Gemeinsame.DataTemplateSelektoren
{
    using System.Windows.Controls;

    internal class CheckComboBoxReberanpassungOberVorsatzschichtDataTemplateSelektor : DataTemplateSelector
    {
    }
}

/*
 * Named workflow variants for photo products, with Default as the zero value.
 */
namespace Elnolin.Plugins.Photobook.ViewModels
{
  public enum PhotoproductWorkflowType
  {
    Default = 0,
    Instant = 1,
    Selection = 2,
  }
}

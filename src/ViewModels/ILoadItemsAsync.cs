/*
 * Contract for reporting whether items have loaded and for signalling when loading completes.
 */
namespace Elnolin.Plugins.Photobook.ViewModels
{
  public interface ILoadItemsAsync
  {
    bool AreItemsLoaded { get; }
    event System.EventHandler ItemsLoaded;
  }
}

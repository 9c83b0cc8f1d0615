/*
 * String identifiers for view modes, each a compile-time constant carrying the "Photobook."
 * prefix.
 */
using System;

namespace Elnolin.Plugins.Photobook.ViewModels
{
  public static class ViewModes
  {
    /// <summary>
    /// Because these are const, other assemblies copy the values at compile time and must be
    /// rebuilt after any change.
    /// </summary>
    public const String Browsing = "Photobook.Browsing";
    public const String Creation = "Photobook.Creation";
    public const String Editing = "Photobook.Editing";
    public const String Order = "Photobook.Order";
    public const String Shop = "Photobook.Shop";
    public const String Details = "Photobook.Details";
    public const String ProductSelection = "Photobook.ProductSelection";
  }
}

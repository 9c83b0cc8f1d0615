/*
 * Geographic class kinds with fixed explicit numeric values.
 */
namespace Elnolin.Plugins.Photobook
{
    enum GeoClass
    {
        None = 0,
        Nation = 16,
        Region = 14
    }
}

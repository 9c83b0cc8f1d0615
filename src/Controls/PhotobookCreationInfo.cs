/*
 * Mutable carrier used both as the dialog's defaults and as its result: name, region,
 * instant-workflow flag, region lock and product kind.
 */
namespace Elnolin.Plugins.Photobook.Controls
{
	using Elnolin.Plugins.Photobook.Helper;
	using Elnolin.Plugins.Photobook.Models;

	internal class PhotobookCreationInfo
	{
		public PhotobookCreationInfo() { }

		public string Name { get; set; }

		public ExtendedRegionInfo Region { get; set; }

		public bool IsInstantWorkflow { get; set; }

		public bool IsRegionReadOnly { get; set; }

		public Photoproduct Photoproduct { get; set; }
	}
}

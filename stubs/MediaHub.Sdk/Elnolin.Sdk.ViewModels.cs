// Stand-in for the host application's view-model layer (Elnolin.Sdk.ViewModels).
namespace Elnolin.Sdk.ViewModels
{
	/// <summary>
	/// The kinds of items the host's views show.
	/// </summary>
	public enum MediaKindExtension
	{
		Photo,
		Video,
		Music,
		PhotoBook,
		Calendar,
		Card,
	}
}

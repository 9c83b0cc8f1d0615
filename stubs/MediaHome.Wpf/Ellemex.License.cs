// Stand-in for the host application's licence module (Ellemex.License): the ids of its web links.
namespace Ellemex.License
{
	public enum WebLinkId
	{
		PhotoProducts = 1,
		HowToPhotobook,
		HowToPhotoCalendars,
		HowToPhotoCards,
		PrintingShoppingCart,
		PhotoProductHint,
	}
}

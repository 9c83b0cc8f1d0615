/*
 * Order upload states; Inactive is zero, the rest count upward.
 */
namespace Elnolin.Plugins.Photobook
{
	public enum OrderUploadTaskStatus
    {
		Inactive = 0,
		InProgress,
		SuccessfullyCompleted,
		Aborted,
		Canceled,
		AbortedDueToError,
    }
}

namespace Elnolin.Plugins.Photobook.ViewModels
{
    /// <summary>
    /// Result of a <see cref="LoadImageRequest"/>.
    /// </summary>
    /// <remarks>Instances of this class are readonly and immutable.</remarks>
    internal class LoadImageResult
    {
        /// <summary>
        /// The constructor is private so the factory methods are the only way to build a result,
        /// and each sets just the fields that belong to its status.
        /// </summary>
        private LoadImageResult()
        {
        }

        /// <summary>
        /// Creates a successful result.
        /// </summary>
        /// <param name="newUrl">The new URL of the image.</param>
        /// <returns>Created result.</returns>
        public static LoadImageResult CreateSuccessResult(string newUrl)
        {
            // A success result carries only the URL; ErrorMessage stays null.
            return new LoadImageResult { Status = LoadImageStatus.Success, Url = newUrl };
        }

        /// <summary>
        /// Creates an error result.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>Created result.</returns>
        public static LoadImageResult CreateErrorResult(string errorMessage)
        {
            // An error result carries only the message; Url stays null.
            return new LoadImageResult { Status = LoadImageStatus.Error, ErrorMessage = errorMessage };
        }

        /// <summary>
        /// Creates a result that expresses that the asynchronous Url load has been started.
        /// </summary>
        /// <returns>Created result.</returns>
        public static LoadImageResult CreateLoadAsyncResult()
        {
            // This result has neither a URL nor a message, so callers must check IsAsyncRequired
            // before reading either one.
            return new LoadImageResult() { Status = LoadImageStatus.LoadAsync };
        }

        /// <summary>
        /// Gets the result status.
        /// </summary>
        public LoadImageStatus Status { get; private set; }

        /// <summary>
        /// Gets the URL of the image
        /// </summary>
        /// <remarks>Only set if result status is <see cref="LoadImageStatus.Success" />.</remarks>
        public string Url { get; private set; }

        /// <summary>
        /// Gets the error message.
        /// </summary>
        /// <remarks>Only set if result status is <see cref="LoadImageStatus.Error" />.</remarks>
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Gets if the request has succeeded.
        /// </summary>
        public bool HasSucceeded { get { return Status == LoadImageStatus.Success; } }

        /// <summary>
        /// Gets if the image is loaded asynchronously.
        /// </summary>
        public bool IsAsyncRequired { get { return Status == LoadImageStatus.LoadAsync; } }
    }
}

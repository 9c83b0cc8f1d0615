namespace Elnolin.Plugins.Photobook.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Forms.Integration;

    /// <summary>
    /// This class disables the checks done by the framework, that WindowsForms content
    /// is only rendered in visible regions.
    /// </summary>
    public class NoFlickerWindowsFormsHost : WindowsFormsHost
    {
        /// <summary>
        /// Win32 SWP_* flags passed to SetWindowPos.
        /// </summary>
        private const uint SwpNoZOrder = 0x0004;

        private const uint SwpNoActivate = 0x0010;

        private const uint SwpAsyncWindowPos = 0x4000;

        /// <summary>
        /// Override the method everybody else relies on, to alter the visibility checks.
        /// </summary>
        protected override void OnWindowPositionChanged(Rect rcBoundingBox)
        {
            // There is no hosted window to move until its handle exists.
            if (this.Handle != IntPtr.Zero)
            {
                // Moves the hosted window straight to the bounding box without calling the base,
                // so no visible-area clipping is applied. The bounds are truncated to int. The
                // move is posted without waiting, and it does not activate the window or change
                // its z-order.
                NativeMethods.SetWindowPos(
                    this.Handle,
                    IntPtr.Zero,
                    (int)rcBoundingBox.X,
                    (int)rcBoundingBox.Y,
                    (int)rcBoundingBox.Width,
                    (int)rcBoundingBox.Height,
                    SwpAsyncWindowPos
                    | SwpNoActivate
                    | SwpNoZOrder);
            }
        }
    }
}

namespace GALLANIX.MVVM
{
    /// <summary>
    /// Jpeg is 0, so an unset ImageFormat reads as Jpeg.
    /// </summary>
    public enum ImageFormat
    {
        /// <summary>
        /// 3 bytes per pixel. No transparency.
        /// </summary>
        Jpeg,
        /// <summary>
        /// Alpha supported.
        /// </summary>
        Png,
        /// <summary>
        /// Works with ready byte array made from other image format.
        /// Doesn't support alpha and calcuates bytes per pixel.
        /// </summary>
        Any
    }
}

using System.Drawing.Imaging;

namespace Framework.Utility
{
    /// <summary>
    /// Image encoding helpers.
    /// </summary>
    public static class Thumbnail
    {
        /// <summary>
        /// The installed image encoder for mimeType, e.g. "image/jpeg", or null when there is none.
        /// </summary>
        public static ImageCodecInfo GetCodecInfo(string mimeType)
        {
            foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
            {
                if (codec.MimeType == mimeType)
                {
                    return codec;
                }
            }
            return null;
        }
    }
}

/*
 * Checks the verification-code helpers: codes drawn from the chosen character pools, images sized
 * to fit their code, and the request form that writes a JPEG into the response and returns the
 * code.
 */
using System.Drawing;
using System.IO;
using Xunit;

namespace Framework.Utility.Tests
{
    public class ValidateImageTests
    {
        [Fact]
        public void CodesComeFromTheChosenPools()
        {
            // Digit codes use only 2 to 9, and the letters skip I, L and O; with both cases
            // chosen, a five-character code is three of one case and two of the other.
            Assert.Matches("^[2-9]{6}$", ValidateImage.GetStr(ValidateImage.CodeType.Number, 6));
            string mixed = ValidateImage.GetStr(ValidateImage.CodeType.UpperCase | ValidateImage.CodeType.LowerCase, 5);
            Assert.Matches("^([A-HJKMNP-Z]{3}[a-hjkmnp-z]{2}|[a-hjkmnp-z]{3}[A-HJKMNP-Z]{2})$", mixed);
            string code;
            // A length of 0 still gives a one-character code.
            using (Image image = ValidateImage.Get(ValidateImage.CodeType.Number, 0, out code, 16))
            {
                Assert.Matches("^[2-9]$", code);
            }
            using (Image image = ValidateImage.GetSimp(out code))
            {
                Assert.Matches("^[2-9]{4}$", code);
            }
            using (Image image = ValidateImage.GetNormal(out code))
            {
                Assert.Matches("^[2-9A-HJKMNP-Za-hjkmnp-z]{5}$", code);
            }
        }

        [Fact]
        public void ImageFitsTheCode()
        {
            using (Image shortCode = ValidateImage.Get("AB", 16))
            using (Image longCode = ValidateImage.Get("ABCDEFGH", 16))
            {
                Assert.True(longCode.Width > shortCode.Width);
                Assert.True(shortCode.Height > 16);
            }
        }

        [Fact]
        public void RequestGetsTheJpegAndTheCaller()
        {
            // The text written first does not appear in the body, which must decode as a JPEG; its
            // format ID is compared with the installed JPEG encoder's.
            Reply reply = AspNetHost.Get("", p => { p.Response.Write("dropped"); return ValidateImage.GetNormal(); });
            Assert.Equal("image/jpeg", reply.Headers["Content-Type"]);
            Assert.Matches("^[2-9A-HJKMNP-Za-hjkmnp-z]{5}$", reply.Returned);
            using (Image image = Image.FromStream(new MemoryStream(reply.Body)))
            {
                Assert.Equal(Thumbnail.GetCodecInfo("image/jpeg").FormatID, image.RawFormat.Guid);
            }
            Assert.Matches("^[2-9]{4}$", AspNetHost.Get("", p => ValidateImage.GetSimp()).Returned);
        }
    }
}

/*
 * Makes random verification codes and draws them as images. GetStr picks characters from fixed
 * pools according to CodeType flags, Get(string, int) renders a string onto a gradient bitmap, and
 * the other overloads combine the two. They either hand back the Image with the code as an out
 * parameter or stream a JPEG into the current HTTP response and return the code. All random
 * choices go through the shared SecureRandom instance rd.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Security.Cryptography;
using System.Web;

namespace Framework.Utility
{
    /// <summary>
    /// 验证图片生成器
    /// </summary>
    public class ValidateImage
    {
        /// <summary>
        /// Values are separate bits, so kinds combine with |, e.g. Number | LowerCase is 5.
        /// </summary>
        [Flags]
        public enum CodeType
        {
            //数字
            Number = 1,
            //大写字母
            UpperCase = 2,
            //小写字母
            LowerCase = 4,
            //中文
            Chinese = 8,
        }

        /// <summary>
        /// 获取验证码指定长度的字符串模式
        /// </summary>
        /// <param name="codeType">组合模式：验证码集 + 字符数量</param>
        /// <param name="strLen">字符串长度</param>
        /// <returns>验证码集组合的字符串</returns>
        public static string GetStr(CodeType codeType, int strLen)
        {
            // The checks add kinds in a fixed order: Chinese, lower case, number, upper case.
            List<CodeType> codeTypes = new List<CodeType>();
            if ((codeType & CodeType.Chinese) == CodeType.Chinese)
            {
                codeTypes.Add(CodeType.Chinese);
            }
            if ((codeType & CodeType.LowerCase) == CodeType.LowerCase)
            {
                codeTypes.Add(CodeType.LowerCase);
            }
            if ((codeType & CodeType.Number) == CodeType.Number)
            {
                codeTypes.Add(CodeType.Number);
            }
            if ((codeType & CodeType.UpperCase) == CodeType.UpperCase)
            {
                codeTypes.Add(CodeType.UpperCase);
            }

            // Swapping a randomly chosen kind into the first slot varies which group leads the
            // code; the previous first kind takes its slot and the rest keep their order.
            if (codeTypes.Count > 1)
            {
                int iran = rd.Next(0, codeTypes.Count);
                CodeType ctemp = codeTypes[iran];
                codeTypes[iran] = codeTypes[0];
                codeTypes[0] = ctemp;
            }

            // Each kind gets the same share, rounded up: 5 characters over 3 kinds is 5/3 = 1.67,
            // so 2 each. With no flag set the count is zero, and converting the infinite quotient
            // throws OverflowException.
            int charLen = Convert.ToInt32(Math.Ceiling((float)strLen / codeTypes.Count));
            string result = "";
            // Groups are appended whole, not interleaved, e.g. two lower-case letters, then two
            // digits, then two capitals.
            foreach (var item in codeTypes)
            {
                switch (item)
                {
                    case CodeType.Chinese:
                        result += GetRandomChinese(charLen);
                        break;
                    case CodeType.LowerCase:
                        result += GetRandomLowerCase(charLen);
                        break;
                    case CodeType.Number:
                        result += GetRandomNumber(charLen);
                        break;
                    case CodeType.UpperCase:
                        result += GetRandomUpperCase(charLen);
                        break;
                    case CodeType.Number | CodeType.UpperCase:
                        break;
                    default:
                        break;
                }
            }
            // Rounding up can overshoot: 3 groups of 2 give 6 characters, cut to 5, so the last
            // group loses one.
            if (result.Length > strLen) result = result.Substring(0, strLen);

            return result;
        }

        /// <summary>
        /// Each character is an independent uniform pick from the pool, with repeats allowed; the
        /// other three pools work the same way.
        /// </summary>
        private static string GetRandomNumber(int n)
        {
            string result = "";
            int number_len = ValidateImage.number.Length;
            for (int i = 0; i < n; i++)
            {
                int ran = rd.Next(0, number_len);
                result += ValidateImage.number[ran].ToString();
            }
            return result;
        }

        private static string GetRandomUpperCase(int n)
        {
            string result = "";
            int letter_len = ValidateImage.upperLetter.Length;
            for (int i = 0; i < n; i++)
            {
                int ran = rd.Next(0, letter_len);
                result += upperLetter[ran].ToString();
            }
            return result;
        }

        private static string GetRandomLowerCase(int n)
        {
            string result = "";
            int letter_len = ValidateImage.lowerLetter.Length;
            for (int i = 0; i < n; i++)
            {
                int iran = rd.Next(0, letter_len);
                result += lowerLetter[iran].ToString();
            }
            return result;
        }

        private static string GetRandomChinese(int n)
        {
            string result = "";
            int chineselen = chinese.Length;
            for (int i = 0; i < n; i++)
            {
                int ran = rd.Next(0, chineselen);
                result += chinese[ran].ToString();
            }
            return result;
        }

        /// <summary>
        /// 获取一个验证码的图片系列
        /// </summary>
        /// <param name="str">要绘制的验证码字符串</param>
        /// <param name="fontSize">字体大小（像素）</param>
        /// <returns>图片</returns>
        public static Image Get(string str, int fontSize)
        {
            // fontSize is an em size in pixels because of GraphicsUnit.Pixel.
            Font f = new Font("Arial", fontSize, FontStyle.Bold, GraphicsUnit.Pixel);
            //计算字符串图片尺寸
            Bitmap bit = new Bitmap(1, 1);
            Graphics gp = Graphics.FromImage(bit);
            // Measuring needs a Graphics object, so a throwaway 1×1 bitmap supplies one before the
            // real size is known.
            SizeF ssize = gp.MeasureString(str, f);
            gp.Dispose();
            bit.Dispose();
            //调整真正图片的尺寸 （增加10像素的宽度和4像素的高度）
            ssize.Width += 10;
            ssize.Height += 4;
            //开始真正的绘图
            bit = new Bitmap((int)ssize.Width, (int)ssize.Height);

            // The float size is truncated, e.g. a 60.4×18.2 measurement padded to 70.4×22.2
            // becomes a 70×22 bitmap.
            int iWidth = (int)ssize.Width;
            int iHeight = (int)ssize.Height;
            gp = Graphics.FromImage(bit);
            // The 90 degree angle runs the gradient top to bottom, from backBegin to backEnd.
            LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(0, 0, iWidth, iHeight), backBegin, backEnd, 90f);
            gp.FillRectangle(brush, 0, 0, iWidth, iHeight);
            brush.Dispose();
            //(5,2)的坐标是以往试验得出来的，就是让字符串能够在图片中间画出来
            gp.DrawString(str, f, Brushes.White, 5, 2);
            f.Dispose();
            gp.Save();
            gp.Dispose();
            // The caller owns the returned bitmap and must dispose it, as the response-writing Get
            // does with using.
            return bit;
        }

        /// <summary>
        /// 获取一个验证码：返回字符串和图片集
        /// </summary>
        /// <param name="codeType">随机字符的种类,如只需要数字以及小写的则设置为：codeType = ValidateImage.CodeType.Number | ValidateImage.CodeType.LowerCase</param>
        /// <param name="strLen">随机字符串的长度</param>
        /// <param name="str">验证码字符串</param>
        /// <returns>验证图片</returns>
        public static Image Get(CodeType codeType, int strLen, out string str, int fontSize)
        {
            // Raising the length to at least 1 means a non-zero length reaches GetStr.
            if (strLen < 1) strLen = 1;
            str = GetStr(codeType, strLen);
            return Get(str, fontSize);
        }

        public static Image GetNormal(out string str)
        {
            return Get(CodeType.Number | CodeType.UpperCase | CodeType.LowerCase, 5, out str, defaultSize);
        }

        public static Image GetSimp(out string str)
        {
            // Bypasses GetStr, drawing four characters from the number pool only.
            str = GetRandomNumber(4);
            return Get(str, defaultSize);
        }

        public static string Get(CodeType codeType, int strLen, int fontSize)
        {
            string ret = string.Empty;

            // Needs a current HttpContext; Clear discards output buffered so far, and the JPEG is
            // then written as the body.
            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            response.ContentType = "image/jpeg";

            using (Image image = Get(codeType, strLen, out ret, fontSize))
            {
                System.Drawing.Imaging.EncoderParameters encoderParams = new System.Drawing.Imaging.EncoderParameters(1);
                // Quality 100 is the highest JPEG encoder setting.
                encoderParams.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 100L);
                System.Drawing.Imaging.ImageCodecInfo imageCodecInfo = Thumbnail.GetCodecInfo("image/jpeg");
                image.Save(response.OutputStream, imageCodecInfo, encoderParams);
                encoderParams.Dispose();
            }
            // Only the code text comes back; the image has already gone into the response.
            return ret;
        }

        public static string GetSimp()
        {
            return Get(CodeType.Number, 4, defaultSize);
        }

        public static string GetNormal()
        {
            return Get(CodeType.Number | CodeType.UpperCase | CodeType.LowerCase, 5, defaultSize);
        }

        /// <summary>
        /// Draws integers from RandomNumberGenerator instead of a seeded generator.
        /// </summary>
        private sealed class SecureRandom
        {
            private readonly RandomNumberGenerator rng = RandomNumberGenerator.Create();

            public int Next(int minValue, int maxValue)
            {
                // An empty or reversed range returns minValue without drawing.
                if (maxValue <= minValue) return minValue;
                uint range = (uint)(maxValue - minValue);
                // limit is the largest multiple of range not above uint.MaxValue, and values at or
                // above it are redrawn so that value % range is uniform. For range 8,
                // uint.MaxValue % 8 is 7, limit is 4294967288, and each remainder covers exactly
                // 536870911 accepted values.
                uint limit = uint.MaxValue - uint.MaxValue % range;
                byte[] buffer = new byte[4];
                uint value;
                do
                {
                    rng.GetBytes(buffer);
                    value = BitConverter.ToUInt32(buffer, 0);
                } while (value >= limit);
                return (int)(minValue + value % range);
            }
        }

        /// <summary>
        /// Font size in pixels used by GetNormal and GetSimp.
        /// </summary>
        private static int defaultSize = 16;
        #region 字母和数字资源池
        /// <summary>
        /// Gradient colors, top and bottom, behind the white text.
        /// </summary>
        static Color backBegin = Color.FromArgb(32, 123, 201);
        static Color backEnd = Color.FromArgb(124, 184, 232);
        static SecureRandom rd = new SecureRandom();
        /// <summary>
        /// Pool for CodeType.Chinese; each character is equally likely.
        /// </summary>
        static string chinese = "的一是在不了有和人这中大为上个国我以要他工也能下过子说产种面而方后多定行学法所民得时来用们生到作地于出就分对成会可主发年动同经十三之进着等部度家电力里如水化高自二理起小物现实加量都两体制机当使点从业本去把性好应开它合还因由其些然前外天政四日那社义事平形相全表间样与关各重新线内数正心反你明看原又么利比或但质气第向道命此变条只没结解问意建月公无系军很情者最立代想已通并提直题党程展五果料象员革位入常文总次品式活设及管特件长求老头基资边流路级少图山统接知较将组见计别她手角期根论运农指几九区强放决西被干做必 战先回则任取据处队南给色光门即保治北造百规热领七海口东导器压志世金增争济阶油思术极交受联什认六共权收证改清己美再采转更单风切打白教速花带安场身车例真务具万每目至达走积示议声报斗完类八离华名确才科张信马节话米整空元况今集温传土许步群广石记需段研界拉林律叫且究观越织装影算低持音众书布复容儿须际商非验连断深难近矿千周委素技备半办青省列习响约支般史感劳便团往酸历市克何除消构府称太准精值号率族维划选标写存候毛亲快效斯院查江型眼王按格养易置派层片始却专状育厂京识适属圆包火住调满县局照参红细引听该铁价严";
        /// <summary>
        /// Pools for the number and letter kinds; each position is equally likely, so a character
        /// listed once has probability one over the pool length.
        /// </summary>
        static string number = "23456789";
        static string upperLetter = "ABCDEFGHJKMNPQRSTUVWXYZ";
        static string lowerLetter = "abcdefghjkmnpqrstuvwxyz";
        #endregion
    }
}

// 代替 KudySharp 框架的验证码图片生成（无包源提供）：只含项目调用到的成员，行为按调用方推定。
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;

namespace KudySharp.Utility.VerifyImage
{
    public class VerifyImageInfo
    {
        public string VerifyString { get; set; }
        public byte[] ImageData { get; set; }
        public string ContentType { get; set; }
    }

    /// <summary>A PNG picture of a random 4-character code (letters and digits that are hard to mix up).</summary>
    public static class VerifyImageGenerator
    {
        private const string Chars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
        private static readonly RandomNumberGenerator Rng = RandomNumberGenerator.Create();

        public static VerifyImageInfo Generate()
        {
            var code = new char[4];
            for (int i = 0; i < code.Length; i++)
                code[i] = Chars[Next(Chars.Length)];
            var text = new string(code);

            const int width = 100, height = 36;
            using (var bitmap = new Bitmap(width, height))
            using (var g = Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericSansSerif, 20, FontStyle.Bold, GraphicsUnit.Pixel))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.Clear(Color.White);

                for (int i = 0; i < 6; i++)
                {
                    using (var pen = new Pen(RandomColor(120, 220)))
                        g.DrawLine(pen, Next(width), Next(height), Next(width), Next(height));
                }

                for (int i = 0; i < text.Length; i++)
                {
                    using (var brush = new SolidBrush(RandomColor(0, 120)))
                    {
                        var state = g.Save();
                        g.TranslateTransform(8 + i * 22, 5 + Next(6));
                        g.RotateTransform(Next(31) - 15);
                        g.DrawString(text[i].ToString(), font, brush, 0, 0);
                        g.Restore(state);
                    }
                }

                for (int i = 0; i < 60; i++)
                    bitmap.SetPixel(Next(width), Next(height), RandomColor(0, 255));

                using (var stream = new MemoryStream())
                {
                    bitmap.Save(stream, ImageFormat.Png);
                    return new VerifyImageInfo { VerifyString = text, ImageData = stream.ToArray(), ContentType = "image/png" };
                }
            }
        }

        private static Color RandomColor(int min, int max)
        {
            return Color.FromArgb(min + Next(max - min), min + Next(max - min), min + Next(max - min));
        }

        private static int Next(int maxExclusive)
        {
            var bytes = new byte[4];
            lock (Rng)
                Rng.GetBytes(bytes);
            return (int)(BitConverter.ToUInt32(bytes, 0) % (uint)maxExclusive);
        }
    }
}

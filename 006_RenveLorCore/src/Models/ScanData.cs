using RenveLor.Core.Models.Canvas;
using RenveLor.Core.Services;
using System;

namespace RenveLor.Core.Models
{
    /// <summary>
    /// スキャン画像モデル
    /// </summary>
    public class ScanData
    {
        /// <summary>
        /// 画像バイナリ
        /// </summary>
        public byte[] ByteData { get; set; }
        /// <summary>
        /// 画像幅
        /// </summary>
        public int Width { get; set; }
        /// <summary>
        /// 画像高さ
        /// </summary>
        public int Height { get; set; }
        /// <summary>
        /// 解像度
        /// </summary>
        public Dpi Dpi { get; set; }
        /// <summary>
        /// X座標
        /// </summary>
        public int OffsetX { get; set; }
        /// <summary>
        /// Y座標
        /// </summary>
        public int OffsetY { get; set; }
        /// <summary>
        /// 画像名
        /// </summary>
        public string ImageName { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="base64data"></param>
        /// <param name="dpi"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="offsetX"></param>
        /// <param name="offsetY"></param>
        public ScanData(string base64data, int dpi, int width, int height, int offsetX, int offsetY)
        {
            // Throws if base64data is null or not valid Base64, so no instance is built from bad
            // data.
            this.ByteData = this.GetBinDataFromBase64(base64data);
            // The single dpi value is used for both axes.
            this.Dpi = new Dpi(dpi, dpi);
            this.Width = width;
            this.Height = height;
            this.OffsetX = offsetX;
            this.OffsetY = offsetY;
        }

        /// <summary>
        /// スキャン画像引渡しデータから変換を行う
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static ScanData ConvertFromScanDataXml(ScanDataXml xml) {
            return new ScanData(
                xml.ScanData,
                xml.Dpi,
                xml.Width,
                xml.Height,
                xml.OffsetX,
                xml.OffsetY
                );
        }

        /// <summary>
        /// Base64 から バイナリに変換
        /// </summary>
        /// <param name="base64str"></param>
        /// <returns></returns>
        private byte[] GetBinDataFromBase64(string base64str) {
            var SPLIT_MARK = ";base64,";

            // A data-URI header is optional. With the marker present, only the text after it is
            // decoded.
            var markIndex = base64str.IndexOf(SPLIT_MARK);

            // Example: for "data:image/png;base64,AAAA" the marker is at index 14, so decoding
            // starts at 14 + 8 = 22. Without a marker, the whole string is decoded.
            var binStartIndex = markIndex == -1 ? 0 : markIndex + SPLIT_MARK.Length;

            var binStr = base64str.Substring(binStartIndex);

            // Throws FormatException when the remaining text is not valid Base64.
            return Convert.FromBase64String(binStr);
        }
    }
}

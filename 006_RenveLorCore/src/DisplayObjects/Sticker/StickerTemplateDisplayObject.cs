/*
 * Wraps one sticker template record for display. The geometry, colour and image come straight from
 * the StickerTemplateData. Text, FontFamily and FontStyle are editable state, seeded from that
 * data in the constructor. TextActualWidth, TextBaseline, the offsets and TextStretch are
 * recomputed through IFontService on every read from that state and from FontSize. Each setter
 * raises change notifications for the computed properties it affects, so bound views re-read them.
 */
using RenveLor.Core.Models.Sticker;
using RenveLor.Core.Services;
using MvvmCross.Core.ViewModels;
using System;

namespace RenveLor.Core.DisplayObjects.Sticker
{
    public class StickerTemplateDisplayObject : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// Parses the raw line into a StickerTemplateData and then runs the data constructor, so
        /// both paths initialise the same way.
        /// </summary>
        public StickerTemplateDisplayObject(string line) : this(new StickerTemplateData(line))
        {

        }

        public StickerTemplateDisplayObject(StickerTemplateData data)
        {
            this.Data = data;
            this.Text = Data.Deftext;
            // The font service must be resolved before the two lines below, because both font
            // lookups go through it.
            fontService = CDI.Resolve<IFontService>();
            fontFamily = fontService.GetFontDisplayInfo(Data.Font); //初期フォントを記録する
            // Reads FontFamily, which returns the field set on the line above. The order of these
            // two lines matters: swapping them would pass a null family. Setting the fields
            // directly raises no change notifications during construction.
            fontStyle = fontService.GetDefaultFontTypeface(FontFamily.FontTypefaceInfoList); //初期フォントスタイルを記録する
        }

        /// <summary>フォントサイズなどのプロパティを無視し、内部に持つDataのCloneを返します。</summary>
        public StickerTemplateDisplayObject Clone()
        {
            // The new object shares the same Data and rebuilds Text and the fonts from it. Edited
            // Text, FontFamily, FontStyle and IsSelected are not carried over.
            return new StickerTemplateDisplayObject(Data);
        }

        /// <summary>
        /// Two templates count as equal when their file names match, whatever their text or font.
        /// The template argument must not be null, because its Data is read.
        /// </summary>
        public bool Equals(StickerTemplateDisplayObject template)
        {
            return Data.Filename == template.Data.Filename;
        }

        public override int GetHashCode()
        {
            // Hashes the same Filename that Equals compares, so equal templates give equal hashes.
            return Data.Filename.GetHashCode();
        }

        #region << Property >>
        /// <summary>Base64化された画像文字列が入っている StringData to string '.CSV'
        /// String type: Obtain the file name，Multiple the category No & extension. Ex. EC112.svg</summary>
        public string ImageData
        {
            get { return this.Data.ImageData; }
        }

        /// <summary>Font color Hexadecimal</summary>
        public string FontColor
        {
            get { return this.Data.Fontcolor; }
        }

        /// <summary>Category classification  0:Frame  1:One-point  2:Part(Border & decoration)  3:Others</summary>
        public StickerCategory Category
        {
            get { return this.Data.Image_category; }
        }

        /// <summary>Size on screen</summary>
        public double ImageWidth
        {
            get { return this.Data.Image_width; }
        }

        /// <summary>Size on screen</summary>
        public double ImageHeight
        {
            get { return this.Data.Image_height; }
        }

        /// <summary>X start of text(Bottom，left corner)</summary>
        public double TextX
        {
            get { return this.Data.Text_x; }
        }

        /// <summary>Y start of text(Bottom，left corner)</summary>
        public double TextY
        {
            get { return this.Data.Text_y; }
        }

        /// <summary>The angle of text</summary>
        public double TextAngle
        {
            get { return this.Data.Text_rotate; }
        }

        /// <summary>Width of text row</summary>
        public double TextWidth
        {
            get { return this.Data.Text_width; }
        }

        /// <summary>Height of text row</summary>
        public double TextHeight
        {
            get { return this.Data.Text_height; }
        }

        /// <summary>変換後データ。</summary>
        public string OutputData { get; set; }

        /// <summary> 画面描画時におけるX方向オフセット。文字列依存に注意 </summary>
        public double TextOffsetX
        {
            // Centres the text horizontally. For example, a rendered width of 80 gives an offset
            // of -40.
            get { return -TextActualWidth / 2; }
        }

        /// <summary> 画面描画時におけるY方向オフセット。文字列依存に注意 </summary>
        public double TextOffsetY
        {
            get { return -TextBaseline; }
        }

        /// <summary> フォントとサイズで文字列を描画した時の長さ </summary>
        public double TextActualWidth
        {
            get { return getTextActualWidth(); }
        }

        /// <summary> フォントとサイズでスケール無しのBoundingBox下端の高さ </summary>
        public double TextBaseline
        {
            get { return getTextBaseline(); }
        }

        /// <summary> 画面描画時におけるX方向伸縮率。 TextWidth / TextActualWidth </summary>
        public double TextStretch
        {
            // Shrinks the text when the rendered width is larger than the width allowed, and never
            // stretches it. For example, TextWidth 100 with an actual width of 125 gives 0.8, and
            // an actual width of 60 gives 100/100 = 1. If both widths are 0, the result is NaN.
            get { return TextWidth / Math.Max(TextWidth, TextActualWidth); }
        }

        private double getTextActualWidth()
        {
            return fontService.GetTextActualWidth(Text, FontFamily, FontStyle, FontSize);
        }

        private double getTextBaseline()
        {
            return fontService.GetTextBaseline(FontFamily, FontSize);
        }

        /// <summary> テキスト縦幅をフォントサイズとみなした時の単位変換値 </summary>
        public double FontSize
        {
            // Computed in doubles. For example, a TextHeight of 12 gives a FontSize of 16.
            get { return TextHeight * 4/ 3; }
        }

        private string text;
        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                RaisePropertyChanged(() => Text);
                // TextOffsetY is not raised here because the baseline depends only on the family
                // and the size, not on the text.
                RaisePropertyChanged(() => TextActualWidth);
                RaisePropertyChanged(() => TextOffsetX);
                RaisePropertyChanged(() => TextStretch);
            }
        }

        FontDisplayInfo fontFamily;
        public FontDisplayInfo FontFamily
        {
            get { return fontFamily; }
            set
            {
                fontFamily = value;
                RaisePropertyChanged(() => FontFamily);
                // Changing the family does not reset FontStyle, so the previous style stays paired
                // with the new family.
                RaisePropertyChanged(() => TextActualWidth);
                RaisePropertyChanged(() => TextOffsetX);
                // Only the family setter raises TextOffsetY, since the baseline is measured from
                // the family and the size alone.
                RaisePropertyChanged(() => TextOffsetY);
                RaisePropertyChanged(() => TextStretch);
            }
        }

        FontTypefaceInfo fontStyle;
        public FontTypefaceInfo FontStyle
        {
            get { return fontStyle; }
            set
            {
                fontStyle = value;
                RaisePropertyChanged(() => FontStyle);
                RaisePropertyChanged(() => TextActualWidth);
                RaisePropertyChanged(() => TextOffsetX);
                RaisePropertyChanged(() => TextStretch);
            }
        }

        private bool isSelected = false;
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // Raises a notification only on a real change, so setting the same value again is
                // silent.
                if (isSelected != value)
                {
                    isSelected = value;
                    RaisePropertyChanged(() => IsSelected);
                }
            }
        }
        #endregion

        public string GetTemplateFileName()
        {
            return Data.Filename;
        }

        #region member      
        /// <summary>
        /// Assigned once in the constructor and shared with any Clone.
        /// </summary>
        StickerTemplateData Data;
        IFontService fontService;
        #endregion
    }

}

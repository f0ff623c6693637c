/*
 * Shows a small floating panel of text lines beside the mouse pointer on the canvas. Each line is
 * a TextBlock paired with a function that produces its text, and every text is recomputed from
 * those functions whenever the panel is shown or moved. Show places the panel, Update moves it
 * with fresh text, and Remove takes it off the canvas. Show and Update do nothing unless IsVisible
 * is set.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ScanCanvas.Canvas;

namespace ScanCanvas.Selection
{
    public class ResizeToolTip : IResizeToolTip
    {
        CanvasContainer Canvas;
        ItemsControl ToolTip;
        /// <summary>
        /// Keys are the same TextBlocks held in ToolTip.Items, so Clear empties both together.
        /// </summary>
        Dictionary<TextBlock, Func<string>> texts;

        /// <summary>
        /// Gates only Show and Update; Remove runs regardless of this flag.
        /// </summary>
        public bool IsVisible { get; set; }

        long background = 0xFFFFD966;
        public long Background
        {
            get { return background; }
            // The setter applies the colour at once, so a panel already on the canvas changes too.
            set { background = value; ToolTip.Background = Util.ToBrush(Background); }
        }

        long foreground = 0xFFFFFFFF;
        public long Foreground
        {
            get { return foreground; }
            set
            {
                foreground = value;
                // Recolours existing blocks only; blocks added later read Foreground in AddText.
                foreach (var item in texts)
                    item.Key.Foreground = Util.ToBrush(Foreground);
            }
        }

        public ResizeToolTip(CanvasContainer canvas)
        {
            Canvas = canvas;
            texts = new Dictionary<TextBlock, Func<string>>();
            ToolTip = new ItemsControl();
            ToolTip.Background = Util.ToBrush(Background);
            ToolTip.Padding = new Thickness(8);
        }

        /// <summary>
        /// A quarter of the cursor size keeps the panel just off the pointer, e.g. a width of 32
        /// gives an offset of 8.
        /// </summary>
        double OffsetX => SystemParameters.CursorWidth / 4;
        double OffsetY => SystemParameters.CursorHeight / 4;
        double MouseX => Mouse.GetPosition(Canvas.Container).X;
        double MouseY => Mouse.GetPosition(Canvas.Container).Y;

        public void Clear()
        {
            texts.Clear();
            ToolTip.Items.Clear();
        }

        public void AddText(Func<string> text)
        {
            var block = new TextBlock()
            {
                HorizontalAlignment = HorizontalAlignment.Right,
                Foreground = Util.ToBrush(Foreground),
                Margin = new Thickness(2)
            };
            texts.Add(block, text);
            ToolTip.Items.Add(block);
            // Every function is called again here, not only the new one.
            UpdateText();
        }
        private void UpdateText()
        {
            foreach (var item in texts)
                item.Key.Text = item.Value();
        }

        public void Show()
        {
            if (IsVisible)
            {
                UpdateText();
                Canvas.AddShape(ToolTip, (MouseX + OffsetX), MouseY + OffsetY);
            }
        }

        public void Update()
        {
            if (IsVisible)
            {
                UpdateText();
                Canvas.MoveShape(ToolTip, (MouseX + OffsetX), MouseY + OffsetY);
            }
        }

        public void Remove()
        {
            Canvas.RemoveShape(ToolTip);
        }
    }
}

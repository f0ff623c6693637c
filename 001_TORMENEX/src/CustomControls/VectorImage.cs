/*
 * Shows a XAML drawing that it loads from an application resource named by the Source URI string,
 * and uses the parsed object as Content. When the loaded root is a Viewbox, the control copies its
 * own Width, Height and Stretch onto it at load time, when Source changes and when Stretch
 * changes. Any other kind of root is shown as it was loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;

namespace TORMENEX.CustomControls
{
    public class VectorImage : UserControl
    {
        static VectorImage()
        {
            SourceProperty = DependencyProperty.Register("Source", typeof(string), typeof(VectorImage), new PropertyMetadata(null, new PropertyChangedCallback(
                (o, e) =>
                {
                    try
                    {
                        if (e.NewValue != null)
                        {
                            // new Uri needs an absolute URI string. A bad URI, a missing resource
                            // or invalid XAML all throw, and the empty catch ignores the error, so
                            // the earlier Content stays in place.
                            using (Stream contentStream = Application.GetResourceStream(new Uri(e.NewValue.ToString())).Stream)
                            {
                                VectorImage vectorimage = o as VectorImage;
                                vectorimage.Content = XamlReader.Load(contentStream);
                                vectorimage.UpdateSizeAndStretch();
                            }
                        }
                        else
                        {
                            // A null Source removes the drawing.
                            UserControl vectorimage = o as UserControl;
                            vectorimage.Content = null;
                        }
                    }
                    catch
                    {

                    }
                })));
            // Stretch defaults to None, and each change is applied again to the current Viewbox.
            StretchProperty = DependencyProperty.Register("Stretch", typeof(Stretch), typeof(VectorImage), new PropertyMetadata(Stretch.None, new PropertyChangedCallback(
                (o, e) => ((VectorImage)o).UpdateSizeAndStretch())));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(VectorImage), new FrameworkPropertyMetadata(typeof(VectorImage)));
        }

        public static readonly DependencyProperty SourceProperty;

        public static readonly DependencyProperty StretchProperty;

        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public Stretch Stretch
        {
            get { return (Stretch)GetValue(StretchProperty); }
            set { SetValue(StretchProperty, value); }
        }


        public VectorImage()
        {
            // Loaded applies the size and stretch once more, in case the content was set before
            // the control was loaded.
            this.Loaded += VectorImage_Loaded;
        }

        private void VectorImage_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateSizeAndStretch();
        }

        private void UpdateSizeAndStretch()
        {
            // Width and Height are copied as they are, so an unset size (NaN) leaves the Viewbox
            // unsized as well.
            if ((this.Content as Viewbox) != null)
            {
                Viewbox viebox = (Viewbox)this.Content;
                viebox.Width = this.Width;
                viebox.Height = this.Height;
                viebox.Stretch = this.Stretch;
            }
        }

    }
}

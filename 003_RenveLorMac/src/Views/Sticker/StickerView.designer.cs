using Foundation;
using System.CodeDom.Compiler;

namespace RenveLor.Mac.Views.Sticker
{
	[Register ("StickerView")]
	partial class StickerView
	{
		void ReleaseDesignerOutlets ()
		{
		}
	}
}

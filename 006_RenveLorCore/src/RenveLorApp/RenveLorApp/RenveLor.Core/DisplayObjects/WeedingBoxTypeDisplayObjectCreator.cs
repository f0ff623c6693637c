/*
 * Builds the choices for the weeding box type, each paired with a localized label. The order shown
 * is Recursive, Offset, then Envelope, and unmatched values are labeled as Recursive.
 */
using System.Collections.ObjectModel;

using ScanCanvas.Figure;
using RenveLor.Core.Utils;
using RenveLor.Core.Models;
using RenveLor.Resources.Strings;

namespace RenveLor.Core.DisplayObjects
{
	public class WeedingBoxTypeDisplayObjectCreator : TORMENEX.Core.DisplayObject.PropertyDisplayObjectCreator<WeedBoxType>
	{
		protected override string GetDisplayName(WeedBoxType modelValue)
		{
			switch (modelValue) {
			// ENVELOPE is presented to the user under the fixed-size label.
			case WeedBoxType.ENVELOPE:
				return Resources.Strings.Resources.SELECTION_WEEDING_BOX_TYPE_FIXED_SIZE;
			case WeedBoxType.OFFSET:
				return Resources.Strings.Resources.SELECTION_WEEDING_BOX_TYPE_OFFSET;
			// RECURSIVE shares its branch with default, so any value not matched above gets this
			// label.
			case WeedBoxType.RECURSIVE:
			default:
				return Resources.Strings.Resources.SELECTION_WEEDING_RECRUSIVE;
			}
		}

		public override ObservableCollection<TORMENEX.Core.DisplayObject.PropertyDisplayObject<WeedBoxType>> CreatePropertyObservableCollection()
		{
			// This array sets the display order, which differs from the order of the switch cases
			// above.
			WeedBoxType[] selectValues = new WeedBoxType[] {
				WeedBoxType.RECURSIVE, WeedBoxType.OFFSET, WeedBoxType.ENVELOPE
			};
			return base.CreatePropertyObservableCollection(selectValues);
		}
	}
}

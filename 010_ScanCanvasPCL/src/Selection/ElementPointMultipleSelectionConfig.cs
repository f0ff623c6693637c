/*
 * Holds the modifier-key combinations that enable multiple point selection and tests a keyboard
 * against them. A combination matches when every key it requires is held; extra held keys do not
 * block the match.
 */
using System.Collections.Generic;
using System.Linq;

namespace ScanCanvas.Selection
{
	public class ElementPointMultipleSelectionConfig
	{
        public HashSet<InputDevices.ModifierKeyCombination> CombinationList { get; } = new HashSet<InputDevices.ModifierKeyCombination>();

        public bool IsKeyPushed(IKeyboardDevice device)
        {
            // Returns false when no combination is registered.
            return CombinationList.Any(key => IsKeyPushed(device, key));
        }

		static bool IsKeyPushed(IKeyboardDevice device, InputDevices.ModifierKeyCombination key)
        {
            if (key.Alt && !device.Alt)
            {
                return false;
            }
            if (key.Command && !device.Command)
            {
                return false;
            }
            if (key.Control && !device.Control)
            {
                return false;
            }
            if (key.Shift && !device.Shift)
            {
                return false;
            }
            return true;
        }

		public void Register(InputDevices.ModifierKeyCombination key)
        {
            // The list is a set, so registering a combination equal to one already present has no
            // effect.
            CombinationList.Add(key);
        }
	}
}

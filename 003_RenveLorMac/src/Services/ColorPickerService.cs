/*
 * Meets the color picker interface without showing anything: it always reports no selection and a
 * zero color.
 */
using RenveLor.Core.Services;

namespace RenveLor.Mac.Services
{
    class ColorPickerService : IColorPickerService
    {
        public bool ShowColorPicker(out uint valueARGB, uint intialARGB)
        {
            valueARGB = 0x00000000;
            return false;
        }
    }
}

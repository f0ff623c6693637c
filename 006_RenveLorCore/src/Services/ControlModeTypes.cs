/*
 * Five control modes. The upper-case aliases share their values, and ARTBOARD equals EditArea.
 */
namespace RenveLor.Core.Services
{
    public enum ControlModeTypes
    {
        Property,
        Edit,
        Rhinestone,
        Layer,
        EditArea,

        PROPERTY = Property, EDIT = Edit, RHINESTONE = Rhinestone, LAYER = Layer, ARTBOARD = EditArea,
    }
}

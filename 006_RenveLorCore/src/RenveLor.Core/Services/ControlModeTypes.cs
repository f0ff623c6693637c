namespace RenveLor.Core.Services
{
    public enum ControlModeTypes
    {
        Property,
        Edit,
        Rhinestone,
        Layer,
        EditArea,
    }
}

namespace RenveLor.Core.Services
{
    public enum CursorKind
    {
        Arrow,
        Select,
        Move,
        MovePoint,
        SizeNESW,
        SizeNS,
        SizeNWSE,
        SizeWE,
        Wait,
        Rotate,
        HandOpen,
        HandClose,
        ZoomPlus,
        ZoomMinus,
        InputText,
        InputPath,
        InputFreehand,
        InputRhinestone,
        IncreaseStroke,
        ReduceStroke,
        Erase,
    }
}

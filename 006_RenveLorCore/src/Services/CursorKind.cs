/*
 * Cursor shapes are numbered 0 to 20 in declaration order. Every member after Erase is an alias
 * that shares an earlier value. Aliases compare equal, and ToString on a shared value may return
 * any of its names.
 */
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
        /// <summary>
        /// Aliases point at members, not at numbers. Inserting a new shape before Erase renumbers
        /// the later shapes, and the aliases follow them.
        /// </summary>
        Normal = Arrow, Text = InputText, SizeNeSw = SizeNESW, SizeNs = SizeNS, SizeNwSe = SizeNWSE, SizeWe = SizeWE, MovelayoutImage = Move, RotateHandle = Rotate, Hand = HandOpen, SelectHand = HandClose, ZoomIn = ZoomPlus, ZoomOut = ZoomMinus, Path = InputPath, Freehand = InputFreehand, PathRhinestone = InputRhinestone, QuickModeWeedingIncreaseCursor = IncreaseStroke, QuickModeWeedingReduceCursor = ReduceStroke, QuickModeWeedingEraseCursor = Erase,
        Default = Arrow, ArrowTip = Select, SelectMove = Move, SelectMoveControlPoint = MovePoint,
        ArrowNeSw = SizeNESW, ArrowN_S = SizeNS, ArrowNwSe = SizeNWSE, ArrowE_W = SizeWE, Busy = Wait,
        Hand_Clicked = HandClose, FreeHand = InputFreehand, EraseStroke = Erase,
    }
}

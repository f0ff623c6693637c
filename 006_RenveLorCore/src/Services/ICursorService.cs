using ScanCanvas;

namespace RenveLor.Core.Services
{
    /// <summary>
    /// Cursor Service Interface
    /// </summary>
    public interface ICursorService
    {

        /// <summary>
        /// Save User Intent CursorKind To the CursorDictionary. Also this CursorKind is used as the CursorKind of "Tool IsActive=true".  
        /// </summary>
        /// <typeparam name="T">Enum Type.UserInteraction. Ex. UserInteraction.RightCtrlKeyDown.</typeparam>
        /// <param name="key"></param>
        /// <param name="cursorKind"></param>
        void RegisterUserCursor<T>(T key, CursorKind cursorKind);

        /// <summary>
        /// Save CursorKind To the CursorDictionary. Also this CursorKind is used as the CursorKind of " Tool.Mode=state IsActive=true  ".
        /// </summary>
        /// <param name="tool"></param>
        /// <param name="state"></param>
        /// <param name="cursorKind"></param>
        void RegisterToolModeCursor(IToolBase tool, int state, CursorKind cursorKind);
    }
}

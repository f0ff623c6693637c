/*
 * Error notification, id 1700, that hands a FreeFormRhinestoneError to receivers as its Param.
 */
using ScanCanvas.Figure;

namespace ScanCanvas.Messages
{
    /// <summary>
    /// Generic over the error payload type; the message type is always Normal and the result is an
    /// unused int.
    /// </summary>
    public class ErrorMessage_Base<T> : ScanCanvas.Messages.SCMessageNoResult<T>
    {
        public ErrorMessage_Base(int id, T param)
            : base(id, param, Messages.SCMessageBase.MessageType.Normal) { }
    }

    public class ErrorMessage_Perforating : ErrorMessage_Base<FreeFormRhinestoneError>
    {
        public ErrorMessage_Perforating(FreeFormRhinestoneError param)
            : base(1700, param) { }
        }
}

using System.Collections.Generic;
using ScanCanvas.Canvas;


namespace ScanCanvas.Messages
{
    /// <summary>
    /// A base message for creating a collection of objects given ScanCanvas application specific
    /// schema objects.
    /// </summary>
    /// <typeparam name="T">The type of ScanCanvas object message that we want to create a collection of.</typeparam>
    public class SCObjectsMessage_Base<T> : SCMessageNoResult<IList<T>> where T: SCObjectMessage_Base
    {
        /// <summary>
        /// Creates an SCObjectsMessage_Base.
        /// </summary>
        /// <param name="id">The id of the message.</param>
        /// <param name="param">The list of param list of ScanCanvas application specific schema objects.</param>
        /// <param name="type">The type of the message.</param>
        protected SCObjectsMessage_Base(int id, IList<T> param, SCMessageBase.MessageType type)
            : base(id, param, type)
        {
        }
    }
}

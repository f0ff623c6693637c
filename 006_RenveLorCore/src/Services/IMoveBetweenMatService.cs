/*
 * Starts moving a list of canvas objects between mats; only the start is exposed.
 */
using System.Collections.Generic;
using ScanCanvas;

namespace RenveLor.Core.Services
{
    /// <summary>
    /// Mat間移動を実現するサービス
    /// </summary>
    public interface IMoveBetweenMatService
    {
        void MoveStart(IList<IScanCanvasObject> scanCanvasObjectList);
    }
}

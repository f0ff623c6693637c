using System.Collections.Generic;

namespace RenveLor.Core.Services
{
    /// <summary>
    /// ILinePatternService Interface
    /// </summary>
    public interface ILinePatternService
    {
        /// <summary>
        /// Get Default Values of LinePatternDisplayInfo
        /// </summary>
        List<LinePatternDisplayInfo> GetLinePatternDisplayInfoList();
    }
}

/*
 * Exposes several SCObjectMessage_Base items as a single enumerable.
 */
using System.Collections.Generic;

namespace ScanCanvas.Messages
{
	public interface ISCObjectsInSameGroupMessage
	{
		IEnumerable<SCObjectMessage_Base> Messages { get; }
	}
}

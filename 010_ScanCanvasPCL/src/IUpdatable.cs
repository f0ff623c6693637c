/*
 * Elements is a HashSet, so adding point twice, or point and SIZE, keeps a single entry.
 */
using System.Collections.Generic;

namespace ScanCanvas
{
	public interface IUpdatable
	{
		HashSet<UpdateElement> Elements { get; }
		void AddElement(UpdateElement Elem);
		void RemoveElement(UpdateElement Elem);
		void ClearElement();
	}
}

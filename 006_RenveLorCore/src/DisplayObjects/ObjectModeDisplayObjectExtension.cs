/*
 * Returns the first display object in the sequence whose Type matches the given type, or the
 * default value when none matches.
 */
using System.Collections.Generic;
using System.Linq;

using RenveLor.Core.Services;

namespace RenveLor.Core.DisplayObjects
{
	public static class ObjectModeDisplayObjectExtension
    {
        public static ObjectModeDisplayObject Find(this IEnumerable<ObjectModeDisplayObject> list, ObjectTypes type)
        {
            return list.FirstOrDefault(e => e.Type == type);
        } 

    }
}

/*
 * Declares the two grouping modes, Group and Attach.
 */
using TORMENEX.Core.DisplayObject;

namespace RenveLor.Core.DisplayObjects
{
	public enum GroupType
	{
		Group, Attach
	}

}

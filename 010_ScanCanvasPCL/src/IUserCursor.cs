/*
 * Cursors are keyed by a generic name, and Assign passes force as false when it is omitted.
 */
namespace ScanCanvas
{
	public interface IUserCursor
	{
		bool Registered<T>(T name);
		bool Register<T>(T name, object cursor);
		bool Unregister<T>(T name);
		bool Assign<T>(T name, object target, bool force = false);
		void Unassign(object target);
		void SetGlobal<T>(T name);
		object GetCursor<T>(T name);
	}
}

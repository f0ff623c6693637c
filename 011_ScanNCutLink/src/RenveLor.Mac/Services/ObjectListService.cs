using RenveLor.Core.Services;

namespace RenveLor.Mac.Services
{
	/// <summary>
	/// Mac向けのオブジェクトリストサービスクラス
	/// </summary>
	public class ObjectListService : ObjectListServiceBase, IObjectListService
	{
	}
}

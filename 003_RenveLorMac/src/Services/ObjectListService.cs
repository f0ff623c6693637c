/*
 * Mac IObjectListService that relies entirely on ObjectListServiceBase.
 */
using RenveLor.Core.Services;
using MvvmCross;
using MvvmCross.Commands;

namespace RenveLor.Mac.Services
{
    public class ObjectListService : ObjectListServiceBase, IObjectListService
    {
        public ObjectListService()
        {
        }
    }
}

/*
 * Exposes the shared ObjectListServiceBase behavior through IObjectListService, adding no members
 * of its own.
 */
using RenveLor.Core.Services;

namespace RenveLor.Wpf.Services
{
    public class ObjectListService : ObjectListServiceBase, IObjectListService
    {

    }
}

/*
 * Registers each implementation under every service type paired with it in the shared container.
 */
using System.Collections.Generic;
using MvvmCross.Platform.IoC;
using Unity;

namespace RenveLor.Core
{
    public partial class CDI
    {
        /// <summary>
        /// 型を実装しているインターフェースで登録します（AppDelegateが *Service クラスをまとめて登録する）
        /// </summary>
        public static void RegisterTypes(IEnumerable<MvxTypeExtensions.ServiceTypeAndImplementationTypePair> pairs)
        {
            foreach (var pair in pairs)
            {
                foreach (var serviceType in pair.ServiceTypes)
                {
                    // Unity keeps the last mapping for a service type and, with no lifetime
                    // manager, builds a new instance per resolve.
                    GetInstance().Container.RegisterType(serviceType, pair.ImplementationType);
                }
            }
        }
    }
}

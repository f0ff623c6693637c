// Stands in for MvvmCross (not served here): set.Bind(target)...; set.Apply() applies each binding not yet applied.
using System.Collections.Generic;

namespace MvvmCross.Binding.BindingContext
{
    public class MvxFluentBindingDescriptionSet<TOwningTarget, TSource>
        where TOwningTarget : class, IMvxBindingContextOwner
    {
        private readonly IMvxBindingContext context;
        private readonly List<IMvxApplicable> descriptions = new List<IMvxApplicable>();

        public MvxFluentBindingDescriptionSet(IMvxBindingContext context)
        {
            this.context = context;
        }

        public MvxFluentBindingDescription<TChildTarget, TSource> Bind<TChildTarget>(TChildTarget childTarget)
            where TChildTarget : class
        {
            var description = new MvxFluentBindingDescription<TChildTarget, TSource>(context, childTarget);
            descriptions.Add(description);
            return description;
        }

        public void Apply()
        {
            descriptions.ForEach(d => d.Apply());
            descriptions.Clear();
        }
    }
}

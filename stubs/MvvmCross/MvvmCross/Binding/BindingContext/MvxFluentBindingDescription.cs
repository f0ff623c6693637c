// Stands in for MvvmCross (not served here): .For(target property or event).To(source path).WithConversion(...).
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using MvvmCross.Binding.Binders;
using MvvmCross.Platform.Converters;

namespace MvvmCross.Binding.BindingContext
{
    public interface IMvxApplicable
    {
        void Apply();
    }

    public class MvxFluentBindingDescription<TTarget, TSource> : IMvxApplicable
        where TTarget : class
    {
        private readonly IMvxBindingContext context;
        private readonly TTarget target;
        private string targetName;
        private string sourcePath;
        private IMvxValueConverter converter;
        private object converterParameter;
        private bool applied;

        public MvxFluentBindingDescription(IMvxBindingContext context, TTarget target)
        {
            this.context = context;
            this.target = target;
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(string targetPropertyName)
        {
            targetName = targetPropertyName;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetProperty)
        {
            return For(PathOf(targetProperty));
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(string sourcePropertyPath)
        {
            sourcePath = sourcePropertyPath;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourceProperty)
        {
            return To(PathOf(sourceProperty));
        }

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(IMvxValueConverter valueConverter, object parameter = null)
        {
            converter = valueConverter;
            converterParameter = parameter;
            return this;
        }

        public void Apply()
        {
            if (applied)
            {
                return;
            }
            applied = true;
            var binding = MvxBinder.Bind(context.DataContext, target, targetName, sourcePath, converter, converterParameter);
            if (binding != null)
            {
                context.RegisterBinding(binding);
            }
        }

        // v => v.A.B  ->  "A.B"
        private static string PathOf(LambdaExpression expression)
        {
            var names = new List<string>();
            var body = expression.Body;
            while (body is UnaryExpression unary)
            {
                body = unary.Operand;
            }
            // Only a chain of member accesses is read. An indexer or method call ends it, so v =>
            // v.Items[0].Name gives "Name", whereas MvvmCross's expression parser keeps indexers
            // as path steps.
            for (var member = body as MemberExpression; member != null; member = member.Expression as MemberExpression)
            {
                names.Insert(0, member.Member.Name);
            }
            if (names.Count == 0)
            {
                throw new ArgumentException("Expected a property path like v => v.Property", "expression");
            }
            return string.Join(".", names);
        }
    }
}

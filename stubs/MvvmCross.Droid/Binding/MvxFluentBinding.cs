// Stand-in for MvvmCross's fluent binding API (CreateBindingSet, Bind().For().To(), Apply): bindings added to the owner's binding context.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace MvvmCross.Binding.BindingContext
{
    public static class MvxBindingContextOwnerFluentExtensions
    {
        public static MvxFluentBindingDescriptionSet<TOwner, TSource> CreateBindingSet<TOwner, TSource>(this TOwner owner)
            where TOwner : class, IMvxBindingContextOwner
        {
            return new MvxFluentBindingDescriptionSet<TOwner, TSource>(owner);
        }
    }

    public class MvxFluentBindingDescriptionSet<TOwner, TSource> where TOwner : class, IMvxBindingContextOwner
    {
        private readonly TOwner _owner;
        private readonly List<(object Target, MvxBindingDescription Description)> _bindings = new List<(object, MvxBindingDescription)>();

        public MvxFluentBindingDescriptionSet(TOwner owner)
        {
            _owner = owner;
        }

        public MvxFluentBindingDescription<TTarget, TSource> Bind<TTarget>(TTarget target) where TTarget : class
        {
            var description = new MvxBindingDescription();
            _bindings.Add((target, description));
            return new MvxFluentBindingDescription<TTarget, TSource>(description);
        }

        /// <summary>Adds the bindings to the owner's binding context (each takes its current data context at once).</summary>
        public void Apply()
        {
            var context = (MvxBindingContext)_owner.BindingContext;
            foreach (var (target, description) in _bindings)
            {
                context.Add(new MvxBinding(target, description));
            }
            _bindings.Clear();
        }
    }

    public class MvxFluentBindingDescription<TTarget, TSource> where TTarget : class
    {
        private readonly MvxBindingDescription _description;

        internal MvxFluentBindingDescription(MvxBindingDescription description)
        {
            _description = description;
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(string targetPropertyName)
        {
            _description.TargetName = targetPropertyName;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetProperty)
        {
            return For(PathOf(targetProperty.Body));
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(string sourcePath)
        {
            _description.SourcePath = sourcePath;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourceProperty)
        {
            return To(PathOf(sourceProperty.Body));
        }

        /// <summary>"A.B.C" from x => x.A.B.C (boxing conversions skipped).</summary>
        private static string PathOf(Expression expression)
        {
            var names = new List<string>();
            while (true)
            {
                switch (expression)
                {
                    case UnaryExpression unary when unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked:
                        expression = unary.Operand;
                        continue;
                    case MemberExpression member:
                        names.Insert(0, member.Member.Name);
                        expression = member.Expression;
                        continue;
                    case ParameterExpression _:
                        return string.Join(".", names);
                    default:
                        // Anything other than member access and conversions, such as an indexer x
                        // => x.Items[0] or a method call, throws here, while MvvmCross's own
                        // property expression parser also accepts indexers.
                        throw new ArgumentException("Binding expressions must be property paths: " + expression);
                }
            }
        }
    }
}

// Stand-in for Ninject (the DI container): a kernel with method bindings, optional singleton scope, and modules;
// disposing the kernel disposes the singletons it created.
using System;
using System.Collections.Concurrent;
using System.Threading;
using Ninject.Activation;
using Ninject.Modules;
using Ninject.Syntax;

namespace Ninject
{
    public interface IKernel : IDisposable
    {
        IBindingToSyntax<T> Bind<T>();
        T Get<T>();
    }

    public class StandardKernel : IKernel
    {
        private readonly ConcurrentDictionary<Type, object> bindings = new();

        public StandardKernel(params NinjectModule[] modules)
        {
            foreach (var module in modules)
            {
                module.Kernel = this;
                module.Load();
            }
        }

        public IBindingToSyntax<T> Bind<T>()
        {
            var binding = new Binding<T>();
            // A second Bind for the same type replaces the first here, while Ninject keeps both
            // bindings and Get then throws for more than one matching binding.
            bindings[typeof(T)] = binding;
            return binding;
        }

        /// <summary>
        /// A type with no binding throws InvalidOperationException here, while Ninject's
        /// StandardKernel self-binds a concrete class and throws ActivationException only when it
        /// cannot resolve the type.
        /// </summary>
        public T Get<T>() => bindings.TryGetValue(typeof(T), out var binding)
            ? ((Binding<T>)binding).Resolve()
            : throw new InvalidOperationException($"Error activating {typeof(T).Name}: no binding is available.");

        public void Dispose()
        {
            foreach (var binding in bindings.Values)
            {
                ((IDisposable)binding).Dispose();
            }
        }

        private sealed class Binding<T> : IBindingToSyntax<T>, IBindingInSyntax<T>, IContext, IDisposable
        {
            private Func<IContext, T> method;
            private Lazy<T> single;

            public IBindingInSyntax<T> ToMethod(Func<IContext, T> method)
            {
                this.method = method;
                return this;
            }

            // PublicationOnly: a failed creation is tried again on the next Get.
            public void InSingletonScope() => single = new Lazy<T>(() => method(this), LazyThreadSafetyMode.PublicationOnly);

            public T Resolve() => single != null ? single.Value : method(this);

            public void Dispose()
            {
                if (single?.IsValueCreated == true)
                {
                    (single.Value as IDisposable)?.Dispose();
                }
            }
        }
    }
}

namespace Ninject.Modules
{
    public abstract class NinjectModule : IDisposable
    {
        public IKernel Kernel { get; internal set; }

        public abstract void Load();

        public IBindingToSyntax<T> Bind<T>() => Kernel.Bind<T>();

        public void Dispose() => Kernel = null;
    }
}

namespace Ninject.Activation
{
    public interface IContext
    {
    }
}

namespace Ninject.Syntax
{
    public interface IBindingToSyntax<T>
    {
        IBindingInSyntax<T> ToMethod(Func<IContext, T> method);
    }

    public interface IBindingInSyntax<T>
    {
        void InSingletonScope();
    }
}

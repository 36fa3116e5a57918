// Stand-in for Ninject (the DI container): a kernel with method bindings, optional singleton scope, and modules.
using System;
using System.Collections.Generic;
using Ninject.Activation;
using Ninject.Modules;
using Ninject.Syntax;

namespace Ninject
{
    /// <summary>
    /// Ядро контейнера: привязки типов и получение экземпляров.
    /// </summary>
    public interface IKernel
    {
        IBindingToSyntax<T> Bind<T>();

        /// <summary>
        /// Экземпляр по привязке; нет привязки — <see cref="InvalidOperationException"/>.
        /// </summary>
        T Get<T>();
    }

    /// <summary>
    /// Ядро, загружающее переданные модули.
    /// </summary>
    public class StandardKernel : IKernel
    {
        private readonly Dictionary<Type, object> bindings = new Dictionary<Type, object>();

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
            lock (bindings)
            {
                bindings[typeof(T)] = binding;
            }
            return binding;
        }

        public T Get<T>()
        {
            object binding;
            lock (bindings)
            {
                bindings.TryGetValue(typeof(T), out binding);
            }
            if (binding == null)
            {
                throw new InvalidOperationException($"Error activating {typeof(T).Name}: no binding is available.");
            }
            return ((Binding<T>)binding).Resolve(new Context());
        }

        private sealed class Context : IContext
        {
        }

        private sealed class Binding<T> : IBindingToSyntax<T>, IBindingInSyntax<T>
        {
            private Func<IContext, T> method;
            private bool singleton;
            private bool created;
            private T instance;

            public IBindingInSyntax<T> ToMethod(Func<IContext, T> method)
            {
                this.method = method;
                return this;
            }

            public void InSingletonScope() => singleton = true;

            public T Resolve(IContext context)
            {
                if (method == null)
                {
                    throw new InvalidOperationException($"Error activating {typeof(T).Name}: the binding has no target.");
                }
                if (!singleton)
                {
                    return method(context);
                }
                lock (this)
                {
                    if (!created)
                    {
                        instance = method(context);
                        created = true;
                    }
                    return instance;
                }
            }
        }
    }
}

namespace Ninject.Modules
{
    /// <summary>
    /// Модуль привязок; ядро задаёт <see cref="Kernel"/> и вызывает <see cref="Load"/>.
    /// </summary>
    public abstract class NinjectModule : IDisposable
    {
        public IKernel Kernel { get; internal set; }

        public abstract void Load();

        public IBindingToSyntax<T> Bind<T>() => Kernel.Bind<T>();

        public void Dispose()
        {
            Kernel = null;
        }
    }
}

namespace Ninject.Activation
{
    /// <summary>
    /// Контекст активации, передаётся в метод привязки.
    /// </summary>
    public interface IContext
    {
    }
}

namespace Ninject.Syntax
{
    /// <summary>
    /// Привязка: к чему.
    /// </summary>
    public interface IBindingToSyntax<T>
    {
        IBindingInSyntax<T> ToMethod(Func<IContext, T> method);
    }

    /// <summary>
    /// Привязка: в какой области.
    /// </summary>
    public interface IBindingInSyntax<T>
    {
        void InSingletonScope();
    }
}

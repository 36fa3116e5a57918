/*
 * Keeps a Ninject kernel built from the module given to the constructor, so the kernel is ready
 * once construction ends. ResetModule rebuilds it from that stored module, and SetModule builds it
 * from another module while keeping the stored one for later resets.
 */
using System;
using Ninject;
using Ninject.Modules;

namespace SailPlayPlugin.App.DependencyInjection.Controllers;

public class NinjectController : IDisposable
{
    private readonly NinjectModule Module;
    public IKernel Kernel { get; private set; } = null!;

    public NinjectController(NinjectModule module)
    {
        Module = module;
        ResetModule();
    }

    public void ResetModule()
    {
        Kernel = new StandardKernel(Module);
    }

    public void SetModule(NinjectModule ninjectModule)
    {
        Kernel = new StandardKernel(ninjectModule);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The finalizer passes false, so the module and kernel are released only by an explicit
    /// Dispose call.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            Module?.Dispose();
            Kernel?.Dispose();
        }
    }

    ~NinjectController()
    {
        Dispose(false);
    }
}

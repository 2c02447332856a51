/*
 * Teardown contracts: IDestructible exposes Destroy. IDestroyPublisher adds ListenForDestroy, so
 * other code can register an Action for that teardown; because it extends IDestructible, every
 * publisher is also destroyable.
 */
using System;
using System.Runtime.CompilerServices;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.Util;

namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

public interface IDestroyPublisher : IDestructible
{
    void ListenForDestroy(Action listener);
}

public interface IDestructible
{
    void Destroy();
}

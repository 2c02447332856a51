/*
 * Defines the callback shape that copy menu items use to navigate.
 */
using System;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Entity
{
    public delegate void EntityCopyMenuNavigator(string targetFormName, Func<string> targetFormIdFunc);
}

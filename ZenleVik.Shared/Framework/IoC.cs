/*
 * A static service locator over an Autofac container: Initialise stores the container at startup,
 * and GetInstance resolves by type, or by named registration when a contract name is given.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using Autofac;

namespace ZenleVik.Shared.Framework
{
    public static class IoC
    {
        private static readonly Dictionary<Type, object> specificInstances = new Dictionary<Type, object>();
        private static IContainer container;

        public static void Initialise(IContainer container)
        {
            IoC.container = container;
        }

        public static T GetInstance<T>(string contractName = null)
        {
            // Calling this before Initialise fails, since container is still null.
            return contractName == null ? container.Resolve<T>() : container.ResolveNamed<T>(contractName);
        }

        public static void Compose(object objectToCompose)
        {
        }
    }
}

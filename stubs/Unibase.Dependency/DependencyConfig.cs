// Stand-in for the Bizgaze/Unibase platform: the dependency container, handing on to Microsoft.Extensions.DependencyInjection.
using System;
using Microsoft.Extensions.DependencyInjection;

namespace Unibase.Dependency
{
    public interface IDependencyProvider
    {
        void BuildContainer(IUnibaseContainer container);
    }

    public interface IUnibaseContainer
    {
        void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom;
        void RegisterType(Type from, Type to);
    }

    public class UnibaseContainer : IUnibaseContainer
    {
        public IServiceCollection Services { get; } = new ServiceCollection();

        public void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom => Services.AddTransient<TFrom, TTo>();

        public void RegisterType(Type from, Type to) => Services.AddTransient(from, to);
    }

    public static class DependencyConfig
    {
        private static IServiceProvider _provider;

        public static void Build(params IDependencyProvider[] providers)
        {
            var container = new UnibaseContainer();
            foreach (var provider in providers)
                provider.BuildContainer(container);
            _provider = container.Services.BuildServiceProvider();
        }

        public static T Resolve<T>() => _provider.GetRequiredService<T>();
    }
}

// Stand-in for the host's object factory: Resolve<T>() creates, with its parameterless
// constructor, the class that a [FactoryProductionTarget(typeof(T))] names, from the assemblies
// in the application's folder.
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Framework.Dependencies
{
    [AttributeUsage(AttributeTargets.Class)]
    public class FactoryProductionTargetAttribute : Attribute
    {
        public FactoryProductionTargetAttribute(Type targetType)
        {
            TargetType = targetType;
        }

        public Type TargetType { get; }
    }

    public static class ObjectFactory
    {
        public static T Resolve<T>()
        {
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            foreach (var file in Directory.GetFiles(folder, "*.dll").Concat(Directory.GetFiles(folder, "*.exe")))
            {
                Assembly assembly;
                try
                {
                    // Load by name, so an assembly already loaded is the one searched.
                    assembly = Assembly.Load(AssemblyName.GetAssemblyName(file));
                }
                catch (BadImageFormatException)
                {
                    continue;
                }

                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }

                var product = types.FirstOrDefault(t => t.GetCustomAttributes<FactoryProductionTargetAttribute>(false).Any(a => a.TargetType == typeof(T)));
                if (product != null)
                {
                    return (T)Activator.CreateInstance(product);
                }
            }

            throw new InvalidOperationException("No factory production target for " + typeof(T).FullName + ".");
        }
    }
}

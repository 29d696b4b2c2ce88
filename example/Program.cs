// The short host: does the web application's part and no more. It signs in the user from its
// settings, resolves the provider with ObjectFactory as the web application does, converts each
// argument from JSON to its parameter's type (an IWebUser parameter gets the signed-in user),
// calls the method and prints the result as indented JSON.
using System;
using System.Configuration;
using System.Linq;
using System.Reflection;
using Framework.Dependencies;
using Framework.Web.Types.Authorization;
using Newtonsoft.Json;

namespace Garnovex.Alarms.Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: Example.exe <interface> <method> [argument-json ...]");
                return 2;
            }

            AuthorizationSupport.CurrentUser = new WebUser { FullyQualifiedName = ConfigurationManager.AppSettings["UserName"] };
            try
            {
                var contract = typeof(ObjectFactory).Assembly.GetTypes().Single(t => t.IsInterface && t.Name == args[0]);
                var provider = typeof(ObjectFactory).GetMethod("Resolve").MakeGenericMethod(contract).Invoke(null, null);
                var method = contract.GetMethods().Single(m => m.Name == args[1]
                    && m.GetParameters().Count(p => p.ParameterType != typeof(IWebUser)) == args.Length - 2);

                var next = 2;
                var values = method.GetParameters()
                    .Select(p => p.ParameterType == typeof(IWebUser) ? AuthorizationSupport.CurrentUser : JsonConvert.DeserializeObject(args[next++], p.ParameterType))
                    .ToArray();
                var result = method.Invoke(provider, values);
                Console.WriteLine(JsonConvert.SerializeObject(result, Formatting.Indented));
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine((e as TargetInvocationException)?.InnerException?.Message ?? e.Message);
                return 1;
            }
        }
    }
}

/*
 * Marked as the factory production target for IWebBurstDataProvider, it answers every burst query
 * with a new empty list, whatever the filter holds, including null.
 */
using System.Collections.Generic;
using System.Linq;

using Framework.Dependencies;

using Generic.Alarms.Types.Bursts;
using Generic.Alarms.Types.Filters;

namespace Garnovex.Alarms.Types.Bursts
{
    [FactoryProductionTarget(typeof(IWebBurstDataProvider))]
    public class WebBurstDataProvider : IWebBurstDataProvider
    {
        public IReadOnlyCollection<IBurstDisplay> GetBursts(BurstFilter filter)
        {
            return Enumerable.Empty<IBurstDisplay>().ToList();
        }
    }
}

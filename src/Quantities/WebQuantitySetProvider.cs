using System.Collections.Generic;
using Framework.Dependencies;
using Generic.Alarms.Types.QuantitySets;

namespace Garnovex.Alarms.Types.Quantities
{
    /// <summary>
    /// Represents a quantity supported by the framework
    /// </summary>
    public class Quantity : IQuantity
    {
        /// <summary>
        /// Friendly display name of the quantity
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Quantity id
        /// </summary>
        public long QuantityId { get; set; }

        /// <summary>
        /// System defined name that is unique across database tables
        /// </summary>
        public string SystemName { get; set; }
    }

    /// <summary>
    /// Represents a quantity set supported by the framework
    /// </summary>
    public class QuantitySetDisplay : IQuantitySetDisplay
    {
        /// <summary>
        /// Friendly display name of the quantity set
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Quantities associated with the quantity set
        /// </summary>
        public IReadOnlyCollection<IQuantity> Quantities { get; set; }

        /// <summary>
        /// Quantity set type (global, customer defined, site defined)
        /// </summary>
        public QuantitySetType Type { get; set; }
    }

    /// <summary>
    /// A proivder of quantity sets.
    /// </summary>
    [FactoryProductionTarget(typeof(IWebQuantitySetProvider))]
    public class WebQuantitySetProvider : IWebQuantitySetProvider
    {
        /// <summary>
        /// Retrieves quantity sets currently available in the Framework.
        /// </summary>
        /// <returns>The quantity sets.</returns>
        public IReadOnlyCollection<IQuantitySetDisplay> GetQuantitySets()
        {
            // No quantity sets are provided; an empty list is always returned, never null.
            return new List<IQuantitySetDisplay>();
        }
    }
}

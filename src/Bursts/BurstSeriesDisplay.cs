/*
 * Display model that pairs a quantity with its data rows, one double array per row; the
 * constructor sets an empty list so DataArray starts non-null.
 */
using System.Collections.Generic;

using Generic.Alarms.Types.Bursts;
using Generic.Alarms.Types.QuantitySets;

namespace Garnovex.Alarms.Types.Bursts
{
    public class BurstSeriesDisplay : IBurstSeriesDisplay
    {
        public IQuantity Quantity { get; set; }
        public IReadOnlyCollection<double[]> DataArray { get; set; }

        public BurstSeriesDisplay()
        {
            DataArray = new List<double[]>();
        }
    }
}

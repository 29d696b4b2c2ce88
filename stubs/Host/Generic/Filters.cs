// Stand-in for the host's shared alarm filter contracts and its priority band arithmetic.
using System;
using System.Collections.Generic;
using System.Linq;
using Generic.Alarms.Types.Sources;

namespace Generic.Alarms.Types.Filters
{
    public enum ActiveStatusFilter
    {
        None = 0,
        ActiveOnly = 1,
        InactiveOnly = 2
    }

    /// <summary>Acked and Unack are the names the annunciator's mode setting uses.</summary>
    public enum AcknowledgementStatusFilter
    {
        None = 0,
        Acknowledged = 1,
        NotAcknowledged = 2,
        Acked = Acknowledged,
        Unack = NotAcknowledged
    }

    public class DeviceFilter
    {
        public List<SelectedDevice> SelectedDevices { get; set; } = new List<SelectedDevice>();
        public bool NoValidTeamDevices { get; set; }
    }

    /// <summary>Two priority ranges; an unused range is -1/-1.</summary>
    public class Priorities
    {
        public int Minimum1 { get; set; }
        public int Maximum1 { get; set; }
        public int Minimum2 { get; set; }
        public int Maximum2 { get; set; }
    }

    public static class FilterSupport
    {
        /// <summary>The annunciator's default thresholds, lowest band first.</summary>
        private static readonly Tuple<string, int, int>[] Bands =
        {
            Tuple.Create("clutter", 0, 63),
            Tuple.Create("low", 64, 127),
            Tuple.Create("med", 128, 191),
            Tuple.Create("high", 192, 255)
        };

        /// <summary>
        /// The named bands cut to [min, max] and merged into at most two ranges; no bands give
        /// [min, max] as the first range.
        /// </summary>
        public static Priorities GetPriorities(int min, int max, List<string> bands, bool mergeBands)
        {
            var ranges = new List<int[]>();
            if (bands == null || bands.Count == 0)
            {
                ranges.Add(new[] { min, max });
            }
            else
            {
                foreach (var band in Bands.Where(b => bands.Contains(b.Item1)))
                {
                    int low = Math.Max(band.Item2, min), high = Math.Min(band.Item3, max);
                    if (low > high)
                    {
                        continue;
                    }

                    if (ranges.Count > 0 && ranges[ranges.Count - 1][1] + 1 >= low)
                    {
                        ranges[ranges.Count - 1][1] = high;
                    }
                    else
                    {
                        ranges.Add(new[] { low, high });
                    }
                }
            }

            return new Priorities
            {
                Minimum1 = ranges.Count > 0 ? ranges[0][0] : -1,
                Maximum1 = ranges.Count > 0 ? ranges[0][1] : -1,
                Minimum2 = ranges.Count > 1 ? ranges[1][0] : -1,
                Maximum2 = ranges.Count > 1 ? ranges[1][1] : -1
            };
        }
    }
}

namespace Generic.Alarms.Types.Sources
{
    public interface ISource
    {
        string SystemName { get; }
    }

    public class SelectedDevice
    {
        public string Id { get; set; }
        public string DisplayName { get; set; }
    }
}

namespace Generic.Alarms.Types.LoadLoss
{
    public class LoadLossFilter
    {
        public bool Enabled { get; set; }
        public double MinimumLossPercentThreshold { get; set; }
        public bool HasLoadLoss { get; set; }
        public bool HasLoadGain { get; set; }
    }
}

namespace Generic.Alarms.Types.TimeQuality
{
    public enum TimeQualityType
    {
        Unknown = 0,
        Synchronized = 1,
        Unsynchronized = 2
    }
}

using System;
using System.Linq;

using TimeZoneConverter;

namespace Garnovex.Alarms.Types.Grpc
{
	/// <summary>
	/// Provides functions for converting Microsoft / Olson time-zones to IANA time-zones.
	/// </summary>
	public static class IanaTimeZoneConverter
	{
		/// <summary>
		/// Takes a time-zone name in Microsoft or Olson format and converts it into IANA format.
		/// </summary>
		public static string ToIanaTimeZoneName(this string windowsTimeZoneName)
		{
			// If the server doesn't provide a time-zone we need to pick a sane default.
			if (string.IsNullOrEmpty(windowsTimeZoneName))
			{
				return IanaTimeZoneConverter.GetLocalIanaTimezone();
			}

			// Names already in IANA form pass through unchanged; anything else is treated as a
			// Windows name and mapped using the "001" world region.
			return TZConvert.KnownIanaTimeZoneNames.Contains(windowsTimeZoneName)
				? windowsTimeZoneName
				: TZConvert.WindowsToIana(windowsTimeZoneName, "001");
		}

		/// <summary>
		/// Takes a time-zone name in Microsoft or Olson format and converts it into IANA format.
		/// </summary>
		public static string ToIanaTimeZoneName(TimeZoneInfo timeZoneInfo)
		{
			if (timeZoneInfo == null)
			{
				throw new ArgumentNullException(nameof(timeZoneInfo));
			}

			// If the Id cannot be mapped, it is returned as is, so on hosts whose Ids are already
			// IANA the result is still usable.
			string converted;
			if (!TZConvert.TryWindowsToIana(timeZoneInfo.Id, out converted))
			{
				converted = timeZoneInfo.Id;
			}

			return converted;
		}

		/// <summary>
		/// Gets the local time-zone in IANA format.
		/// </summary>
		public static string GetLocalIanaTimezone()
		{
			// A local zone id that is already IANA (as on Mono) is kept as it is.
			return IanaTimeZoneConverter.ToIanaTimeZoneName(TimeZoneInfo.Local);
		}
	}
}

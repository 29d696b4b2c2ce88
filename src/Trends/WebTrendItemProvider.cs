/*
 * Stores trend definitions as JSON files, one per trend id, named id plus ".trend" in the "Trends"
 * folder reached through the file accessor; layout files share that folder under a ".layout"
 * extension. Ids are checked against the platform's invalid file name characters before any file
 * name is built. Reads and saves log and rethrow failures, while deletes log and carry on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Framework.Dependencies;
using Framework.Web.Types.Logging;
using Generic.Trends.Types.Configuration;
using Hmi.Web.Configuration.Interfaces;
using Newtonsoft.Json;

namespace Garnovex.Alarms.Types.Trends
{
    [FactoryProductionTarget(typeof(IWebTrendItemProvider))]
    public class WebTrendItemProvider : IWebTrendItemProvider
    {
        private IFileAccessor _fileAccessor;
        private readonly IWebLogger _webLogger;
        private const string LoggingSource = "WebTrendItemProvider";
        private const string FolderName = "Trends";

        /// <summary>
        /// Creates a new WebTrendItemProvider.
        /// </summary>
        public WebTrendItemProvider() : this (new Logger(LoggingSource).Instance, ObjectFactory.Resolve<IFileAccessor>())
        {
        }

        /// <summary>
        /// Creates a new WebTrendItemProvider.
        /// </summary>
        public WebTrendItemProvider(IWebLogger webLogger, IFileAccessor fileAccessor)
        {
            _webLogger = webLogger;
            _fileAccessor = fileAccessor;
        }

        /// <summary>
        /// A null sequence is a no-op; ids with invalid characters are logged and skipped, missing
        /// files are skipped silently, and a failed delete is logged without stopping the remaining
        /// ids.
        /// </summary>
        public void DeleteTrends(IEnumerable<string> ids)
        {
            if (ids == null)
                return;

            foreach (var id in ids)
            {
                if (!IsValidId(id))
                {
                    _webLogger.LogInformation(LoggingSource, "Unable to delete trend " + id + ".");
                    continue;
                }

                var fileName = id + ".trend";
                if (_fileAccessor.FileExists(FolderName, fileName))
                {
                    try
                    {
                        _fileAccessor.DeleteFile(FolderName, fileName);
                    }
                    catch
                    {
                        _webLogger.LogInformation(LoggingSource, "Unable to delete trend " + id + ".");
                    }
                }
            }
        }

        /// <summary>
        /// Blank ids throw, but ids with invalid characters and ids with no stored file both return
        /// null.
        /// </summary>
        public TrendItem GetTrend(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
                throw new ArgumentNullException("id");

            if (!IsValidId(id))
                return null;

            var fileName = id + ".trend";

            if (!_fileAccessor.FileExists(FolderName, fileName))
                return null;

            try
            {
                var output = _fileAccessor.ReadAllText(FolderName, fileName);
                // A read or JSON failure is logged as a warning and then rethrown to the caller.
                return JsonConvert.DeserializeObject<TrendItem>(output);
            }
            catch
            {
                _webLogger.LogWarning(LoggingSource, "Unable to read trend " + id + ".");
                throw;
            }
        }

        /// <summary>
        /// Returns the same instance it was given once written; the file name comes from trend.id,
        /// so two trends with the same id are written to the same file.
        /// </summary>
        public TrendItem SaveTrend(TrendItem trend)
        {
            if (trend == null)
                throw new ArgumentNullException("trend");

            if (string.IsNullOrWhiteSpace(trend.id))
                throw new ArgumentNullException("id");

            if (!IsValidId(trend.id))
                throw new ArgumentException("Invalid trend id.", "id");

            var fileName = trend.id + ".trend";

            try
            {
                var input = JsonConvert.SerializeObject(trend);
                _fileAccessor.WriteAllText(FolderName, fileName, input);

                return trend;
            }
            catch
            {
                _webLogger.LogWarning(LoggingSource, "There was a problem saving trend " + trend.id + ".");
                throw;
            }
        }

        /// <summary>
        /// Rejects any id containing a character from Path.GetInvalidFileNameChars, for example
        /// "a/b"; a null id passes this check.
        /// </summary>
        private static bool IsValidId(string id)
        {
            return id == null || id.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }
    }
}

/*
 * Keeps one trend layout per user as a JSON file in the "Trends" folder, named from the user's
 * fully qualified name with invalid file name characters replaced. Reading returns the stored
 * layout or, when none is stored, a new private layout that is not saved; saving serializes
 * whatever layout is passed to that user's file. Both paths log failures and rethrow them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Principal;
using System.Text;
using Framework.Dependencies;
using Framework.Web.Types.Authorization;
using Framework.Web.Types.Logging;
using Generic.Trends.Types.Layout;
using Hmi.Web.Configuration.Interfaces;
using Newtonsoft.Json;

namespace Garnovex.Alarms.Types.Trends
{
    [FactoryProductionTarget(typeof(IWebTrendLayoutProvider))]
    public class WebTrendLayoutProvider : IWebTrendLayoutProvider
    {
        private IFileAccessor _fileAccessor;
        private readonly IWebLogger _webLogger;
        private const string LoggingSource = "WebTrendLayoutProvider";
        private const string FolderName = "Trends";

        /// <summary>
        /// Creates a new WebTrendLayoutProvider.
        /// </summary>
        public WebTrendLayoutProvider() : this (new Logger(LoggingSource).Instance, ObjectFactory.Resolve<IFileAccessor>())
        {
        }

        /// <summary>
        /// Creates a new WebTrendLayoutProvider.
        /// </summary>
        public WebTrendLayoutProvider(IWebLogger webLogger, IFileAccessor fileAccessor)
        {
            _webLogger = webLogger;
            _fileAccessor = fileAccessor;
        }

        /// <summary>
        /// Returns the default (or first available) trend layout for the user.
        /// </summary>
        public TrendLayout GetDefaultLayout(IWebUser currentUser)
        {
            if (currentUser == null)
                throw new ArgumentNullException("currentUser");

            if (string.IsNullOrWhiteSpace(currentUser.FullyQualifiedName))
                throw new ArgumentNullException("FullyQualifiedName");

            var fileName = NormalizeFileName(currentUser.FullyQualifiedName);
            if (!_fileAccessor.FileExists(FolderName, fileName))
            {
                // With no file yet, the fresh layout is returned without being written, and its id
                // ends in the current UTC ticks, so repeated calls before a save return different
                // ids.
                return new TrendLayout()
                {
                    shareLevel = Generic.Trends.Types.Configuration.TrendShareLevel.Private,
                    text = AuthorizationSupport.IdentityId(currentUser),
                    items = new List<string>(),
                    id = string.Format("{0}_{1}", AuthorizationSupport.IdentityId(currentUser), DateTime.UtcNow.Ticks)
                };
            }

            try
            {
                var output = _fileAccessor.ReadAllText(FolderName, fileName);
                // A read or JSON failure is logged with the user name and rethrown.
                return JsonConvert.DeserializeObject<TrendLayout>(output);
            }
            catch
            {
                _webLogger.LogWarning(LoggingSource, "There was an issue reading trend layout for user " + currentUser.FullyQualifiedName + ".");
                throw;
            }
        }

        /// <summary>
        /// Saves a trend layout.
        /// </summary>
        public TrendLayout SaveLayout(IWebUser currentUser, TrendLayout layout)
        {
            if (currentUser == null)
                throw new ArgumentNullException("currentUser");

            if (layout == null)
                throw new ArgumentNullException("layout");

            if (string.IsNullOrWhiteSpace(currentUser.FullyQualifiedName))
                throw new ArgumentNullException("FullyQualifiedName");

            // A null items list is rejected before anything is serialized or written.
            if (layout.items == null)
                throw new ArgumentNullException("items");

            // The file name depends only on the user and not on layout.id, so every save for one
            // user writes to the same file name.
            var fileName = NormalizeFileName(currentUser.FullyQualifiedName);

            // A save failure is logged and then rethrown, so the caller sees the error.
            try
            {
                var input = JsonConvert.SerializeObject(layout);
                _fileAccessor.WriteAllText(FolderName, fileName, input);
            }
            catch
            {
                _webLogger.LogWarning(LoggingSource, "There was a problem saving trend layout for user " + currentUser.FullyQualifiedName + ".");
                throw;
            }

            return layout;
        }

        /// <summary>
        /// Each invalid file name character becomes an underscore and ".layout" is appended, so
        /// "site/user1" maps to "site_user1.layout"; names that differ only in those characters,
        /// such as "a/b" and "a_b", therefore share one file.
        /// </summary>
        private string NormalizeFileName(string userName)
        {
            StringBuilder normalizedName = new StringBuilder(userName);
            foreach (var invalidChar in Path.GetInvalidFileNameChars())
            {
                normalizedName = normalizedName.Replace(invalidChar, '_');
            }

            normalizedName.Append(".layout");
            return normalizedName.ToString();
        }
    }
}

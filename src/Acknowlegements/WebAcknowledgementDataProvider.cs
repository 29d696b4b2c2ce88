/*
 * Acknowledges alarms for a web user by alarm ids, incident ids or alarm definition ids, and
 * fetches acknowledgement records for display. Each acknowledge method first resolves a user id
 * through GetUserId and returns false if none is found. It then has WebAlarmProtoMapper build an
 * AcknowledgeRequestProto and passes it to the injected IProtoAlarmEventWrapper. A call counts as
 * successful when the reply lists at least one acknowledged id. GetAcknowledgements maps a filter
 * to its proto form, queries the wrapper and maps the results back.
 */
using Framework.Dependencies;
using Framework.Web.Types.Authorization;
using Generic.Alarms.Types.Acknowledgements;
using Protobuf.Alarms;
using Garnovex.Alarms.Types.Proto.AlarmEvents;
using System.Collections.Generic;
using System.Linq;

namespace Garnovex.Alarms.Types.Acknowlegements
{
    /// <summary>
    /// Marks this class as the factory's target for IWebAcknowledgementDataProvider.
    /// </summary>
    [FactoryProductionTargetAttribute(typeof(IWebAcknowledgementDataProvider))]
    public class WebAcknowledgementDataProvider : IWebAcknowledgementDataProvider
    {
        #region fields

        private readonly IProtoAlarmEventWrapper _alarmEventWrapper;

        #endregion
        #region constructors
        /// <summary>
        /// The parameterless constructor supplies a new ProtoAlarmEventWrapper, and the other
        /// overload takes any wrapper instead.
        /// </summary>
        public WebAcknowledgementDataProvider()
            : this(new ProtoAlarmEventWrapper())
        {
        }
        public WebAcknowledgementDataProvider(IProtoAlarmEventWrapper alarmEventWrapper)
        {
            _alarmEventWrapper = alarmEventWrapper;
        }

        #endregion

        #region methods

        public bool AcknowledgeAlarmsByAlarmId(IList<string> alarmIds, IWebUser user, string comment)
        {
            var userId = GetUserId(user);

            if (string.IsNullOrWhiteSpace(userId))
            {
                return false;
            }

            // Alarm ids go in the third argument of the mapper call, while the definition and
            // incident slots are left null.
            var acknowledgeRequest = WebAlarmProtoMapper.AcknowledgementRequestToAcknowledgeRequestProto(userId, comment, alarmIds, null, null);

            // Returns false before the wrapper is called when the mapped request carries no alarm,
            // definition or incident ids.
            if (!acknowledgeRequest.AlarmDefinitionIds.Any() &&
                !acknowledgeRequest.AlarmIds.Any() &&
                !acknowledgeRequest.IncidentIds.Any())
            {
                return false;
            }

            return _alarmEventWrapper.AcknowledgeAlarms(acknowledgeRequest).AcknowledgedIds.Any();
        }

        public bool AcknowledgeAlarmsByIncidentId(IList<string> incidentIds, IWebUser user, string comment)
        {
            var userId = GetUserId(user);

            if (string.IsNullOrWhiteSpace(userId))
            {
                return false;
            }

            // Incident ids go in the fifth argument, and unlike the alarm id path there is no
            // empty-request check before the wrapper call.
            var acknowledgeRequest = WebAlarmProtoMapper.AcknowledgementRequestToAcknowledgeRequestProto(userId, comment, null, null, incidentIds);

            return _alarmEventWrapper.AcknowledgeAlarms(acknowledgeRequest).AcknowledgedIds.Any();
        }

        public bool AcknowledgeAlarmsByAlarmDefinitionId(IList<string> alarmDefinitionIds, IWebUser user, string comment)
        {
            var userId = GetUserId(user);

            if (string.IsNullOrWhiteSpace(userId))
            {
                return false;
            }

            var acknowledgeRequest = WebAlarmProtoMapper.AcknowledgementRequestToAcknowledgeRequestProto(userId, comment, null, alarmDefinitionIds, null);

            return _alarmEventWrapper.AcknowledgeAlarms(acknowledgeRequest).AcknowledgedIds.Any();
        }

        public IReadOnlyCollection<IAcknowledgementDisplay> GetAcknowledgements(AcknowledgementFilter filter)
        {
            var filterProto = WebAlarmProtoMapper.AcknowledgementFilterToAcknowledgementFilterProto(filter);
            // The returned acknowledgement protos are mapped straight into display objects without
            // further filtering.
            var result = _alarmEventWrapper.GetAlarmAcknowledgements(filterProto);

            return WebAlarmProtoMapper.AlarmAcknowledgementProtoToAcknowledgementDisplay(result);

        }

        #endregion helpers

        /// <summary>
        /// Returns null, which makes every acknowledge method return false, unless the user is
        /// non-null, authenticated and matches the current user by its identity id. If all three
        /// checks pass, it returns the current user session information string, which serves as the
        /// user id.
        /// </summary>
        private string GetUserId(IWebUser user)
        {
            if (user == null)
            {
                return null;
            }

            if (!AuthorizationSupport.IsAuthenticated(user))
            {
                return null;
            }

            if (!AuthorizationSupport.IsCurrentUser(user, AuthorizationSupport.IdentityId(user)))
            {
                return null;
            }

            return AuthorizationSupport.GetCurrentUserSessionInformation();
        }
    }
}

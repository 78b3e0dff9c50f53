/*
 * Exposes partner settings, policies, metadata and agents by forwarding each call to _partnerApi
 * and wrapping the result in an IApiResponse. Each method builds or passes a request, awaits one
 * _partnerApi call, and maps the reply's payload into an application model. Most methods pass the
 * raw reply to CreateApiResponse even when it is null, so success or failure reporting depends on
 * that helper. Payload models are constructed only when the reply and its inner field are
 * non-null; otherwise the payload is null.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObleMex.Core.Application.Model.Attribute;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Domain.Service;
using ObleMex.Core.Domain.Service.Interface;
using TorviVex.Model;
using TorviVex.Model.Partner;
using ObleMex.Core.Application.Mapping;
using ObleMex.Core.Application.Util;
using DomainAgent = ObleMex.Core.Domain.Model.Agent;
using DomainAgentCreateInfo = ObleMex.Core.Domain.Model.AgentCreateInfo;
using DomainOperator = ObleMex.Core.Domain.Model.Operator;
using DomainOperatorUpdateInfo = ObleMex.Core.Domain.Model.OperatorUpdateInfo;

namespace ObleMex.Core.Application.Service
{
    public partial class PartnerService : IPartnerService
    {
        [Auth]
        public async Task<IApiResponse> GetCheckAddibleExtraChargeAsync(long partnerId, long orderId)
        {
            // The partner and order ids go straight into the request, and the reply is wrapped
            // with no payload.
            var res = await _partnerApi.CheckAddibleExtraChargeAsync(new ManagerCheckAddibleExtraChargeReq { PartnerId = partnerId, OrderId = orderId });
            return res.CreateApiResponse();
        }

        [Auth]
        public async Task<IApiResponse<PreemptiveAssignmentPolicy>> GetPreemptiveAssignmentPolicyAsync()
        {
            var res = await _partnerApi.PreemptiveAssignmentPolicyAsync();
            // The null-conditional check covers both a null reply and a reply with no Policy, and
            // either case yields a null payload.
            return res.CreateApiResponse(res?.Policy != null ? new PreemptiveAssignmentPolicy(res.Policy) : null);
        }

        [Auth]
        public async Task<IApiResponse<PreemptiveAssignment>> GetPreemptiveAssignmentAsync()
        {
            var res = await _partnerApi.PreemptiveAssignmentAsync();
            return res.CreateApiResponse(res?.Setting != null ? new PreemptiveAssignment(res.Setting) : null);
        }

        [Auth]
        public async Task<IApiResponse<PreemptiveAssignment>> UpdatePreemptiveAssignmentAsync(PreemptiveAssignment preemptiveAssignment)
        {
            // UpdatedAt is stamped here from the current clock as Unix seconds. ToUnixTimeSeconds
            // counts from the UTC epoch, so the local offset of Now does not change the value.
            var req = new ManagerUpdatePreemptiveAssignmentReq
            {
                Setting = new PartnerDeliveryPreemptionSetting(preemptiveAssignment) { UpdatedAt = DateTimeOffset.Now.ToUnixTimeSeconds() }
            };
            var res = await _partnerApi.UpdatePreemptivePriceAssignmentAsync(req);
            // A null response or null Setting both map to a null payload; CreateApiResponse is
            // still called on res, which may itself be null.
            return res.CreateApiResponse(res?.Setting != null ? new PreemptiveAssignment(res.Setting) : null);
        }

        [Auth]
        public async Task<IApiResponse<AgentPurchasePermissionEditPolicy>> GetAgentPurchasePermissionEditPolicyAsync(long partnerId)
        {
            var res = await _partnerApi.GetAgentPurchasePermissionEditPolicyAsync(partnerId);
            return res.CreateApiResponse(res?.Policy != null ? new AgentPurchasePermissionEditPolicy(res.Policy) : null);
        }

        [Auth]
        public async Task<IApiResponse<IEnumerable<PartnerAgentGiveUpPolicy>>> GetAgentGiveUpPolicyAsync(long partnerId)
        {
            var res = await _partnerApi.GetAgentGiveUpPolicyAsync(partnerId);
            // The list starts empty, so a missing reply or missing Policy yields an empty sequence
            // rather than a null payload.
            var policyList = new List<PartnerAgentGiveUpPolicy>();
            if (res?.Policy != null)
                foreach (var policy in res.Policy)
                {
                    policyList.Add(new PartnerAgentGiveUpPolicy(policy));
                }
            // The explicit generic argument makes the payload typed as IEnumerable rather than
            // List, to match the method's return type.
            return res.CreateApiResponse< IEnumerable<PartnerAgentGiveUpPolicy>>(policyList);
        }

        [Auth]
        public async Task<IApiResponse<MetaData>> GetMetaDataAsync()
        {
            var res = await _partnerApi.ManagerGetMetaDataAsync();
            // The inspectable is built from the metadata Content with the GetMetaData tag only
            // when metadata exists. It is then handed to the MetaData constructor on the next
            // line.
            IInspectable inspectable = res?.MetaData == null ? null : ApiHelper.CreateInspectable(res.MetaData.Content, Utility.InspectTag.GetMetaData);
            return res.CreateApiResponse(res?.MetaData != null ? new MetaData(res.MetaData, inspectable) : null);
        }

        public async Task<IApiResponse<IEnumerable<AgentOrderCount>>> FindPartnerAgentsWithOrderCountAsync(IEnumerable<long> monitoringPartnerIds, List<AgentOrderStatus> agentOrderStatuses, List<AgentStatus> agentStatuses, long? partnerId, string agentName, bool otherPartnerAgent)
        {
            // Both status lists are enumerated directly with Select, so they must be non-null.
            // Each enum value is sent by its ToString name.
            var res = await _partnerApi.FindPartnerAgentsWithOrderCountAsync(new PartnerAgentsWithOrderCountReq
            {
                AgentStatuses = agentStatuses.Select(x => x.ToString()),
                AgentOrderStatuses = agentOrderStatuses.Select(x => x.ToString()),
                MonitoringPartnerIds = monitoringPartnerIds,
                PartnerId = partnerId,
                AgentName = agentName,
                Size = 999,
                OtherPartnerAgent = otherPartnerAgent
            });
            // The same reply object serves as both the response and the payload, so no conversion
            // to AgentOrderCount happens here.
            return ApiHelper.CreateApiResponse<IEnumerable<AgentOrderCount>>(res, res);
        }

        public async Task<IApiResponse<Agent>> UpdateAgent(AgentUpdateInfo updateInfo)
        {
            // Mapper converts the update info into the request shape. The payload below is the
            // reply's Agent, or null if the reply is null.
            var response = await _partnerApi.UpdateAgentAsync(Mapper.Map<ManagerUpdateAgentReq>(updateInfo));

            return ApiHelper.CreateApiResponse<Agent>(response, response?.Agent);
        }
    }
}

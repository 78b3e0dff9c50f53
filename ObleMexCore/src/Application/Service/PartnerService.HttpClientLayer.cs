/*
 * Wraps the partner back-end endpoints as async calls that each return an ApiResponse instead of
 * throwing on a failed reply. Every method sends one request through the shared _client and then
 * turns the reply into Success or Error. A null response always becomes an Error with a fixed
 * message. The success test depends on the endpoint's envelope: a resultCode() of 1000 (1001 for
 * operator detail), a 2xx HTTP status, or an isSuccess flag for the Office API calls. Several
 * queries read Session.PartnerId so that they are scoped to the signed-in partner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using ObleMex.Core.Application.Mapper;
using ObleMex.Core.Application.Model;
using ObleMex.Core.Application.Model.Domain;
using ObleMex.Core.Application.Model.Interface;
using ObleMex.Core.Application.Model.Request;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Domain.Model.Constant;
using ObleMex.Core.Presentation.Model.Enums;
using model = ObleMex.Core.Domain.Model;

namespace ObleMex.Core.Application.Service;

public partial class PartnerService : IPartnerService
{
    // ─── Announcement ────────────────────────────────────────────────────
    [Auth]
    public async Task<IApiResponse> RemoveAnnouncementAsync(long? announcementId)
    {
        // A null announcementId interpolates as an empty string, so the URL then ends in a bare
        // slash.
        var response = await _client.DeleteAsync(PartnerApiPath.Announcement +  $"/{announcementId}");

        // A null response is reported as an internal server error rather than dereferenced.
        if (response == null)
            return ApiResponse<dynamic>.Error(Constant.CommonError.InternalServerError);

        if (response.IsSuccessStatusCode)
        {
            // On a 2xx reply the body is never read; the constant 1 is the only success payload.
            return ApiResponse<dynamic>.Success(1);
        }

        // On failure the raw body text is both logged and returned, so the caller sees the
        // server's message word for word.
        var resultContent = await response.Content.ReadAsStringAsync();
        Logger.Error($"{this.GetType()}.{nameof(this.RemoveAnnouncementAsync)}: [statusCode: {response.StatusCode}][response: {resultContent}]");
        return ApiResponse<dynamic>.Error(resultContent);
    }

    // ─── Partner Extensions ──────────────────────────────────────────────
    [Auth]
    public async Task<IApiResponse<bool?>> CheckUsernameAsync(string username)
    {
        // Adding Session.PartnerId ties the username check to the current partner.
        var response = await _client.GetAsync<dynamic>(PartnerApiPath.CheckUsername + $"?username={username}&partnerId={Session.PartnerId}");

        // This runs on every call, before the null check; the ?. operator lets a null response log
        // an empty result instead of throwing.
        Logger.Error($"{this.GetType()}.{nameof(this.CheckUsernameAsync)}: [username: {username}][result: {response?.result}]");

        if (response == null)
            return ApiResponse<bool?>.Error(Constant.CommonError.InternalServerError);

        // Only resultCode 1000 counts as success here. Any other code returns the envelope's
        // resultMessage.
        if (response.resultCode() == 1000)
        {
            // result is dynamic, so its conversion to bool? happens at run time.
            return ApiResponse<bool?>.Success(response.result);
        }

        return ApiResponse<bool?>.Error(response.resultMessage());
    }

    // ─── Partner Stats ──────────────────────────────────────────────────
    [Auth]
    public async Task<IApiResponse<ItemList<PartnerStats>>> ListPartnerStatsAsync(PartnerStatsFilter filter)
    {
        Logger.Info($"****** ObleMex.Core.Application.Service.PartnerService.{nameof(PartnerService.ListPartnerStatsAsync)}([fromDate: {filter.FromDate}][toDate: {filter.ToDate}]) called.");

        // Unlike the agent stats call, no partnerId is appended, so only the date range limits
        // this query.
        var response = await _client.GetAsync<dynamic>(PartnerApiPath.ListPartnerStats + $"?fromDate={filter.FromDate}&toDate={filter.ToDate}");

        if (response == null)
            return ApiResponse<ItemList<PartnerStats>>.Error(Constant.CommonError.InternalServerError);

        if (response.resultCode() == 1000)
        {
            // result is converted as a whole into ItemList of PartnerStats.
            return ApiResponse<ItemList<PartnerStats>>.Success(response.result.ToType<ItemList<PartnerStats>>());
        }

        return ApiResponse<ItemList<PartnerStats>>.Error(response.resultMessage());
    }

    [Auth]
    public async Task<IApiResponse<ItemList<AgentStats>>> ListAgentStatsAsync(AgentStatsFilter filter)
    {
        // The same date range as the partner stats call, plus Session.PartnerId to limit the
        // agents to the current partner.
        var response = await _client.GetAsync<dynamic>(PartnerApiPath.ListAgentStats + $"?fromDate={filter.FromDate}&toDate={filter.ToDate}&partnerId={Session.PartnerId}");

        if (response == null)
            return ApiResponse<ItemList<AgentStats>>.Error(Constant.CommonError.InternalServerError);

        if (response.resultCode() == 1000)
        {
            return ApiResponse<ItemList<AgentStats>>.Success(response.result.ToType<ItemList<AgentStats>>());
        }

        return ApiResponse<ItemList<AgentStats>>.Error(response.resultMessage());
    }

    // ─── Announcements ──────────────────────────────────────────────────
    [Auth]
    public async Task<IApiResponse<Announcement>> SendAnnouncementAsync(Announcement newAnnouncement)
    {
        // newAnnouncement is serialized as the JSON request body.
        var response = await _client.PostAsJsonAsync(PartnerApiPath.Announcement, newAnnouncement);

        if (response == null)
            return ApiResponse<Announcement>.Error(Constant.CommonError.InternalServerError);

        if (response.IsSuccessStatusCode)
        {
            // A 2xx status is not enough on its own. A body whose isSuccess is false is sent to
            // the error branch, while a missing isSuccess compares unequal to false and so counts
            // as success.
            var isSuccess = (await response.Content.ReadAsAsync<dynamic>()).isSuccess;
            
            if (isSuccess == false)
                return ApiResponse<Announcement>.Error((await response.Content.ReadAsAsync<dynamic>()).message.ToType<string>());
            
            // On success the body's message field holds the created announcement, which is
            // converted to Announcement.
            return ApiResponse<Announcement>.Success((await response.Content.ReadAsAsync<dynamic>()).message.ToType<Announcement>());
        }

        // A non-2xx reply is still expected to carry a JSON body with a message field, which is
        // both logged and returned.
        var resultContent = await response.Content.ReadAsAsync<dynamic>();
        Logger.Error($"{this.GetType()}.{nameof(this.SendAnnouncementAsync)}: [statusCode: {response.StatusCode}][message: {resultContent.message.ToType<string>()}]");
        return ApiResponse<Announcement>.Error(resultContent.message.ToType<string>());
    }

    [Auth]
    public async Task<IApiResponse<Announcement>> MarkAnnouncementReadAsync(long? announcementId)
    {
        var url = PartnerApiPath.Announcement + $"/{announcementId}";
        // The id travels in the path and is also sent as the JSON body of the PUT.
        var response = await _client.PutAsJsonAsync(url, announcementId);

        if (response == null)
            return ApiResponse<Announcement>.Error(Constant.CommonError.InternalServerError);

        if (response.IsSuccessStatusCode)
        {
            var result = await response.Content.ReadAsAsync<dynamic>();
            
            // A 2xx status alone does not mean success; only a body whose result equals 1 does. A
            // null body or any other value goes to the error branch, with the body's resultMessage
            // when there is one.
            return result?.result == 1 ? ApiResponse<Announcement>.Success(null) : ApiResponse<Announcement>.Error(result?.resultMessage ?? Constant.CommonError.InternalServerError);
        }

        // As with sending, a non-2xx body is read for its message field.
        var resultContent = await response.Content.ReadAsAsync<dynamic>();
        Logger.Error($"{this.GetType()}.{nameof(this.MarkAnnouncementReadAsync)}: [statusCode: {response.StatusCode}][message: {resultContent.message.ToType<string>()}]");
        return ApiResponse<Announcement>.Error(resultContent.message.ToType<string>());
    }

    // ─── Bank ────────────────────────────────────────────────────────────
    [Auth]
    public async Task<IApiResponse<IEnumerable<Bank>>> GetBanksAsync()
    {
        // The banks arrive nested under result.data, one level deeper than the other resultCode
        // endpoints.
        var response = await _client.GetAsync<dynamic>(PartnerApiPath.ListBanks);

        if (response == null)
            return ApiResponse<IEnumerable<Bank>>.Error(Constant.CommonError.InternalServerError);

        if (response.resultCode() == 1000)
        {
            return ApiResponse<IEnumerable<Bank>>.Success(response.result.data.ToType<IEnumerable<Bank>>());
        }

        return ApiResponse<IEnumerable<Bank>>.Error(response.resultMessage());
    }

    // ─── User management (partner level) ────────────────────────────────
    [Auth]
    public async Task<IApiResponse<User>> ChangePasswordAsync(string currentPassword, string newPassword, string userId)
    {
        // The user id goes in the request body, so the server decides which account's password
        // changes.
        var request = new ChangePasswordRequest(currentPassword, newPassword, userId);
        var response = await _client.PutAsJsonAsync(PartnerApiPath.ChangePassword, request);

        if (response == null)
            return ApiResponse<User>.Error(Constant.CommonError.InternalServerError);

        // Success carries no User; the payload is null.
        if (response.IsSuccessStatusCode)
            return ApiResponse<User>.Success(null);

        // Only the HTTP ReasonPhrase is returned on failure; the body is never read.
        return ApiResponse<User>.Error(response?.ReasonPhrase ?? Constant.CommonError.InternalServerError);
    }

    // ─── Operator ────────────────────────────────────────────────────────
    [Auth]
    public async Task<IApiResponse<model.Operator>> GetOperatorDetailAsync(long? operatorId)
    {
        // A null operatorId interpolates as an empty value, giving "?operatorId=".
        var response = await _client.GetAsync<dynamic>(PartnerApiPath.GetOperatorDetail + $"?operatorId={operatorId}");

        if (response == null)
            return ApiResponse<model.Operator>.Error(Constant.CommonError.InternalServerError);

        // This endpoint treats 1001 as success, unlike the 1000 checked by the other resultCode
        // endpoints.
        if (response.resultCode() == 1001)
        {
            return ApiResponse<model.Operator>.Success(response.result.ToType<model.Operator>());
        }

        return ApiResponse<model.Operator>.Error(response.resultMessage());
    }

    [Auth]
    public async Task<IApiResponse<ItemList<Partner>>> GetMultiPartnersDetailAsync(long? basePartnerId, IEnumerable<long> monitoringPartnerIds)
    {
        // The local variable named model hides the model namespace alias inside this method. A
        // null id list stays null, while a non-null one is copied into an array.
        var model = new MultiPartnersRequest
        {
            MonitoringPartnerIds = monitoringPartnerIds?.ToArray(),
            PartnerId = Session.PartnerId,
        };

        // The base partner goes in the query string, while the session partner and the monitored
        // ids go in the JSON body.
        var response = await _client.PostAsJsonAsync(PartnerApiPath.MultiPartnersDetail + $"?partnerId={basePartnerId}", model);

        if (response == null)
            return ApiResponse<ItemList<Partner>>.Error(Constant.CommonError.InternalServerError);

        if (response.IsSuccessStatusCode)
        {
            var result = await response.Content.ReadAsAsync<dynamic>();
            // Casting to object lets C# bind ToType as an extension method at compile time, which
            // it cannot do on a dynamic receiver.
            return ApiResponse<ItemList<Partner>>.Success(((object)result.result).ToType<ItemList<Partner>>());
        }

        // Only the status code is logged; the body is not read on this path.
        Logger.Error($"{this.GetType()}.{nameof(this.GetMultiPartnersDetailAsync)}: [statusCode: {response.StatusCode}]");
        return ApiResponse<ItemList<Partner>>.Error("OK");
    }

    // ─── Pubnub ──────────────────────────────────────────────────────────
    [Auth]
    public async Task<IApiResponse<model.Pubnub>> GetPubnubAsync()
    {
        // This call goes through the Office API helper, whose envelope reports success through
        // isSuccess rather than resultCode.
        var response = await _client.GetOfficeApiAsync<dynamic>("pubnub/get-auth-key");

        // A null response gets a message specific to this call instead of the generic internal
        // error.
        if (response == null)
            return ApiResponse<model.Pubnub>.Error("Can not get pubnub.");

        // The comparison with true sends both false and a missing isSuccess to the error branch.
        if (response.isSuccess == true)
        {
            // Each field is copied by name from the dynamic result, so a missing key surfaces at
            // run time, not at compile time.
            return ApiResponse<model.Pubnub>.Success(new model.Pubnub
            {
                Channel = response.result.channel,
                AuthKey = response.result.authKey,
                SubscribeKey = response.result.subscribeKey,
                PublishKey = response.result.publishKey,
            });
        }

        return ApiResponse<model.Pubnub>.Error(response.message.ToType<string>());
    }

    // ─── Mcash ──────────────────────────────────────────────────────────
    [Auth]
    public async Task<IApiResponse<model.Mcash>> GetMcashAsync()
    {
        // This uses the same isSuccess envelope as the pubnub call, through a path constant.
        var response = await _client.GetOfficeApiAsync<dynamic>(PartnerApiPath.GetMcashDetail);

        if (response == null)
            return ApiResponse<model.Mcash>.Error("Can not get mcash.");

        if (response.isSuccess == true)
        {
            // The object cast lets the ToType extension bind, as in the multi-partner call.
            return ApiResponse<model.Mcash>.Success(((object)response.result).ToType<model.Mcash>());
        }

        return ApiResponse<model.Mcash>.Error(response.message.ToType<string>());
    }

    [Auth]
    public async Task<IApiResponse<McashTransfers>> GetListAgentMcashPendingAsync(long? agentId, long? partnerId, int? page, int? size)
    {
        // Null arguments interpolate as empty values. For example, a null agentId with partnerId
        // 5, page 0 and size 20 gives "?agentId=&partnerId=5&page=0&size=20".
        var response = await _client.GetOfficeApiAsync<dynamic>(PartnerApiPath.GetMcashTransfer + $"?agentId={agentId}&partnerId={partnerId}&page={page}&size={size}");

        if (response == null)
            return ApiResponse<McashTransfers>.Error(Constant.CommonError.InternalServerError);

        if (response.isSuccess == true)
        {
            return ApiResponse<McashTransfers>.Success(((object)response.result).ToType<McashTransfers>());
        }

        return ApiResponse<McashTransfers>.Error(response.message.ToType<string>());
    }

    [Auth]
    public async Task<IApiResponse<McashTransfers>> GetListPartnerMcashPendingAsync(int page, int size)
    {
        // This overload takes the partner from the session, so callers only choose the page and
        // size.
        var response = await _client.GetOfficeApiAsync<dynamic>(PartnerApiPath.GetMcashTransfer + $"?partnerId={Session.PartnerId}&page={page}&size={size}");

        if (response == null)
            return ApiResponse<McashTransfers>.Error(Constant.CommonError.InternalServerError);

        // isSuccess is cast to bool before the comparison, unlike the agent-level Mcash call
        // above.
        if ((bool)response.isSuccess == true)
        {
            return ApiResponse<McashTransfers>.Success(((object)response.result).ToType<McashTransfers>());
        }

        // message is passed as dynamic without ToType, so the Error overload is chosen at run
        // time.
        return ApiResponse<McashTransfers>.Error(response.message);
    }

    [Auth]
    public async Task<IApiResponse<McashTransfers>> GetListPartnerMcashPendingAsync(long? partnerId, int page, int size)
    {
        // This overload scopes the query to an explicit partnerId; a null one leaves the partnerId
        // value empty.
        var response = await _client.GetOfficeApiAsync<dynamic>(PartnerApiPath.GetMcashTransfer + $"?partnerId={partnerId}&page={page}&size={size}");

        if (response == null)
            return ApiResponse<McashTransfers>.Error(Constant.CommonError.InternalServerError);

        if ((bool)response.isSuccess == true)
        {
            return ApiResponse<McashTransfers>.Success(((object)response.result).ToType<McashTransfers>());
        }

        return ApiResponse<McashTransfers>.Error(response.message);
    }

    [Auth]
    public async Task<IApiResponse<long?>> SetPickupDelayTimeAsync(PickupDelayTime pickupDelayAtInMinutes, PickupDelayReason? pickupDelayReason)
    {
        // The enum's underlying integer is what gets sent as PickupDelayAtInMinutes.
        var request = new SetPickupDelayRequest
        {
            PickupDelayAtInMinutes = (int)pickupDelayAtInMinutes,
            PickupDelayReason = pickupDelayReason
        };

        // The outcome depends only on the HTTP status; the body is never read.
        var response = await _client.PutAsJsonAsync(PartnerApiPath.SetPickupDelayTime, request);

        if (response == null)
            return ApiResponse<long?>.Error(Constant.CommonError.InternalServerError);

        // Success carries no value; the long? payload is null.
        if (response.IsSuccessStatusCode)
            return ApiResponse<long?>.Success(null);

        return ApiResponse<long?>.Error(response?.ReasonPhrase ?? Constant.CommonError.InternalServerError);
    }

    [Auth]
    public async Task<IApiResponse<long?>> UnsetPickupDelayTimeAsync()
    {
        // Both fields are sent as null, and the request goes to the separate unset path rather
        // than to the set path.
        var request = new SetPickupDelayRequest
        {
            PickupDelayAtInMinutes = null,
            PickupDelayReason = null
        };

        var response = await _client.PutAsJsonAsync(PartnerApiPath.UnsetPickupDelayTime, request);

        if (response == null)
            return ApiResponse<long?>.Error(Constant.CommonError.InternalServerError);

        if (response.IsSuccessStatusCode)
            return ApiResponse<long?>.Success(null);

        // As with setting the delay, a failure returns only the ReasonPhrase, or the generic error
        // when that is null.
        return ApiResponse<long?>.Error(response?.ReasonPhrase ?? Constant.CommonError.InternalServerError);
    }
}

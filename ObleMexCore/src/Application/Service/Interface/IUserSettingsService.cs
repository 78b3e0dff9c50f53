using System.Collections.Generic;
using Newtonsoft.Json;
using ObleMex.Core.Application.Model;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Infrastructure.Model.GoogleAnalytics;

namespace ObleMex.Core.Application.Service.Interface;

/// <summary>
/// Holds endpoint addresses, the session token, user data and preferences, and saves them to and
/// loads them from local files.
/// </summary>
public interface IUserSettingsService
{
    /// <summary>
    /// 서버 주소
    /// </summary>
    string ServerUrl { get; }

    /// <summary>
    /// 맵 주소
    /// </summary>
    string MapUrl { get; }

    /// <summary>
    /// 스투어 맵 주소
    /// </summary>
    string StoreMapUrl { get; }

    /// <summary>
    /// 인증서 주소
    /// </summary>
    string CertificationUrl { get; }

    /// <summary>
    /// VoC 주소
    /// </summary>
    string VocUrl { get; }

    /// <summary>
    /// 구글 애널리틱스 API KEY
    /// </summary>
    AnalyticsApiKey AnalyticsApiKey { get; }

    /// <summary>
    /// 사용자 토큰
    /// </summary>
    Token Token { get; set; }

    /// <summary>
    /// 사용자 정보
    /// </summary>
    UserInfo User { get; set; }

    /// <summary>
    /// 태그 정보
    /// </summary>
    MetaData MetaData { get; set; }

    /// <summary>
    /// 멀티파트너 리스트
    /// </summary>
    List<PartnerInfo> MultiPartners { get; set; }
    
    /// <summary>
    /// 멀티 파트너 모니터링 사용 여부
    /// </summary>
    bool IsUsedMultiPartnerMonitoring { get; }

    /// <summary>
    /// True only when a token is present; whether it is still usable is checked separately by
    /// IsValidToken.
    /// </summary>
    bool HasToken { get; }

    /// <summary>
    /// Callers use this, not HasToken, before making authenticated calls.
    /// </summary>
    bool IsValidToken { get; }

    Preferences Preferences { get; set; }

    /// <summary>
    /// 사용자 설정을 저장한다.
    /// </summary>
    /// <param name="fileName">파일 명</param>
    /// <param name="obj">객체</param>
    /// <returns>파일 생성 여부</returns>
    bool Save(string fileName, object obj);

    /// <summary>
    /// 사용자 설정을 읽는다.
    /// </summary>
    /// <typeparam name="T">타입</typeparam>
    /// <param name="fileName">파일 명</param>
    /// <returns>타입</returns>
    T Read<T>(string fileName);

    /// <summary>
    /// 전체 사용자 설정을 읽는다.
    /// </summary>
    void Read();

    /// <summary>
    /// 사용자 설정 파일을 지운다.
    /// </summary>
    /// <param name="fileName">파일 명</param>
    void Delete(string fileName);

    /// <summary>
    /// 사용자 토큰을 제거한다.
    /// </summary>
    void DeleteToken();

    /// <summary>
    /// Turns a JSON string into T; Read&lt;T&gt; loads saved settings into a typed object in the
    /// same way.
    /// </summary>
    T JsonToInstance<T>(string json);
}

/*
 * Holds the client's settings in memory and saves the token and preferences as JSON files in the
 * application data folder. The constructor reads server, map, certification, analytics and VOC
 * addresses from the app configuration, while Read must be called separately to load the saved
 * files. The Token and Preferences setters write to disk first and change the cached value only
 * when the write succeeds. DeleteToken clears both the cached token and its file. User, MetaData
 * and MultiPartners are kept only in memory.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using log4net;
using Newtonsoft.Json;
using TorviVex.Api.Interface;
using ObleMex.Core.Application.Model;
using ObleMex.Core.Application.Service.Interface;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Infrastructure.Model.GoogleAnalytics;

namespace ObleMex.Core.Application.Service
{
    public class UserSettingsService : IUserSettingsService, IApiConfig
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(UserSettingsService));

        private const string TokenFileName = "token.data";
        private const string PreferencesFileName = "preferences.data";
        private const string MapFileName = "map.html";
        private const string StoreMapFileName = "store_map.html";

        private Token _token;
        private Preferences _preferences;

        public string ServerUrl { get; }
        public string MapUrl { get; }
        public string StoreMapUrl { get; }
        public string CertificationUrl { get; }
        public AnalyticsApiKey AnalyticsApiKey { get; }
        public string VocUrl { get; }

        public Token Token
        {
            get => _token;
            set
            {
                // When the write fails, the setter keeps the previous token and reports nothing.
                // Assigning null writes the JSON literal null, which Read later turns back into a
                // null token.
                if (Save(TokenFileName, value))
                    _token = value;
            }
        }

        public bool HasToken => _token != null;

        /// <summary>
        /// Requires more than ten minutes left: a token expiring at 12:05 is already invalid at
        /// 11:56, because 12:06 is not earlier than 12:05.
        /// </summary>
        public bool IsValidToken => HasToken && _token.ExpiresAt > ServerDateTime.Now.AddMinutes(10);

        public UserInfo User { get; set; }

        public MetaData MetaData { get; set; }

        /// <summary>
        /// True only with two or more partners; a null or single-entry list gives false.
        /// </summary>
        public bool IsUsedMultiPartnerMonitoring => MultiPartners?.Count > 1;
        
        public List<PartnerInfo> MultiPartners { get; set; }

        public Preferences Preferences
        {
            get => _preferences;
            set
            {
                if (Save(PreferencesFileName, value))
                    _preferences = value;
            }
        }
        
        public UserSettingsService()
        {
            // AppSettings.Get returns null for a missing key, so ServerUrl and VocUrl are simply
            // null rather than failing here.
            ServerUrl = ConfigurationManager.AppSettings.Get("server_url");
            // A relative address is taken from the program's folder.
            CertificationUrl = new Uri(new Uri(AppDomain.CurrentDomain.BaseDirectory), ConfigurationManager.AppSettings.Get("certification_url")).AbsoluteUri;
            // Path.Combine joins the configured map location with the HTML file name; a relative
            // folder is taken from the program's folder, and the result is a URI, so a query the
            // callers append stays a query. A missing map_url setting makes Path.Combine throw in
            // the constructor.
            MapUrl = new Uri(new Uri(AppDomain.CurrentDomain.BaseDirectory), Path.Combine(ConfigurationManager.AppSettings.Get("map_url"), MapFileName)).AbsoluteUri;
            StoreMapUrl = new Uri(new Uri(AppDomain.CurrentDomain.BaseDirectory), Path.Combine(ConfigurationManager.AppSettings.Get("map_url"), StoreMapFileName)).AbsoluteUri;
            AnalyticsApiKey = new AnalyticsApiKey(ConfigurationManager.AppSettings.Get("ga_api_secret"), ConfigurationManager.AppSettings.Get("ga_measurement_id"));
            VocUrl = ConfigurationManager.AppSettings.Get("voc_url");
        }

        /**
         * Json 형식으로 변환하여 설정 파일 저장
         */
        public bool Save(string fileName, object obj)
        {
            try
            {
                // Any exception, whether from creating the folder, serializing or writing, becomes
                // a false result and nothing is logged, unlike Read and Delete.
                var filePath = GetDataFilePath(fileName);
                var dataString = JsonConvert.SerializeObject(obj);
                File.WriteAllText(filePath, dataString);
                
                return true;
            }
            catch
            {
                return false;
            }
        }

        /**
         * Json 형식의 설정 파일 읽기
         */
        public T Read<T>(string fileName)
        {
            try
            {
                var filePath = GetDataFilePath(fileName);

                // A missing file is not an error: it falls through to default(T) without logging.
                // Unreadable or malformed JSON is logged and also gives default(T).
                if (File.Exists(filePath))
                {
                    var json = File.ReadAllText(filePath);

                    return JsonConvert.DeserializeObject<T>(json);
                }
            }
            catch (Exception e)
            {
                _logger.Error("Failed to read settings file: " + fileName, e);
            }
            
            return default(T); 
        }

        public void Read()
        {
            _token = Read<Token>(TokenFileName);
            // Only the preferences get a fallback; a missing token file leaves _token null, so
            // HasToken is false.
            _preferences = Read<Preferences>(PreferencesFileName) ?? new Preferences(true, true, 3, AddressType.BUNJI);
        }

        /// <summary>
        /// Deleting a file that does not exist does nothing; other failures are logged and
        /// swallowed.
        /// </summary>
        public void Delete(string fileName)
        {
            try
            {
                var filePath = GetDataFilePath(fileName);

                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
            catch (Exception e)
            {
                _logger.Error("Failed to delete settings file: " + fileName, e);
            }
        }

        public void DeleteToken()
        {
            // The cached token is cleared even if deleting the file fails, and in that case the
            // next Read loads the old token again.
            _token = null;
            Delete(TokenFileName);
        }

        public string GetAccessToken()
        {
            return Token?.AccessToken;
        }

        /// <summary>
        /// Unlike Read&lt;T&gt;, malformed JSON throws to the caller here.
        /// </summary>
        public T JsonToInstance<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        private string GetDataFolderPath()
        {
            var filePath = CoreApp.AppDataPath; // 사용자 계정 폴더

            // Runs on every save, read and delete, so a removed folder is recreated on the next
            // access.
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }

            return filePath;
        }

        private string GetDataFilePath(string fileName)
        {
            return Path.Combine(GetDataFolderPath(), fileName);
        }
    }
}

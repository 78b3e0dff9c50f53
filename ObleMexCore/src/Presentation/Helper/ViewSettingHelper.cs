/*
 * Persists data grid column settings as indented JSON files, one per name, in a folder under the
 * roaming application data directory. Save creates the folder if needed and, on any failure, sends
 * an ExceptionMessage and deletes the target path. Load returns null when no file exists. All
 * methods build paths with the same name-to-file rule, and DeleteSetting removes one named file or
 * every file matching that pattern.
 */
using System.Collections.Generic;
using System.IO;
using CommunityToolkit.Mvvm.Messaging;
using Newtonsoft.Json;
using ObleMex.Core.Presentation.Model;
using ObleMex.Core.Presentation.ViewModel.Message;
using Formatting = Newtonsoft.Json.Formatting;

namespace ObleMex.Core.Presentation.Helper
{
    public static class ViewSettingHelper
    {
        /// <summary>
        /// The name fills the placeholder, e.g. "Order" gives DataGridSettings.Order.json.
        /// </summary>
        private const string FileNameFormat = "DataGridSettings.{0}.json";
        private static readonly string _folder;
        private static readonly string _filePath;

        static ViewSettingHelper()
        {
            // C:\Users\User\AppData\Roaming\ValbeRex\ObleMex
            _folder      = @"ValbeRex\ObleMex";
            // Computed once in the static constructor; every path this class uses sits in this
            // folder.
            _filePath    = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), _folder);
        }

        /// <summary>
        /// 컬럼 정보 저장
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="name"></param>
        public static void Save(object obj, string name)
        {
            var path = GetFileName(name);
            try
            {
                if (!Directory.Exists(_filePath))
                    Directory.CreateDirectory(_filePath);
                
                File.WriteAllText(path, JsonConvert.SerializeObject(obj, Formatting.Indented));
            }
            catch (System.Exception e)
            {
                WeakReferenceMessenger.Default.Send(new ExceptionMessage(e, "컬럼 저장"));
                // Removes a possibly partial file so a later Load does not read it.
                File.Delete(path);
            }
        }
        
        /// <summary>
        /// 컬럼 정보 로드
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static List<DataGridColumnSetting> Load(string name)
        {
            var path = GetFileName(name);
            // With no saved file the result is null rather than an empty list.
            if (!File.Exists(path))  
                return null;

            using (var reader = File.OpenText(path))
            {
                // IgnoreAndPopulate sets members missing from the file to their DefaultValue
                // attribute values.
                var settings = new JsonSerializer
                {
                    DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate
                };

                return (List<DataGridColumnSetting>)settings.Deserialize(reader, typeof(List<DataGridColumnSetting>));
            }
        }

        /// <summary>
        /// 컬럼 설정 파일 경로
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private static string GetFileName(string name)
        {
            return Path.Combine(_filePath, string.Format(FileNameFormat, name));
        }
        
        public static void DeleteSetting(string name)
        {
            File.Delete(GetFileName(name));
        }

        public static void DeleteSetting()
        {
            if (!Directory.Exists(_filePath))
                return;

            // The * in the pattern matches every saved setting file, whatever its name.
            foreach (var file in Directory.GetFiles(_filePath, string.Format(FileNameFormat, "*")))
                File.Delete(file);
        }
    }
}

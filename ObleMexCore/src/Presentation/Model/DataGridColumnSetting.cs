/*
 * Holds one grid column's saved layout under fixed JSON key names, so it can be written out and
 * read back.
 */
using Newtonsoft.Json;
using System.ComponentModel;

namespace ObleMex.Core.Presentation.Model
{
    public class DataGridColumnSetting
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("diplayIndex")]
        public int DisplayIndex { get; set; }

        [JsonProperty("index")]
        public int Index { get; set; }

        [JsonProperty("header")]
        public string Header { get; set; }

        [JsonProperty("width")]
        public double Width { get; set; }

        /// <summary>
        /// With Populate, a missing isVisible key is filled from DefaultValue, so absent entries
        /// come back visible.
        /// </summary>
        [DefaultValue(true)]
        [JsonProperty("isVisible", DefaultValueHandling = DefaultValueHandling.Populate)]
        public bool IsVisible { get; set; }

        /// <summary>
        /// There is no DefaultValue here, so a missing key populates false.
        /// </summary>
        [JsonProperty("isEnabled", DefaultValueHandling = DefaultValueHandling.Populate)]
        public bool IsEnabled { get; set; }
    }
}

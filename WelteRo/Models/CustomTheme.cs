/*
 * Models a stored theme with its definition text and binary assets, and reads theme JSON into
 * CustomThemeJson, whose string properties bind to hyphenated keys such as primary-color. FromJson
 * deserialises with the shared Converter.Settings.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace WelteRo.Models
{
    public class CustomTheme
    {
        public Guid Id { get; set; }
        public System.Guid? User_Id { get; set; }
        public string Description { get; set; }
        public string ThemeDefinition { get; set; }
        public System.DateTime UtcLastUpdate { get; set; }
        public bool IsSystemTheme { get; set; }

        public virtual ICollection<CustomThemeAsset> Assets { get; set; }
    }

    public class CustomThemeAsset
    {
        public System.Guid Id { get; set; }
        public System.Guid CustomTheme_Id { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Raw asset bytes held in memory as one array.
        /// </summary>
        public byte[] Contents { get; set; }
    }

    public class CustomThemeJson
    {
        /// <summary>
        /// JsonProperty maps each hyphenated JSON key to its property; keys absent from the JSON
        /// leave the property null.
        /// </summary>
        [JsonProperty("primary-color")]
        public string PrimaryColor { get; set; }

        [JsonProperty("secondary-color")]
        public string SecondaryColor { get; set; }

        [JsonProperty("main-font-family")]
        public string MainFontFamily { get; set; }

        [JsonProperty("body-font-color")]
        public string BodyFontColor { get; set; }

        [JsonProperty("app-background")]
        public string AppBackground { get; set; }

        [JsonProperty("app-background-image")]
        public string AppBackgroundImage { get; set; }

        [JsonProperty("logo-image")]
        public string LogoImage { get; set; }

        [JsonProperty("report-logo-image")]
        public string ReportLogoImage { get; set; }

        public static CustomThemeJson FromJson(string json) => JsonConvert.DeserializeObject<CustomThemeJson>(json, Converter.Settings);
    }

    internal static class Converter
    {
        /// <summary>
        /// One shared instance used by FromJson. Dollar-prefixed metadata keys are not read, and
        /// date-like strings stay strings rather than becoming DateTime. The ISO converter treats a
        /// timestamp without an offset as UTC.
        /// </summary>
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            Converters =
            {
                new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeStyles = DateTimeStyles.AssumeUniversal }
            },
        };
    }
}

/*
 * Holds fixed build metadata and version tables as static read-only values, set in each class's
 * type initializer on first use. There are no methods: callers read the fields directly. A bad
 * value here fails at type initialization rather than at the point where it is read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Global.Config
{
    public static class BuildInfo
    {
        public static readonly string ProductCulture = "en-US";
        public static readonly string ProductUICulture = "en";
        public static readonly string ProductLocale = "CN";
        public static readonly string ProductVersion = "2.4.9.0";
        public static readonly string ProductVariant = "ZenvalorDroidEnterprise Demo";
        public static readonly string ProductSuffix = "";
        public static readonly string Manufacturer = "CyneRex";
        /// <summary>
        /// The build id is the pipeline id followed by the same month.day.year text that BuildDate
        /// parses, so change them together.
        /// </summary>
        public static readonly string BuildId = "199676.03.04.2026";
        public static readonly string PipelineId = "199676";
        public static readonly string CommitShortSha = "faaf37f9";
        /// <summary>
        /// ParseExact requires exactly two-digit month, two-digit day and four-digit year, so
        /// "03.04.2026" is March 4. A mismatch throws during type initialization, which makes every
        /// member of this class unreadable.
        /// </summary>
        public static readonly DateTime BuildDate = System.DateTime.ParseExact("03.04.2026", "MM.dd.yyyy", CultureInfo.InvariantCulture);
    }
}

namespace BuildInfo
{
    public static class VersionsInfo
    {
        //sortable versions list in descending order
        public static string[] VersionsCollection { get; } = { "2.4.9.0", "2.4.8.0", "2.4.7.0", "2.4.6.0", "2.4.5.0", "2.4.4.0", "2.4.3.0", "2.4.2.0", "2.4.1.0", "2.4.0.0", "2.3.11.0", "2.3.10.1", "2.3.10.0", "2.3.9.0", "2.3.8.0", "2.3.7.0", "2.3.6.0", "2.3.5.0", "2.3.4.0", "2.3.3.0", "2.3.2.0", "2.3.1.0", "2.3.0.0", "2.2.5.0", "2.2.4.0", "2.2.3.0", "2.2.2.0", "2.2.1.0", "2.2.0.0", "2.1.0.0", "2.0.0.0", "1.2.0.0", "1.1.1.0", "1.1.0.0", "1.0.0.0" }; 

        public static SortedList<string, string> Zp7ToZp5VersionsMapping { get; } = new SortedList<string, string>
        {
            { "7.8.16.0", "5.47.0.0" }, { "7.8.15.0", "5.47.0.0" }, { "7.8.14.1", "5.47.0.0" }, { "7.8.14.0", "5.47.0.0" },
            { "7.8.13.0", "5.47.0.0" }, { "7.8.12.0", "5.47.0.0" }, { "7.8.11.0", "5.47.0.0" }, { "7.8.10.0", "5.47.0.0" },
            { "7.8.9.0", "5.47.0.0" }, { "7.8.8.0", "5.47.0.0" }, { "7.8.7.0", "5.47.0.0" }, { "7.8.6.0", "5.47.0.0" },
            { "7.8.5.0", "5.47.0.0" }, { "7.8.4.1", "5.47.0.0" }, { "7.8.4.0", "5.47.0.0" }, { "7.8.3.0", "5.47.0.0" },
            { "7.8.2.0", "5.47.0.0" }, { "7.8.1.0", "5.47.0.0" }, { "7.8.0.0", "5.47.0.0" }, { "7.7.21.0", "5.47.0.0" },
            { "7.7.20.0", "5.47.0.0" }, { "7.7.19.0", "5.47.0.0" }, { "7.7.18.1", "5.47.0.0" }, { "7.7.18.0", "5.47.0.0" },
            { "7.7.17.0", "5.47.0.0" }, { "7.7.16.0", "5.47.0.0" }, { "7.7.15.0", "5.47.0.0" }, { "7.7.14.0", "5.47.0.0" },
            { "7.7.13.0", "5.47.0.0" }, { "7.7.12.0", "5.47.0.0" }, { "7.7.11.0", "5.47.0.0" }, { "7.7.10.0", "5.47.0.0" },
            { "7.7.9.0", "5.47.0.0" }, { "7.7.8.0", "5.47.0.0" }, { "7.7.7.0", "5.47.0.0" }, { "7.7.6.0", "5.47.0.0" },
            { "7.7.5.0", "5.47.0.0" }, { "7.7.4.0", "5.47.0.0" }, { "7.7.3.0", "5.47.0.0" }, { "7.7.2.0", "5.47.0.0" },
            { "7.7.1.0", "5.47.0.0" }, { "7.7.0.0", "5.47.0.0" }, { "7.6.1.0", "5.47.0.0" }, { "7.6.0.0", "5.47.0.0" },
            { "7.5.1.0", "5.47.0.0" }, { "7.5.0.0", "5.47.0.0" }, { "7.4.0.0", "5.47.0.0" }, { "7.3.2.1", "5.47.0.0" },
            { "7.3.2.0", "5.47.0.0" }, { "7.3.1.1", "5.47.0.0" }, { "7.3.1.0", "5.47.0.0" }, { "7.3.0.0", "5.47.0.0" },
            { "7.2.1.1", "5.47.0.0" }, { "7.2.1.0", "5.47.0.0" }, { "7.2.0.0", "5.47.0.0" }, { "7.1.7.1", "5.46.0.0" },
            { "7.1.7.0", "5.46.0.0" }, { "7.1.6.1", "5.45.0.0" }, { "7.1.6.0", "5.45.0.0" }, { "7.1.5.0", "5.44.0.0" },
            { "7.1.4.0", "5.43.0.0" }, { "7.1.3.0", "5.42.0.0" }
        };
    }
}

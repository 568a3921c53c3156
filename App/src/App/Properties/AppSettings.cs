/*
 * Keeps the user's download, conversion, search and quality choices in the user-scoped application
 * settings, each property reading and writing the entry of its own name through the base indexer.
 * Callers share the one instance behind Default. SettingsForm fills its controls from it and
 * writes them back before calling Save, so no change reaches disk until Save runs. Only
 * DownloadPath alters what it reads, turning an empty stored path into the documents folder.
 */
using System;
using System.Configuration;
using SVD.Extensions;

namespace App.Properties
{
    internal sealed class AppSettings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that each read and write of a setting takes a lock.
        /// </summary>
        private static AppSettings defaultInstance = ((AppSettings)(ApplicationSettingsBase.Synchronized(new AppSettings())));

        public static AppSettings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        /// <summary>
        /// The folder downloads go to; left empty, the user's documents folder.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DownloadPath
        {
            get
            {
                // The fallback is worked out on each read and never stored. But SettingsForm shows
                // this value and saves it back, so after its first OK the stored path is the
                // documents folder itself, not empty.
                string path = (string)this["DownloadPath"];
                return string.IsNullOrEmpty(path) ? Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) : path;
            }
            set
            {
                this["DownloadPath"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("4")]
        public int MaxDowloads
        {
            get
            {
                // The key must equal the property name: the base class finds the setting by that
                // name and throws SettingsPropertyNotFoundException for an unknown one.
                return (int)this["MaxDowloads"];
            }
            set
            {
                this["MaxDowloads"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("2")]
        public int MaxDomainDownloads
        {
            get
            {
                return (int)this["MaxDomainDownloads"];
            }
            set
            {
                this["MaxDomainDownloads"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("2")]
        public int MaxConcurentConvert
        {
            get
            {
                return (int)this["MaxConcurentConvert"];
            }
            set
            {
                this["MaxConcurentConvert"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("10")]
        public int SearchCount
        {
            get
            {
                return (int)this["SearchCount"];
            }
            set
            {
                this["SearchCount"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool PreferList
        {
            get
            {
                return (bool)this["PreferList"];
            }
            set
            {
                this["PreferList"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Quality720P")]
        public VideoQuality YoutTubeQ
        {
            get
            {
                // The default text must name a VideoQuality member, since the value is converted
                // to the enum from that text.
                return (VideoQuality)this["YoutTubeQ"];
            }
            set
            {
                this["YoutTubeQ"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool DeleteSource
        {
            get
            {
                return (bool)this["DeleteSource"];
            }
            set
            {
                this["DeleteSource"] = value;
            }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Pass
        {
            get
            {
                return (string)this["Pass"];
            }
            set
            {
                this["Pass"] = value;
            }
        }
    }
}

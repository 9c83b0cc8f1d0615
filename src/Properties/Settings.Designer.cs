namespace Elnolin.Plugins.Photobook.Properties {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        private readonly System.Collections.Generic.Dictionary<string, Func<string>> placeholders;

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        private static readonly System.Text.RegularExpressions.Regex PlaceHolderRegex = new System.Text.RegularExpressions.Regex(@"(?<" + PlaceHolderName + @">{.*?})");
        private const string PlaceHolderName = "PlaceHolder";

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{ECommerceBridgeBaseUrl}/Gateway.aspx")]
        public string GatewayUrl {
            get {
                return ((string)(this["GatewayUrl"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{LocalMediaClip}\\PhotobookModule.swf")]
        public string PhotobookModuleSwfPath {
            get {
                return ((string)(this["PhotobookModuleSwfPath"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{LocalMediaClip}\\Launcher.swf")]
        public string LauncherSwfPath {
            get {
                return ((string)(this["LauncherSwfPath"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{LocalMediaClip}\\framework_3.5.0.12683.swz")]
        public string FlexFramework35SwzPath {
            get {
                return ((string)(this["FlexFramework35SwzPath"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{ModulesBaseUrl}/PhotobookModule.swf")]
        public string PhotobookModuleSwfUrl {
            get {
                return ((string)(this["PhotobookModuleSwfUrl"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{ModulesBaseUrl}/Launcher.swf")]
        public string LauncherSwfUrl {
            get {
                return ((string)(this["LauncherSwfUrl"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{ModulesBaseUrl}/framework_3.5.0.12683.swz")]
        public string FlexFramework35SwzUrl {
            get {
                return ((string)(this["FlexFramework35SwzUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{PhotoServicesHostUrl}/PhotoService/")]
        public string PhotoServiceBaseUrl {
            get {
                return ((string)(this["PhotoServiceBaseUrl"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://rest.photovendor.example")]
        public string RestMyNeroServiceUrl {
            get {
                return ((string)(this["RestMyNeroServiceUrl"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{LocalMediaClip}\\minversions.xml")]
        public string MinVersionsXmlPath {
            get {
                return ((string)(this["MinVersionsXmlPath"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{ModulesBaseUrl}/minversions.xml")]
        public string MinVersionsXmlUrl {
            get {
                return ((string)(this["MinVersionsXmlUrl"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{ModulesBaseUrl}/GreetingCardModule.swf")]
        public string GreetingCardModuleSwfUrl {
            get {
                return ((string)(this["GreetingCardModuleSwfUrl"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{LocalMediaClip}\\GreetingCardModule.swf")]
        public string GreetingCardModuleSwfPath {
            get {
                return ((string)(this["GreetingCardModuleSwfPath"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{ModulesBaseUrl}/CalendarModule.swf")]
        public string CalendarModuleSwfUrl {
            get {
                return ((string)(this["CalendarModuleSwfUrl"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{LocalMediaClip}\\CalendarModule.swf")]
        public string CalendarModuleSwfPath {
            get {
                return ((string)(this["CalendarModuleSwfPath"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{ECommerceBridgeBaseUrl}/Inventory/amer/version.txt")]
        public string AmerVersionTxtUrl {
            get {
                return ((string)(this["AmerVersionTxtUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{LocalMediaClip}\\amer_version.txt")]
        public string AmerVersionTxtPath {
            get {
                return ((string)(this["AmerVersionTxtPath"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{ECommerceBridgeBaseUrl}/Inventory/emea/version.txt")]
        public string EmeaVersionTxtUrl {
            get {
                return ((string)(this["EmeaVersionTxtUrl"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{LocalMediaClip}\\emea_version.txt")]
        public string EmeaVersionTxtPath {
            get {
                return ((string)(this["EmeaVersionTxtPath"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("errors")]
        public string ErrorReportingRelativeUrl {
            get {
                return ((string)(this["ErrorReportingRelativeUrl"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://photoservices.photovendor.example")]
        public string PhotoServicesHostUrl {
            get {
                return ((string)(this["PhotoServicesHostUrl"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{PhotoServicesHostUrl}/ECommerceBridge")]
        public string ECommerceBridgeBaseUrl {
            get {
                return ((string)(this["ECommerceBridgeBaseUrl"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{ECommerceBridgeBaseUrl}/Modules")]
        public string ModulesBaseUrl {
            get {
                return ((string)(this["ModulesBaseUrl"]));
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Region {
            get {
                return ((string)(this["Region"]));
            }
            set {
                this["Region"] = value;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("25000000")]
        public int MaxResolution {
            get {
                return ((int)(this["MaxResolution"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsDebugEnabled {
            get {
                return ((bool)(this["IsDebugEnabled"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsConsoleEnabled {
            get {
                return ((bool)(this["IsConsoleEnabled"]));
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowProductSelection {
            get {
                return ((bool)(this["ShowProductSelection"]));
            }
            set {
                this["ShowProductSelection"] = value;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://photo-products.photovendor.example/photo-products/Start.aspx")]
        public string PhotoProductSelectionUrl {
            get {
                return ((string)(this["PhotoProductSelectionUrl"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool bringCloudFilesLocal {
            get {
                return ((bool)(this["bringCloudFilesLocal"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShowBackEndVersionInformation {
            get {
                return ((bool)(this["ShowBackEndVersionInformation"]));
            }
        }

        public Settings()
        {
            placeholders = new Dictionary<string, Func<string>>
                {
                    {"{LocalMediaClip}", () => Models.ProjectLayout.MediaClipBinariesFolder.FullName},
                    {"{PhotoServicesHostUrl}", () => PhotoServicesHostUrl},
                    {"{ECommerceBridgeBaseUrl}", () => ECommerceBridgeBaseUrl},
                    {"{ModulesBaseUrl}", () => ModulesBaseUrl}
                };
        }

        public string ExpandString(string value)
        {
            System.Text.RegularExpressions.Match m;
            int start = 0;
            do
            {
                m = PlaceHolderRegex.Match(value, start);
                if (m.Success)
                {
                    var g = m.Groups[PlaceHolderName];
                    if (placeholders.Keys.Contains(g.Value))
                    {
                        value = value.Replace(g.Value, placeholders[g.Value]());
                    }
                    else
                    {
                        start = m.Index + 1;
                    }
                }
            } while (m.Success);

            return value;
        }
    }
}

namespace SimpleFxInformation.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SimpleFxInformation.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AUDJPY {
            get {
                return ResourceManager.GetString("AUDJPY", resourceCulture);
            }
        }
        
        internal static string AUDUSD {
            get {
                return ResourceManager.GetString("AUDUSD", resourceCulture);
            }
        }
        
        internal static string CADJPY {
            get {
                return ResourceManager.GetString("CADJPY", resourceCulture);
            }
        }
        
        internal static string CADUSD {
            get {
                return ResourceManager.GetString("CADUSD", resourceCulture);
            }
        }
        
        internal static string EURJPY {
            get {
                return ResourceManager.GetString("EURJPY", resourceCulture);
            }
        }
        
        internal static string EURUSD {
            get {
                return ResourceManager.GetString("EURUSD", resourceCulture);
            }
        }
        
        internal static string FILE_NAME {
            get {
                return ResourceManager.GetString("FILE_NAME", resourceCulture);
            }
        }
        
        internal static string FOLDER_NAME {
            get {
                return ResourceManager.GetString("FOLDER_NAME", resourceCulture);
            }
        }
        
        internal static string GBPJPY {
            get {
                return ResourceManager.GetString("GBPJPY", resourceCulture);
            }
        }
        
        internal static string GBPUSD {
            get {
                return ResourceManager.GetString("GBPUSD", resourceCulture);
            }
        }
        
        internal static string MSG_ABNORMAL_END {
            get {
                return ResourceManager.GetString("MSG_ABNORMAL_END", resourceCulture);
            }
        }
        
        internal static string MSG_ERR_ARGUMENT {
            get {
                return ResourceManager.GetString("MSG_ERR_ARGUMENT", resourceCulture);
            }
        }
        
        internal static string MSG_ERR_INCORRECT_DATA {
            get {
                return ResourceManager.GetString("MSG_ERR_INCORRECT_DATA", resourceCulture);
            }
        }
        
        internal static string MSG_ERR_LOGICAL {
            get {
                return ResourceManager.GetString("MSG_ERR_LOGICAL", resourceCulture);
            }
        }
        
        internal static string MSG_ERR_NOINPUT {
            get {
                return ResourceManager.GetString("MSG_ERR_NOINPUT", resourceCulture);
            }
        }
        
        internal static string MSG_ERR_NOT_DATE {
            get {
                return ResourceManager.GetString("MSG_ERR_NOT_DATE", resourceCulture);
            }
        }
        
        internal static string MSG_ERR_NOT_NUMERIC {
            get {
                return ResourceManager.GetString("MSG_ERR_NOT_NUMERIC", resourceCulture);
            }
        }
        
        internal static string MSG_ERR_NO_MATCHING_DATA {
            get {
                return ResourceManager.GetString("MSG_ERR_NO_MATCHING_DATA", resourceCulture);
            }
        }
        
        internal static string MSG_NORMAL_END {
            get {
                return ResourceManager.GetString("MSG_NORMAL_END", resourceCulture);
            }
        }
        
        internal static string MSG_WARNING_CHECK {
            get {
                return ResourceManager.GetString("MSG_WARNING_CHECK", resourceCulture);
            }
        }
        
        internal static string MSG_WARNING_DELETE {
            get {
                return ResourceManager.GetString("MSG_WARNING_DELETE", resourceCulture);
            }
        }
        
        internal static string MSG_WARNING_NOT_USED {
            get {
                return ResourceManager.GetString("MSG_WARNING_NOT_USED", resourceCulture);
            }
        }
        
        internal static string NZDJPY {
            get {
                return ResourceManager.GetString("NZDJPY", resourceCulture);
            }
        }
        
        internal static string NZDUSD {
            get {
                return ResourceManager.GetString("NZDUSD", resourceCulture);
            }
        }
        
        internal static string TITLE_DIALOG_CHECK {
            get {
                return ResourceManager.GetString("TITLE_DIALOG_CHECK", resourceCulture);
            }
        }
        
        internal static string TITLE_FX_DAIRY_ANALYZE {
            get {
                return ResourceManager.GetString("TITLE_FX_DAIRY_ANALYZE", resourceCulture);
            }
        }
        
        internal static string TITLE_FX_DAIRY_INFORMATION {
            get {
                return ResourceManager.GetString("TITLE_FX_DAIRY_INFORMATION", resourceCulture);
            }
        }
        
        internal static string USDJPY {
            get {
                return ResourceManager.GetString("USDJPY", resourceCulture);
            }
        }
        
        internal static string XML_CURRENCY_PAIR {
            get {
                return ResourceManager.GetString("XML_CURRENCY_PAIR", resourceCulture);
            }
        }
        
        internal static string XML_END_BID {
            get {
                return ResourceManager.GetString("XML_END_BID", resourceCulture);
            }
        }
        
        internal static string XML_FXDATA_KEY {
            get {
                return ResourceManager.GetString("XML_FXDATA_KEY", resourceCulture);
            }
        }
        
        internal static string XML_HIGH_BID {
            get {
                return ResourceManager.GetString("XML_HIGH_BID", resourceCulture);
            }
        }
        
        internal static string XML_LOW_BID {
            get {
                return ResourceManager.GetString("XML_LOW_BID", resourceCulture);
            }
        }
    }
}

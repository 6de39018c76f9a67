namespace MyClassLibrary.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MyClassLibrary.Properties.Resource", typeof(Resource).Assembly);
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
        
        internal static string DATA_FOLDER {
            get {
                return ResourceManager.GetString("DATA_FOLDER", resourceCulture);
            }
        }
        
        internal static string DEFAULT_NAME {
            get {
                return ResourceManager.GetString("DEFAULT_NAME", resourceCulture);
            }
        }
        
        internal static string DIALOG_TITLE {
            get {
                return ResourceManager.GetString("DIALOG_TITLE", resourceCulture);
            }
        }
        
        internal static string ERR_ARGUMENT {
            get {
                return ResourceManager.GetString("ERR_ARGUMENT", resourceCulture);
            }
        }
        
        internal static string ERR_DATA_ACCESS {
            get {
                return ResourceManager.GetString("ERR_DATA_ACCESS", resourceCulture);
            }
        }
        
        internal static string ERR_DATA_DUPLICATE {
            get {
                return ResourceManager.GetString("ERR_DATA_DUPLICATE", resourceCulture);
            }
        }
        
        internal static string ERR_DATA_EMPTY {
            get {
                return ResourceManager.GetString("ERR_DATA_EMPTY", resourceCulture);
            }
        }
        
        internal static string ERR_DATA_STRUCT {
            get {
                return ResourceManager.GetString("ERR_DATA_STRUCT", resourceCulture);
            }
        }
        
        internal static string ERR_LOGICAL {
            get {
                return ResourceManager.GetString("ERR_LOGICAL", resourceCulture);
            }
        }
        
        internal static string EXCEL_BOOK {
            get {
                return ResourceManager.GetString("EXCEL_BOOK", resourceCulture);
            }
        }
        
        internal static string EXCEL_DEFAULT {
            get {
                return ResourceManager.GetString("EXCEL_DEFAULT", resourceCulture);
            }
        }
        
        internal static string EXCEL_FILTER {
            get {
                return ResourceManager.GetString("EXCEL_FILTER", resourceCulture);
            }
        }
        
        internal static string EXCEL_SHEEET {
            get {
                return ResourceManager.GetString("EXCEL_SHEEET", resourceCulture);
            }
        }
        
        internal static string EXCEL_SUFFIX {
            get {
                return ResourceManager.GetString("EXCEL_SUFFIX", resourceCulture);
            }
        }
        
        internal static string LABEL_DATA {
            get {
                return ResourceManager.GetString("LABEL_DATA", resourceCulture);
            }
        }
        
        internal static string LABEL_KEY {
            get {
                return ResourceManager.GetString("LABEL_KEY", resourceCulture);
            }
        }
        
        internal static string LABEL_NAME {
            get {
                return ResourceManager.GetString("LABEL_NAME", resourceCulture);
            }
        }
        
        internal static string LABEL_VALUE {
            get {
                return ResourceManager.GetString("LABEL_VALUE", resourceCulture);
            }
        }
        
        internal static string TEMP_SUFFIX {
            get {
                return ResourceManager.GetString("TEMP_SUFFIX", resourceCulture);
            }
        }
        
        internal static string XML_DATA_PART {
            get {
                return ResourceManager.GetString("XML_DATA_PART", resourceCulture);
            }
        }
        
        internal static string XML_KEY_COUNTER {
            get {
                return ResourceManager.GetString("XML_KEY_COUNTER", resourceCulture);
            }
        }
        
        internal static string XML_ROOT {
            get {
                return ResourceManager.GetString("XML_ROOT", resourceCulture);
            }
        }
    }
}

namespace ZentaVia.Resources {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde automatisch von der StronglyTypedResourceBuilder-Klasse
    // über ein Tool wie ResGen oder Visual Studio generiert.
    // Um Mitglieder hinzuzufügen oder zu entfernen, bearbeiten Sie die ".ResX"-Datei und führen Sie dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class AppResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResources() {
        }
        
        /// <summary>
        ///   Gibt die vom System.Resources.ResourceManager für diese Klasse verwendete zwischengespeicherte
        ///   Instanz zurück.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZentaVia.Resources.AppResources", typeof(AppResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string Address {
            get {
                return ResourceManager.GetString("Address", resourceCulture);
            }
        }
        
        public static string AddressHutList {
            get {
                return ResourceManager.GetString("AddressHutList", resourceCulture);
            }
        }
        
        public static string Age {
            get {
                return ResourceManager.GetString("Age", resourceCulture);
            }
        }
        
        public static string AgeResidentList {
            get {
                return ResourceManager.GetString("AgeResidentList", resourceCulture);
            }
        }
        
        public static string ApkUri {
            get {
                return ResourceManager.GetString("ApkUri", resourceCulture);
            }
        }
        
        public static string Couple {
            get {
                return ResourceManager.GetString("Couple", resourceCulture);
            }
        }
        
        public static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }
        
        public static string DescriptionHutList {
            get {
                return ResourceManager.GetString("DescriptionHutList", resourceCulture);
            }
        }
        
        public static string DescriptionResidentList {
            get {
                return ResourceManager.GetString("DescriptionResidentList", resourceCulture);
            }
        }
        
        public static string Export {
            get {
                return ResourceManager.GetString("Export", resourceCulture);
            }
        }
        
        public static string Female {
            get {
                return ResourceManager.GetString("Female", resourceCulture);
            }
        }
        
        public static string Gender {
            get {
                return ResourceManager.GetString("Gender", resourceCulture);
            }
        }
        
        public static string GenderResidentList {
            get {
                return ResourceManager.GetString("GenderResidentList", resourceCulture);
            }
        }
        
        public static string GeoLocationError {
            get {
                return ResourceManager.GetString("GeoLocationError", resourceCulture);
            }
        }
        
        public static string HutNumber {
            get {
                return ResourceManager.GetString("HutNumber", resourceCulture);
            }
        }
        
        public static string HutNumberHutList {
            get {
                return ResourceManager.GetString("HutNumberHutList", resourceCulture);
            }
        }
        
        public static string LoadingCompleted {
            get {
                return ResourceManager.GetString("LoadingCompleted", resourceCulture);
            }
        }
        
        public static string LoadingError {
            get {
                return ResourceManager.GetString("LoadingError", resourceCulture);
            }
        }
        
        public static string LogIn {
            get {
                return ResourceManager.GetString("LogIn", resourceCulture);
            }
        }
        
        public static string Logout {
            get {
                return ResourceManager.GetString("Logout", resourceCulture);
            }
        }
        
        public static string LogoutMessage {
            get {
                return ResourceManager.GetString("LogoutMessage", resourceCulture);
            }
        }
        
        public static string MalariaDeaths {
            get {
                return ResourceManager.GetString("MalariaDeaths", resourceCulture);
            }
        }
        
        public static string MalariaLastYear {
            get {
                return ResourceManager.GetString("MalariaLastYear", resourceCulture);
            }
        }
        
        public static string Male {
            get {
                return ResourceManager.GetString("Male", resourceCulture);
            }
        }
        
        public static string MessageUpdate {
            get {
                return ResourceManager.GetString("MessageUpdate", resourceCulture);
            }
        }
        
        public static string NetNumber {
            get {
                return ResourceManager.GetString("NetNumber", resourceCulture);
            }
        }
        
        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        public static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }
        
        public static string PleaseStandBy {
            get {
                return ResourceManager.GetString("PleaseStandBy", resourceCulture);
            }
        }
        
        public static string Pregnant {
            get {
                return ResourceManager.GetString("Pregnant", resourceCulture);
            }
        }
        
        public static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        public static string SendHuts1 {
            get {
                return ResourceManager.GetString("SendHuts1", resourceCulture);
            }
        }
        
        public static string SendHuts2 {
            get {
                return ResourceManager.GetString("SendHuts2", resourceCulture);
            }
        }
        
        public static string SendHutsInternet {
            get {
                return ResourceManager.GetString("SendHutsInternet", resourceCulture);
            }
        }
        
        public static string Server {
            get {
                return ResourceManager.GetString("Server", resourceCulture);
            }
        }
        
        public static string Sick {
            get {
                return ResourceManager.GetString("Sick", resourceCulture);
            }
        }
        
        public static string SleepInMosquitoNet {
            get {
                return ResourceManager.GetString("SleepInMosquitoNet", resourceCulture);
            }
        }
        
        public static string TitleHut {
            get {
                return ResourceManager.GetString("TitleHut", resourceCulture);
            }
        }
        
        public static string TitleHutList {
            get {
                return ResourceManager.GetString("TitleHutList", resourceCulture);
            }
        }
        
        public static string TitleLoadingPicture {
            get {
                return ResourceManager.GetString("TitleLoadingPicture", resourceCulture);
            }
        }
        
        public static string TitleResident {
            get {
                return ResourceManager.GetString("TitleResident", resourceCulture);
            }
        }
        
        public static string TitleSending {
            get {
                return ResourceManager.GetString("TitleSending", resourceCulture);
            }
        }
        
        public static string TitleUpdate {
            get {
                return ResourceManager.GetString("TitleUpdate", resourceCulture);
            }
        }
        
        public static string Usercode {
            get {
                return ResourceManager.GetString("Usercode", resourceCulture);
            }
        }
        
        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
    }
}

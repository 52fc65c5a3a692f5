namespace DalbeTo.Patterns.WorkWithPlusSetup {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Messages {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Messages() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DalbeTo.Patterns.WorkWithPlusSetup.Messages", typeof(Messages).Assembly);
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
        
        internal static string _NoTranslation_ExecutingLanguage {
            get {
                return ResourceManager.GetString("_NoTranslation_ExecutingLanguage", resourceCulture);
            }
        }
        
        internal static string _NoTranslation_GXUIURL {
            get {
                return ResourceManager.GetString("_NoTranslation_GXUIURL", resourceCulture);
            }
        }
        
        internal static string Action_Help_BasePath {
            get {
                return ResourceManager.GetString("Action_Help_BasePath", resourceCulture);
            }
        }
        
        internal static string Generic_ButtonCancel {
            get {
                return ResourceManager.GetString("Generic_ButtonCancel", resourceCulture);
            }
        }
        
        internal static string Generic_ButtonNo {
            get {
                return ResourceManager.GetString("Generic_ButtonNo", resourceCulture);
            }
        }
        
        internal static string Generic_ButtonOK {
            get {
                return ResourceManager.GetString("Generic_ButtonOK", resourceCulture);
            }
        }
        
        internal static string Generic_ButtonYes {
            get {
                return ResourceManager.GetString("Generic_ButtonYes", resourceCulture);
            }
        }
        
        internal static string Generic_SavingGeneXusObjectFailed {
            get {
                return ResourceManager.GetString("Generic_SavingGeneXusObjectFailed", resourceCulture);
            }
        }
        
        internal static string Generic_SavingGeneXusObjectSkipped {
            get {
                return ResourceManager.GetString("Generic_SavingGeneXusObjectSkipped", resourceCulture);
            }
        }
        
        internal static string Generic_SavingGeneXusObjectSucceeded {
            get {
                return ResourceManager.GetString("Generic_SavingGeneXusObjectSucceeded", resourceCulture);
            }
        }
        
        internal static string Generic_Wizzard_ButtonBack {
            get {
                return ResourceManager.GetString("Generic_Wizzard_ButtonBack", resourceCulture);
            }
        }
        
        internal static string Generic_Wizzard_ButtonFinish {
            get {
                return ResourceManager.GetString("Generic_Wizzard_ButtonFinish", resourceCulture);
            }
        }
        
        internal static string Generic_Wizzard_ButtonNext {
            get {
                return ResourceManager.GetString("Generic_Wizzard_ButtonNext", resourceCulture);
            }
        }
        
        internal static string WWPSetup_DefaultApplicationLanguage {
            get {
                return ResourceManager.GetString("WWPSetup_DefaultApplicationLanguage", resourceCulture);
            }
        }
        
        internal static string WWPSetup_EnterKey_Description {
            get {
                return ResourceManager.GetString("WWPSetup_EnterKey_Description", resourceCulture);
            }
        }
        
        internal static string WWPSetup_EnterKey_RuntimeFile {
            get {
                return ResourceManager.GetString("WWPSetup_EnterKey_RuntimeFile", resourceCulture);
            }
        }
        
        internal static string WWPSetup_EnterKey_Title {
            get {
                return ResourceManager.GetString("WWPSetup_EnterKey_Title", resourceCulture);
            }
        }
        
        internal static string WWPSetup_ErrorMsg_ErrorDuringInstallation {
            get {
                return ResourceManager.GetString("WWPSetup_ErrorMsg_ErrorDuringInstallation", resourceCulture);
            }
        }
        
        internal static string WWPSetup_ErrorMsg_ErrorDuringUninstallation {
            get {
                return ResourceManager.GetString("WWPSetup_ErrorMsg_ErrorDuringUninstallation", resourceCulture);
            }
        }
        
        internal static string WWPSetup_ErrorMsg_ErrorFinishingInstall {
            get {
                return ResourceManager.GetString("WWPSetup_ErrorMsg_ErrorFinishingInstall", resourceCulture);
            }
        }
        
        internal static string WWPSetup_ErrorMsg_ExtNotFound {
            get {
                return ResourceManager.GetString("WWPSetup_ErrorMsg_ExtNotFound", resourceCulture);
            }
        }
        
        internal static string WWPSetup_ErrorMsg_ExtVersion {
            get {
                return ResourceManager.GetString("WWPSetup_ErrorMsg_ExtVersion", resourceCulture);
            }
        }
        
        internal static string WWPSetup_ErrorMsg_GXUI2 {
            get {
                return ResourceManager.GetString("WWPSetup_ErrorMsg_GXUI2", resourceCulture);
            }
        }
        
        internal static string WWPSetup_ErrorMsg_GXUINotInstalled {
            get {
                return ResourceManager.GetString("WWPSetup_ErrorMsg_GXUINotInstalled", resourceCulture);
            }
        }
        
        internal static string WWPSetup_ErrorMsg_GXUIVersion {
            get {
                return ResourceManager.GetString("WWPSetup_ErrorMsg_GXUIVersion", resourceCulture);
            }
        }
        
        internal static string WWPSetup_ErrorMsg_IncorrectSelectedGeneXusFolder {
            get {
                return ResourceManager.GetString("WWPSetup_ErrorMsg_IncorrectSelectedGeneXusFolder", resourceCulture);
            }
        }
        
        internal static string WWPSetup_ErrorMsg_IncorrectSelectedGeneXusVersion {
            get {
                return ResourceManager.GetString("WWPSetup_ErrorMsg_IncorrectSelectedGeneXusVersion", resourceCulture);
            }
        }
        
        internal static string WWPSetup_ErrorMsg_IncorrectSelectedGXServerFolder {
            get {
                return ResourceManager.GetString("WWPSetup_ErrorMsg_IncorrectSelectedGXServerFolder", resourceCulture);
            }
        }
        
        internal static string WWPSetup_ErrorMsg_SelectedRuntimeNotExists {
            get {
                return ResourceManager.GetString("WWPSetup_ErrorMsg_SelectedRuntimeNotExists", resourceCulture);
            }
        }
        
        internal static string WWPSetup_Freemium_Ev2_Url {
            get {
                return ResourceManager.GetString("WWPSetup_Freemium_Ev2_Url", resourceCulture);
            }
        }
        
        internal static string WWPSetup_Freemium_Url {
            get {
                return ResourceManager.GetString("WWPSetup_Freemium_Url", resourceCulture);
            }
        }
        
        internal static string WWPSetup_GenerateSiteCode_ClickNextComment {
            get {
                return ResourceManager.GetString("WWPSetup_GenerateSiteCode_ClickNextComment", resourceCulture);
            }
        }
        
        internal static string WWPSetup_GenerateSiteCode_Email {
            get {
                return ResourceManager.GetString("WWPSetup_GenerateSiteCode_Email", resourceCulture);
            }
        }
        
        internal static string WWPSetup_GenerateSiteCode_SendEmail {
            get {
                return ResourceManager.GetString("WWPSetup_GenerateSiteCode_SendEmail", resourceCulture);
            }
        }
        
        internal static string WWPSetup_GenerateSiteCode_SendFreemiumEmail {
            get {
                return ResourceManager.GetString("WWPSetup_GenerateSiteCode_SendFreemiumEmail", resourceCulture);
            }
        }
        
        internal static string WWPSetup_GenerateSiteCode_Title {
            get {
                return ResourceManager.GetString("WWPSetup_GenerateSiteCode_Title", resourceCulture);
            }
        }
        
        internal static string WWPSetup_Msg_ConfirmCancel {
            get {
                return ResourceManager.GetString("WWPSetup_Msg_ConfirmCancel", resourceCulture);
            }
        }
        
        internal static string WWPSetup_Reinstall_RadioButtonAuthorizeAgain {
            get {
                return ResourceManager.GetString("WWPSetup_Reinstall_RadioButtonAuthorizeAgain", resourceCulture);
            }
        }
        
        internal static string WWPSetup_Reinstall_RadioButtonUninstall {
            get {
                return ResourceManager.GetString("WWPSetup_Reinstall_RadioButtonUninstall", resourceCulture);
            }
        }
        
        internal static string WWPSetup_Reinstall_RadioButtonUninstall_LocationY {
            get {
                return ResourceManager.GetString("WWPSetup_Reinstall_RadioButtonUninstall_LocationY", resourceCulture);
            }
        }
        
        internal static string WWPSetup_Reinstall_RadioButtonUninstall_NM {
            get {
                return ResourceManager.GetString("WWPSetup_Reinstall_RadioButtonUninstall_NM", resourceCulture);
            }
        }
        
        internal static string WWPSetup_Reinstall_RadioButtonUninstall_Web {
            get {
                return ResourceManager.GetString("WWPSetup_Reinstall_RadioButtonUninstall_Web", resourceCulture);
            }
        }
        
        internal static string WWPSetup_Reinstall_RadioButtonUpgrade {
            get {
                return ResourceManager.GetString("WWPSetup_Reinstall_RadioButtonUpgrade", resourceCulture);
            }
        }
        
        internal static string WWPSetup_Reinstall_Title {
            get {
                return ResourceManager.GetString("WWPSetup_Reinstall_Title", resourceCulture);
            }
        }
        
        internal static string WWPSetup_Reinstall_Title_NM {
            get {
                return ResourceManager.GetString("WWPSetup_Reinstall_Title_NM", resourceCulture);
            }
        }
        
        internal static string WWPSetup_Reinstall_Title_Web {
            get {
                return ResourceManager.GetString("WWPSetup_Reinstall_Title_Web", resourceCulture);
            }
        }
        
        internal static string WWPSetup_Reinstall_Uninstall_Title {
            get {
                return ResourceManager.GetString("WWPSetup_Reinstall_Uninstall_Title", resourceCulture);
            }
        }
        
        internal static string WWPSetup_RequestKey_EmailBody {
            get {
                return ResourceManager.GetString("WWPSetup_RequestKey_EmailBody", resourceCulture);
            }
        }
        
        internal static string WWPSetup_RequestKey_EmailSubject {
            get {
                return ResourceManager.GetString("WWPSetup_RequestKey_EmailSubject", resourceCulture);
            }
        }
        
        internal static string WWPSetup_RequestKey_RadioButtonEnterKey {
            get {
                return ResourceManager.GetString("WWPSetup_RequestKey_RadioButtonEnterKey", resourceCulture);
            }
        }
        
        internal static string WWPSetup_RequestKey_RadioButtonRequestFreemium {
            get {
                return ResourceManager.GetString("WWPSetup_RequestKey_RadioButtonRequestFreemium", resourceCulture);
            }
        }
        
        internal static string WWPSetup_RequestKey_RadioButtonRequestFullKey {
            get {
                return ResourceManager.GetString("WWPSetup_RequestKey_RadioButtonRequestFullKey", resourceCulture);
            }
        }
        
        internal static string WWPSetup_RequestKey_RadioButtonRequestFullKeyEv2 {
            get {
                return ResourceManager.GetString("WWPSetup_RequestKey_RadioButtonRequestFullKeyEv2", resourceCulture);
            }
        }
        
        internal static string WWPSetup_RequestKey_RadioButtonTransferLicenceIn {
            get {
                return ResourceManager.GetString("WWPSetup_RequestKey_RadioButtonTransferLicenceIn", resourceCulture);
            }
        }
        
        internal static string WWPSetup_RequestKey_Title {
            get {
                return ResourceManager.GetString("WWPSetup_RequestKey_Title", resourceCulture);
            }
        }
        
        internal static string WWPSetup_RequestLicense_Full {
            get {
                return ResourceManager.GetString("WWPSetup_RequestLicense_Full", resourceCulture);
            }
        }
        
        internal static string WWPSetup_RequestLicense_Skip {
            get {
                return ResourceManager.GetString("WWPSetup_RequestLicense_Skip", resourceCulture);
            }
        }
        
        internal static string WWPSetup_RequestLicense_Title {
            get {
                return ResourceManager.GetString("WWPSetup_RequestLicense_Title", resourceCulture);
            }
        }
        
        internal static string WWPSetup_RequestLicense_Trial {
            get {
                return ResourceManager.GetString("WWPSetup_RequestLicense_Trial", resourceCulture);
            }
        }
        
        internal static string WWPSetup_SelectFolder_Accept {
            get {
                return ResourceManager.GetString("WWPSetup_SelectFolder_Accept", resourceCulture);
            }
        }
        
        internal static string WWPSetup_SelectFolder_Description {
            get {
                return ResourceManager.GetString("WWPSetup_SelectFolder_Description", resourceCulture);
            }
        }
        
        internal static string WWPSetup_SelectFolder_GXServerInstalation {
            get {
                return ResourceManager.GetString("WWPSetup_SelectFolder_GXServerInstalation", resourceCulture);
            }
        }
        
        internal static string WWPSetup_SelectFolder_LicenseTerms {
            get {
                return ResourceManager.GetString("WWPSetup_SelectFolder_LicenseTerms", resourceCulture);
            }
        }
        
        internal static string WWPSetup_SelectFolder_Title {
            get {
                return ResourceManager.GetString("WWPSetup_SelectFolder_Title", resourceCulture);
            }
        }
        
        internal static string WWPSetup_Success_CheckBoxOpenHelp {
            get {
                return ResourceManager.GetString("WWPSetup_Success_CheckBoxOpenHelp", resourceCulture);
            }
        }
        
        internal static string WWPSetup_Success_CheckBoxRunGeneXus {
            get {
                return ResourceManager.GetString("WWPSetup_Success_CheckBoxRunGeneXus", resourceCulture);
            }
        }
        
        internal static string WWPSetup_Success_Title {
            get {
                return ResourceManager.GetString("WWPSetup_Success_Title", resourceCulture);
            }
        }
        
        internal static string WWPSetup_Title {
            get {
                return ResourceManager.GetString("WWPSetup_Title", resourceCulture);
            }
        }
        
        internal static string WWPSetup_Title_Message {
            get {
                return ResourceManager.GetString("WWPSetup_Title_Message", resourceCulture);
            }
        }
        
        internal static string WWPSetup_Transfer_Description {
            get {
                return ResourceManager.GetString("WWPSetup_Transfer_Description", resourceCulture);
            }
        }
        
        internal static string WWPSetup_Transfer_Title {
            get {
                return ResourceManager.GetString("WWPSetup_Transfer_Title", resourceCulture);
            }
        }
        
        internal static string WWPSetup_Uninstall_Confirm {
            get {
                return ResourceManager.GetString("WWPSetup_Uninstall_Confirm", resourceCulture);
            }
        }
        
        internal static string WWPSetup_Uninstall_HasFullKeyConfirm {
            get {
                return ResourceManager.GetString("WWPSetup_Uninstall_HasFullKeyConfirm", resourceCulture);
            }
        }
        
        internal static string WWPSetup_UninstallSuccess_Description {
            get {
                return ResourceManager.GetString("WWPSetup_UninstallSuccess_Description", resourceCulture);
            }
        }
        
        internal static string WWPSetup_UninstallSuccess_Title {
            get {
                return ResourceManager.GetString("WWPSetup_UninstallSuccess_Title", resourceCulture);
            }
        }
        
        internal static string WWPSetup_VersionAndGeneXusCompatibility {
            get {
                return ResourceManager.GetString("WWPSetup_VersionAndGeneXusCompatibility", resourceCulture);
            }
        }
        
        internal static string WWPSetup_Welcome_Description {
            get {
                return ResourceManager.GetString("WWPSetup_Welcome_Description", resourceCulture);
            }
        }
        
        internal static string WWPSetup_Welcome_Title {
            get {
                return ResourceManager.GetString("WWPSetup_Welcome_Title", resourceCulture);
            }
        }
        
        internal static string WWPSetup_Welcome_Warning {
            get {
                return ResourceManager.GetString("WWPSetup_Welcome_Warning", resourceCulture);
            }
        }
    }
}

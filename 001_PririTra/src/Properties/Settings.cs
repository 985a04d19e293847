using System.CodeDom.Compiler;
using System.Configuration;
using System.Diagnostics;

namespace PririTra.Properties;

[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
internal sealed class Settings : ApplicationSettingsBase
{
    private static Settings defaultInstance = (Settings)Synchronized(new Settings());

    public static Settings Default => defaultInstance;

    [ApplicationScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("https://ebill.valnezo.ch:9443/B2BWebServices/UploadInvoice.asmx")]
    public string UploadServiceDestination => (string)this["UploadServiceDestination"];

    [ApplicationScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("https://ebill.valnezo.ch/B2BWebServices/UploadInvoice.asmx")]
    public string UploadServiceVia => (string)this["UploadServiceVia"];

    [ApplicationScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("https://ebill.valnezo.ch:9443/B2BWebServices/DownloadInvoice.asmx")]
    public string DownloadServiceDestination => (string)this["DownloadServiceDestination"];

    [ApplicationScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("https://ebill.valnezo.ch/B2BWebServices/DownloadInvoice.asmx")]
    public string DownloadServiceVia => (string)this["DownloadServiceVia"];

    [DefaultSettingValue("https://ebill.valnezo.ch:9443/B2BWebServices/BillerDownloadServices.asmx")]
    [DebuggerNonUserCode]
    [ApplicationScopedSetting]
    public string BillerDownloadServiceDestination => (string)this["BillerDownloadServiceDestination"];

    [ApplicationScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("https://ebill.valnezo.ch/B2BWebServices/BillerDownloadServices.asmx")]
    public string BillerDownloadServiceVia => (string)this["BillerDownloadServiceVia"];

    [ApplicationScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("https://ebill.valnezo.ch/B2BWebServices/DownloadInvoice.asmx")]
    [SpecialSetting(SpecialSetting.WebServiceUrl)]
    public string PririTra_DownloadInvoiceProxy_DownloadInvoice => (string)this["PririTra_DownloadInvoiceProxy_DownloadInvoice"];

    [ApplicationScopedSetting]
    [DebuggerNonUserCode]
    [DefaultSettingValue("https://ebill.valnezo.ch/Schema/ybInvoice_V1.2.xsd")]
    public string YellowbillSchemaLocation => (string)this["YellowbillSchemaLocation"];

    public Settings()
    {
    }

    private void SettingChangingEventHandler(object sender, SettingChangingEventArgs e)
    {
    }

    private void SettingsSavingEventHandler(object sender, System.ComponentModel.CancelEventArgs e)
    {
    }
}

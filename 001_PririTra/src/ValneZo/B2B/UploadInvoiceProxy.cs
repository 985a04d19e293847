/*
 * Sends a biller's invoice files to the upload service in one SOAP call and returns the invoices
 * that the reply lists as not processed; the endpoint is taken from the application settings when
 * the proxy is built.
 */
namespace PririTra.ValneZo.B2B;

using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

using Microsoft.Web.Services3;

using Properties;

/// <summary>
/// Client for the upload service over WSE 3.0.
/// </summary>
[DebuggerStepThrough]
[DesignerCategory("code")]
[WebServiceBinding(Name = "UploadInvoiceSoap", Namespace = "http://www.valnezo.ch")]
public class UploadInvoiceProxy : WebServicesClientProtocol
{
    public UploadInvoiceProxy()
    {
        Url = Settings.Default.UploadServiceDestination;
    }

    [SoapDocumentMethod(
        "http://www.valnezo.ch/UploadFiles",
        RequestNamespace = "http://www.valnezo.ch",
        ResponseNamespace = "http://www.valnezo.ch",
        Use = SoapBindingUse.Literal,
        ParameterStyle = SoapParameterStyle.Wrapped
    )]
    [return: XmlArrayItem(IsNullable = false)]
    public NotProcessedInvoice[] UploadFiles([XmlArrayItem(IsNullable = false)] Invoice[] Invoices, string BillerID)
    {
        // Invoices goes out as an array of Invoice elements ahead of BillerID, following the
        // parameter order; element 0 of the reply is the array of rejected entries, each naming
        // its TransactionID and FileType.
        return (NotProcessedInvoice[])Invoke("UploadFiles", [Invoices, BillerID])[0];
    }
}

[XmlType(Namespace = "http://www.valnezo.ch")]
public class Invoice
{
    public string FileType;

    public string TransactionID;

    /// <summary>
    /// The base64Binary data type makes the serializer write the bytes as base64 text inside the
    /// Data element.
    /// </summary>
    [XmlElement(DataType = "base64Binary")] public byte[] Data;
}

[XmlType(Namespace = "http://www.valnezo.ch")]
public class NotProcessedInvoice
{
    public string TransactionID;

    public string FileType;
}

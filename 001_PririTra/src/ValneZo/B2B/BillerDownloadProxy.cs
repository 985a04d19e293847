/*
 * Calls a SOAP document/literal service for one biller. Each list method sends BillerID and an
 * ArchiveData flag and returns entries that carry a date. The matching fetch method sends that
 * date back to get that day's files. The endpoint is taken from the application settings when the
 * proxy is built. Every call goes through the base class's Invoke, which serializes the arguments,
 * posts them and returns the deserialized reply as an object array. This class adds no state of
 * its own beyond setting Url, so the calls may come in any order.
 */
namespace PririTra.ValneZo.B2B;

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

using Microsoft.Web.Services3;

using Properties;

/// <summary>
/// Client for the biller's download service over WSE 3.0: deliveries, process protocols and
/// registrations, new or archived.
/// </summary>
[DebuggerStepThrough]
[DesignerCategory("code")]
[WebServiceBinding(Name = "BillerDownloadServicesSoap", Namespace = "http://www.valnezo.ch")]
public class BillerDownloadProxy : WebServicesClientProtocol
{
    /// <summary>
    /// The address is read only here, so a later change to the setting leaves proxies that were
    /// already built pointing at the old Url.
    /// </summary>
    public BillerDownloadProxy()
    {
        Url = Settings.Default.BillerDownloadServiceDestination;
    }

    /// <summary>
    /// With Literal use and Wrapped style, the request is an element named after the operation in
    /// this namespace, with one child per parameter named exactly as the parameter, so renaming
    /// BillerID or ArchiveData changes what is sent; the action URI goes out as the SOAPAction
    /// header.
    /// </summary>
    [SoapDocumentMethod(
        "http://www.valnezo.ch/GetInvoiceList",
        RequestNamespace = "http://www.valnezo.ch",
        ResponseNamespace = "http://www.valnezo.ch",
        Use = SoapBindingUse.Literal,
        ParameterStyle = SoapParameterStyle.Wrapped
    )]
    [return: XmlArrayItem(IsNullable = false)]
    public Report[] GetInvoiceList(string BillerID, bool ArchiveData)
    {
        // Invoke finds this method's metadata by the name it is given, so that name must stay
        // equal to the method name, and the argument array must follow the parameter order;
        // element 0 of the reply is the return value, cast here.
        return (Report[])Invoke("GetInvoiceList", [BillerID, ArchiveData])[0];
    }

    [SoapDocumentMethod(
        "http://www.valnezo.ch/GetInvoice",
        RequestNamespace = "http://www.valnezo.ch",
        ResponseNamespace = "http://www.valnezo.ch",
        Use = SoapBindingUse.Literal,
        ParameterStyle = SoapParameterStyle.Wrapped
    )]
    [return: XmlArrayItem(IsNullable = false)]
    public DownloadFile[] GetInvoice(string BillerID, DateTime DeliveryDate, bool ArchiveData)
    {
        // DeliveryDate is sent as an xs:dateTime and names the delivery whose files come back as
        // DownloadFile entries.
        return (DownloadFile[])Invoke("GetInvoice", [BillerID, DeliveryDate, ArchiveData])[0];
    }

    [SoapDocumentMethod(
        "http://www.valnezo.ch/GetProcessProtocolList",
        RequestNamespace = "http://www.valnezo.ch",
        ResponseNamespace = "http://www.valnezo.ch",
        Use = SoapBindingUse.Literal,
        ParameterStyle = SoapParameterStyle.Wrapped
    )]
    [return: XmlArrayItem(IsNullable = false)]
    public ProtocolReport[] GetProcessProtocolList(string BillerID, bool ArchiveData)
    {
        return (ProtocolReport[])Invoke("GetProcessProtocolList", [BillerID, ArchiveData])[0];
    }

    [SoapDocumentMethod(
        "http://www.valnezo.ch/GetProcessProtocol",
        RequestNamespace = "http://www.valnezo.ch",
        ResponseNamespace = "http://www.valnezo.ch",
        Use = SoapBindingUse.Literal,
        ParameterStyle = SoapParameterStyle.Wrapped
    )]
    [return: XmlArrayItem(IsNullable = false)]
    public DownloadFile[] GetProcessProtocol(string BillerID, DateTime CreateDate, bool ArchiveData)
    {
        // CreateDate names the protocol to fetch, as taken from an entry of
        // GetProcessProtocolList.
        return (DownloadFile[])Invoke("GetProcessProtocol", [BillerID, CreateDate, ArchiveData])[0];
    }

    [SoapDocumentMethod(
        "http://www.valnezo.ch/GetRegistrationList",
        RequestNamespace = "http://www.valnezo.ch",
        ResponseNamespace = "http://www.valnezo.ch",
        Use = SoapBindingUse.Literal,
        ParameterStyle = SoapParameterStyle.Wrapped
    )]
    [return: XmlArrayItem(IsNullable = false)]
    public ProtocolReport[] GetRegistrationList(string BillerID, bool ArchiveData)
    {
        // Registration lists use the same ProtocolReport entries as process protocols, so one type
        // serves both.
        return (ProtocolReport[])Invoke("GetRegistrationList", [BillerID, ArchiveData])[0];
    }

    [SoapDocumentMethod(
        "http://www.valnezo.ch/GetRegistration",
        RequestNamespace = "http://www.valnezo.ch",
        ResponseNamespace = "http://www.valnezo.ch",
        Use = SoapBindingUse.Literal,
        ParameterStyle = SoapParameterStyle.Wrapped
    )]
    [return: XmlArrayItem(IsNullable = false)]
    public DownloadFile[] GetRegistration(string BillerID, DateTime CreateDate, bool ArchiveData)
    {
        return (DownloadFile[])Invoke("GetRegistration", [BillerID, CreateDate, ArchiveData])[0];
    }
}

/// <summary>
/// One entry of a process-protocol or registration list; the public fields map to elements of the
/// same names in this namespace, so their names are part of the wire format.
/// </summary>
[XmlType(Namespace = "http://www.valnezo.ch")]
public class ProtocolReport
{
    public DateTime CreateDate;

    public string FileType;
}

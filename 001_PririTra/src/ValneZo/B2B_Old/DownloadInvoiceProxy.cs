/*
 * Calls the remote invoice download SOAP service either synchronously or through Begin/End pairs,
 * fetching open or archived report lists and invoice or PDF files for an account. The constructor
 * points the client at the configured download destination. Each synchronous method carries the
 * SOAP metadata that its Begin and End partners reuse by operation name. Each result arrives as an
 * object array whose first element is cast to a Report or DownloadFile array.
 */
namespace PririTra.ValneZo.B2B_Old;

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

using Microsoft.Web.Services3;

using Properties;

[DebuggerStepThrough]
[DesignerCategory("code")]
[WebServiceBinding(Name = "DownloadInvoiceSoap", Namespace = "http://www.valnezo.ch")]
public class DownloadInvoiceProxy : WebServicesClientProtocol
{
    /// <summary>
    /// The address comes from application settings, so the endpoint changes through configuration.
    /// Url can still be reassigned after construction, before any call is made.
    /// </summary>
    public DownloadInvoiceProxy()
    {
        Url = Settings.Default.DownloadServiceDestination;
    }

    /// <summary>
    /// Document/literal wrapped binding: the request is one element named after the operation in
    /// the service namespace, and each parameter name becomes a child element name. Renaming
    /// eBillAccountID therefore changes what the server receives. The action string must match the
    /// server's operation.
    /// </summary>
    [SoapDocumentMethod(
        "http://www.valnezo.ch/GetOpenList",
        RequestNamespace = "http://www.valnezo.ch",
        ResponseNamespace = "http://www.valnezo.ch",
        Use = SoapBindingUse.Literal,
        ParameterStyle = SoapParameterStyle.Wrapped
    )]
    [return: System.Xml.Serialization.XmlArrayItem(IsNullable = false)]
    public Report[] GetOpenList(string eBillAccountID)
    {
        // Invoke finds this method by name to read its SOAP attributes and returns the response
        // parts; element 0 is the deserialized return value.
        return (Report[])Invoke("GetOpenList", [eBillAccountID])[0];
    }

    /// <summary>
    /// Starts the same operation without blocking. BeginInvoke looks up the synchronous GetOpenList
    /// by name for its metadata, so the two names must stay in step; the callback runs once the
    /// response arrives.
    /// </summary>
    public IAsyncResult BeginGetOpenList(string eBillAccountID, AsyncCallback callback, object asyncState)
    {
        return BeginInvoke("GetOpenList", new object[] { eBillAccountID }, callback, asyncState);
    }

    /// <summary>
    /// Must receive the IAsyncResult from BeginGetOpenList. It waits if the call is still pending
    /// and rethrows any call failure here rather than in Begin.
    /// </summary>
    public Report[] EndGetOpenList(IAsyncResult asyncResult)
    {
        return (Report[])EndInvoke(asyncResult)[0];
    }

    /// <summary>
    /// Same binding rules as GetOpenList; only the action and operation name differ.
    /// </summary>
    [SoapDocumentMethod(
        "http://www.valnezo.ch/GetArchiveList",
        RequestNamespace = "http://www.valnezo.ch",
        ResponseNamespace = "http://www.valnezo.ch",
        Use = SoapBindingUse.Literal,
        ParameterStyle = SoapParameterStyle.Wrapped
    )]
    [return: System.Xml.Serialization.XmlArrayItem(IsNullable = false)]
    public Report[] GetArchiveList(string eBillAccountID)
    {
        return (Report[])Invoke("GetArchiveList", [eBillAccountID])[0];
    }

    public IAsyncResult BeginGetArchiveList(string eBillAccountID, AsyncCallback callback, object asyncState)
    {
        return BeginInvoke("GetArchiveList", new object[] { eBillAccountID }, callback, asyncState);
    }

    public Report[] EndGetArchiveList(IAsyncResult asyncResult)
    {
        return (Report[])EndInvoke(asyncResult)[0];
    }

    /// <summary>
    /// Also sends a delivery date, which XmlSerializer writes as an xs:dateTime element named
    /// DeliveryDate. Each returned file arrives as base64 text decoded into DownloadFile.Data.
    /// </summary>
    [SoapDocumentMethod(
        "http://www.valnezo.ch/GetInvoices",
        RequestNamespace = "http://www.valnezo.ch",
        ResponseNamespace = "http://www.valnezo.ch",
        Use = SoapBindingUse.Literal,
        ParameterStyle = SoapParameterStyle.Wrapped
    )]
    [return: System.Xml.Serialization.XmlArrayItem(IsNullable = false)]
    public DownloadFile[] GetInvoices(string eBillAccountID, DateTime DeliveryDate)
    {
        return (DownloadFile[])Invoke("GetInvoices", new object[] { eBillAccountID, DeliveryDate })[0];
    }

    public IAsyncResult BeginGetInvoices(
        string eBillAccountID,
        DateTime DeliveryDate,
        AsyncCallback callback,
        object asyncState
    )
    {
        return BeginInvoke(
            "GetInvoices",
            new object[] { eBillAccountID, DeliveryDate },
            callback,
            asyncState
        );
    }

    /// <summary>
    /// Casts the first response part, as every End method here does; pair it only with
    /// BeginGetInvoices.
    /// </summary>
    public DownloadFile[] EndGetInvoices(IAsyncResult asyncResult)
    {
        return (DownloadFile[])EndInvoke(asyncResult)[0];
    }

    /// <summary>
    /// Same parameters and result shape as GetInvoices, under a different operation name.
    /// </summary>
    [SoapDocumentMethod(
        "http://www.valnezo.ch/GetInvoicesArchive",
        RequestNamespace = "http://www.valnezo.ch",
        ResponseNamespace = "http://www.valnezo.ch",
        Use = SoapBindingUse.Literal,
        ParameterStyle = SoapParameterStyle.Wrapped
    )]
    [return: System.Xml.Serialization.XmlArrayItem(IsNullable = false)]
    public DownloadFile[] GetInvoicesArchive(string eBillAccountID, DateTime DeliveryDate)
    {
        return (DownloadFile[])Invoke("GetInvoicesArchive", [eBillAccountID, DeliveryDate])[0];
    }

    public IAsyncResult BeginGetInvoicesArchive(
        string eBillAccountID,
        DateTime DeliveryDate,
        AsyncCallback callback,
        object asyncState
    )
    {
        return BeginInvoke(
            "GetInvoicesArchive",
            new object[] { eBillAccountID, DeliveryDate },
            callback,
            asyncState
        );
    }

    public DownloadFile[] EndGetInvoicesArchive(IAsyncResult asyncResult)
    {
        return (DownloadFile[])EndInvoke(asyncResult)[0];
    }

    /// <summary>
    /// Same parameters and DownloadFile result shape as GetInvoices; only the action and operation
    /// name differ.
    /// </summary>
    [SoapDocumentMethod(
        "http://www.valnezo.ch/GetPDF",
        RequestNamespace = "http://www.valnezo.ch",
        ResponseNamespace = "http://www.valnezo.ch",
        Use = SoapBindingUse.Literal,
        ParameterStyle = SoapParameterStyle.Wrapped
    )]
    [return: System.Xml.Serialization.XmlArrayItem(IsNullable = false)]
    public DownloadFile[] GetPDF(string eBillAccountID, DateTime DeliveryDate)
    {
        return (DownloadFile[])Invoke("GetPDF", new object[] { eBillAccountID, DeliveryDate })[0];
    }

    public IAsyncResult BeginGetPDF(
        string eBillAccountID,
        DateTime DeliveryDate,
        AsyncCallback callback,
        object asyncState
    )
    {
        return BeginInvoke("GetPDF", new object[] { eBillAccountID, DeliveryDate }, callback, asyncState);
    }

    public DownloadFile[] EndGetPDF(IAsyncResult asyncResult)
    {
        return (DownloadFile[])EndInvoke(asyncResult)[0];
    }

    /// <summary>
    /// Same pattern as GetPDF, with its own action and operation name.
    /// </summary>
    [SoapDocumentMethod(
        "http://www.valnezo.ch/GetPDFArchive",
        RequestNamespace = "http://www.valnezo.ch",
        ResponseNamespace = "http://www.valnezo.ch",
        Use = SoapBindingUse.Literal,
        ParameterStyle = SoapParameterStyle.Wrapped
    )]
    [return: System.Xml.Serialization.XmlArrayItem(IsNullable = false)]
    public DownloadFile[] GetPDFArchive(string eBillAccountID, DateTime DeliveryDate)
    {
        return (DownloadFile[])Invoke("GetPDFArchive", new object[] { eBillAccountID, DeliveryDate })[0];
    }

    public IAsyncResult BeginGetPDFArchive(
        string eBillAccountID,
        DateTime DeliveryDate,
        AsyncCallback callback,
        object asyncState
    )
    {
        return BeginInvoke(
            "GetPDFArchive",
            new object[] { eBillAccountID, DeliveryDate },
            callback,
            asyncState
        );
    }

    public DownloadFile[] EndGetPDFArchive(IAsyncResult asyncResult)
    {
        return (DownloadFile[])EndInvoke(asyncResult)[0];
    }
}

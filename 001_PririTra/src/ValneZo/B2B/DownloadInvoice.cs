using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;

using PririTra.Properties;

namespace PririTra.ValneZo.B2B;

[System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.18408")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[WebServiceBinding(Name = "DownloadInvoiceSoap", Namespace = "http://www.valnezo.ch")]
public class DownloadInvoice : Microsoft.Web.Services3.WebServicesClientProtocol
{
    private SendOrPostCallback GetInvoiceListWithIDsOperationCompleted;

    private SendOrPostCallback GetOpenListOperationCompleted;

    private SendOrPostCallback GetInvoiceByIDOperationCompleted;

    private SendOrPostCallback GetInvoicesOperationCompleted;

    private SendOrPostCallback GetPDFOperationCompleted;

    private SendOrPostCallback GetArchiveListOperationCompleted;

    private SendOrPostCallback GetInvoicesArchiveOperationCompleted;

    private SendOrPostCallback GetPDFArchiveOperationCompleted;

    private bool useDefaultCredentialsSetExplicitly;

    public DownloadInvoice()
    {
        Url = Settings.Default.PririTra_DownloadInvoiceProxy_DownloadInvoice;
        if (IsLocalFileSystemWebService(Url))
        {
            UseDefaultCredentials = true;
            useDefaultCredentialsSetExplicitly = false;
        }
        else
        {
            useDefaultCredentialsSetExplicitly = true;
        }
    }

    public new string Url
    {
        get
        {
            return base.Url;
        }
        set
        {
            if (IsLocalFileSystemWebService(base.Url) && !useDefaultCredentialsSetExplicitly &&
                !IsLocalFileSystemWebService(value))
            {
                base.UseDefaultCredentials = false;
            }

            base.Url = value;
        }
    }

    public new bool UseDefaultCredentials
    {
        get
        {
            return base.UseDefaultCredentials;
        }
        set
        {
            base.UseDefaultCredentials = value;
            useDefaultCredentialsSetExplicitly = true;
        }
    }

    public event GetInvoiceListWithIDsCompletedEventHandler GetInvoiceListWithIDsCompleted;

    public event GetOpenListCompletedEventHandler GetOpenListCompleted;

    public event GetInvoiceByIDCompletedEventHandler GetInvoiceByIDCompleted;

    public event GetInvoicesCompletedEventHandler GetInvoicesCompleted;

    public event GetPDFCompletedEventHandler GetPDFCompleted;

    public event GetArchiveListCompletedEventHandler GetArchiveListCompleted;

    public event GetInvoicesArchiveCompletedEventHandler GetInvoicesArchiveCompleted;

    public event GetPDFArchiveCompletedEventHandler GetPDFArchiveCompleted;

    [SoapDocumentMethod(
        "http://www.valnezo.ch/GetInvoiceListWithIDs",
        RequestNamespace = "http://www.valnezo.ch",
        ResponseNamespace = "http://www.valnezo.ch",
        Use = SoapBindingUse.Literal,
        ParameterStyle = SoapParameterStyle.Wrapped
    )]
    [return: System.Xml.Serialization.XmlArrayItem(IsNullable = false)]
    public InvoiceReportWithID[] GetInvoiceListWithIDs(
        string eBillAccountID,
        bool ArchiveData)
    {
        object[] results = Invoke("GetInvoiceListWithIDs", [eBillAccountID, ArchiveData]);
        return (InvoiceReportWithID[])results[0];
    }

    public void GetInvoiceListWithIDsAsync(string eBillAccountID, bool ArchiveData)
    {
        GetInvoiceListWithIDsAsync(eBillAccountID, ArchiveData, null);
    }

    public void GetInvoiceListWithIDsAsync(
        string eBillAccountID,
        bool ArchiveData,
        object userState
    )
    {
        GetInvoiceListWithIDsOperationCompleted ??= OnGetInvoiceListWithIDsOperationCompleted;
        InvokeAsync(
            "GetInvoiceListWithIDs",
            new object[] { eBillAccountID, ArchiveData },
            GetInvoiceListWithIDsOperationCompleted,
            userState
        );
    }

    private void OnGetInvoiceListWithIDsOperationCompleted(object arg)
    {
        if (GetInvoiceListWithIDsCompleted != null)
        {
            var invokeArgs = (InvokeCompletedEventArgs)arg;
            GetInvoiceListWithIDsCompleted(
                this,
                new GetInvoiceListWithIDsCompletedEventArgs(
                    invokeArgs.Results,
                    invokeArgs.Error,
                    invokeArgs.Cancelled,
                    invokeArgs.UserState
                )
            );
        }
    }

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
        object[] results = Invoke("GetOpenList", [eBillAccountID]);
        return (Report[])results[0];
    }

    public void GetOpenListAsync(string eBillAccountID)
    {
        GetOpenListAsync(eBillAccountID, null);
    }

    public void GetOpenListAsync(string eBillAccountID, object userState)
    {
        GetOpenListOperationCompleted ??= OnGetOpenListOperationCompleted;
        InvokeAsync("GetOpenList", new object[] { eBillAccountID }, GetOpenListOperationCompleted, userState);
    }

    private void OnGetOpenListOperationCompleted(object arg)
    {
        if (GetOpenListCompleted != null)
        {
            var invokeArgs = (InvokeCompletedEventArgs)arg;
            GetOpenListCompleted(
                this,
                new GetOpenListCompletedEventArgs(
                    invokeArgs.Results,
                    invokeArgs.Error,
                    invokeArgs.Cancelled,
                    invokeArgs.UserState
                )
            );
        }
    }

    [SoapDocumentMethod(
        "http://www.valnezo.ch/GetInvoiceByID",
        RequestNamespace = "http://www.valnezo.ch",
        ResponseNamespace = "http://www.valnezo.ch",
        Use = SoapBindingUse.Literal,
        ParameterStyle = SoapParameterStyle.Wrapped
    )]
    public DownloadFile GetInvoiceByID(
        string eBillAccountID,
        string BillerID,
        string TransactionID,
        string FileType
    )
    {
        object[] results = Invoke(
            "GetInvoiceByID",
            new object[] { eBillAccountID, BillerID, TransactionID, FileType }
        );
        return (DownloadFile)results[0];
    }

    public void GetInvoiceByIDAsync(
        string eBillAccountID,
        string BillerID,
        string TransactionID,
        string FileType
    )
    {
        GetInvoiceByIDAsync(eBillAccountID, BillerID, TransactionID, FileType, null);
    }

    public void GetInvoiceByIDAsync(
        string eBillAccountID,
        string BillerID,
        string TransactionID,
        string FileType,
        object userState
    )
    {
        GetInvoiceByIDOperationCompleted ??= OnGetInvoiceByIDOperationCompleted;
        InvokeAsync(
            "GetInvoiceByID",
            new object[] { eBillAccountID, BillerID, TransactionID, FileType },
            GetInvoiceByIDOperationCompleted,
            userState
        );
    }

    private void OnGetInvoiceByIDOperationCompleted(object arg)
    {
        if (GetInvoiceByIDCompleted != null)
        {
            var invokeArgs = (InvokeCompletedEventArgs)arg;
            GetInvoiceByIDCompleted(
                this,
                new GetInvoiceByIDCompletedEventArgs(
                    invokeArgs.Results,
                    invokeArgs.Error,
                    invokeArgs.Cancelled,
                    invokeArgs.UserState
                )
            );
        }
    }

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
        object[] results = Invoke("GetInvoices", [eBillAccountID, DeliveryDate]);
        return (DownloadFile[])results[0];
    }

    public void GetInvoicesAsync(string eBillAccountID, DateTime DeliveryDate)
    {
        GetInvoicesAsync(eBillAccountID, DeliveryDate, null);
    }

    public void GetInvoicesAsync(string eBillAccountID, DateTime DeliveryDate, object userState)
    {
        GetInvoicesOperationCompleted ??= OnGetInvoicesOperationCompleted;
        InvokeAsync(
            "GetInvoices",
            [eBillAccountID, DeliveryDate],
            GetInvoicesOperationCompleted,
            userState
        );
    }

    private void OnGetInvoicesOperationCompleted(object arg)
    {
        if (GetInvoicesCompleted != null)
        {
            var invokeArgs = (InvokeCompletedEventArgs)arg;
            GetInvoicesCompleted(
                this,
                new GetInvoicesCompletedEventArgs(
                    invokeArgs.Results,
                    invokeArgs.Error,
                    invokeArgs.Cancelled,
                    invokeArgs.UserState
                )
            );
        }
    }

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
        object[] results = Invoke("GetPDF", new object[] { eBillAccountID, DeliveryDate });
        return (DownloadFile[])results[0];
    }

    public void GetPDFAsync(string eBillAccountID, DateTime DeliveryDate)
    {
        GetPDFAsync(eBillAccountID, DeliveryDate, null);
    }

    public void GetPDFAsync(string eBillAccountID, DateTime DeliveryDate, object userState)
    {
        GetPDFOperationCompleted ??= OnGetPDFOperationCompleted;
        InvokeAsync("GetPDF", [eBillAccountID, DeliveryDate], GetPDFOperationCompleted, userState);
    }

    private void OnGetPDFOperationCompleted(object arg)
    {
        if (GetPDFCompleted != null)
        {
            var invokeArgs = (InvokeCompletedEventArgs)arg;
            GetPDFCompleted(
                this,
                new GetPDFCompletedEventArgs(
                    invokeArgs.Results,
                    invokeArgs.Error,
                    invokeArgs.Cancelled,
                    invokeArgs.UserState
                )
            );
        }
    }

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
        object[] results = Invoke("GetArchiveList", [eBillAccountID]);
        return (Report[])results[0];
    }

    public void GetArchiveListAsync(string eBillAccountID)
    {
        GetArchiveListAsync(eBillAccountID, null);
    }

    public void GetArchiveListAsync(string eBillAccountID, object userState)
    {
        GetArchiveListOperationCompleted ??= OnGetArchiveListOperationCompleted;
        InvokeAsync(
            "GetArchiveList",
            new object[] { eBillAccountID },
            GetArchiveListOperationCompleted,
            userState
        );
    }

    private void OnGetArchiveListOperationCompleted(object arg)
    {
        if (GetArchiveListCompleted != null)
        {
            var invokeArgs = (InvokeCompletedEventArgs)arg;
            GetArchiveListCompleted(
                this,
                new GetArchiveListCompletedEventArgs(
                    invokeArgs.Results,
                    invokeArgs.Error,
                    invokeArgs.Cancelled,
                    invokeArgs.UserState
                )
            );
        }
    }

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
        object[] results = Invoke("GetInvoicesArchive", [eBillAccountID, DeliveryDate]);
        return (DownloadFile[])results[0];
    }

    public void GetInvoicesArchiveAsync(string eBillAccountID, DateTime DeliveryDate)
    {
        GetInvoicesArchiveAsync(eBillAccountID, DeliveryDate, null);
    }

    public void GetInvoicesArchiveAsync(
        string eBillAccountID,
        DateTime DeliveryDate,
        object userState
    )
    {
        GetInvoicesArchiveOperationCompleted ??= OnGetInvoicesArchiveOperationCompleted;
        InvokeAsync(
            "GetInvoicesArchive",
            [eBillAccountID, DeliveryDate],
            GetInvoicesArchiveOperationCompleted,
            userState
        );
    }

    private void OnGetInvoicesArchiveOperationCompleted(object arg)
    {
        if (GetInvoicesArchiveCompleted != null)
        {
            var invokeArgs = (InvokeCompletedEventArgs)arg;
            GetInvoicesArchiveCompleted(
                this,
                new GetInvoicesArchiveCompletedEventArgs(
                    invokeArgs.Results,
                    invokeArgs.Error,
                    invokeArgs.Cancelled,
                    invokeArgs.UserState
                )
            );
        }
    }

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
        object[] results = Invoke("GetPDFArchive", [eBillAccountID, DeliveryDate]);
        return (DownloadFile[])results[0];
    }

    public void GetPDFArchiveAsync(string eBillAccountID, DateTime DeliveryDate)
    {
        GetPDFArchiveAsync(eBillAccountID, DeliveryDate, null);
    }

    public void GetPDFArchiveAsync(string eBillAccountID, DateTime DeliveryDate, object userState)
    {
        GetPDFArchiveOperationCompleted ??= OnGetPDFArchiveOperationCompleted;
        InvokeAsync(
            "GetPDFArchive",
            [eBillAccountID, DeliveryDate],
            GetPDFArchiveOperationCompleted,
            userState
        );
    }

    private void OnGetPDFArchiveOperationCompleted(object arg)
    {
        if (GetPDFArchiveCompleted != null)
        {
            var invokeArgs = (InvokeCompletedEventArgs)arg;
            GetPDFArchiveCompleted(
                this,
                new GetPDFArchiveCompletedEventArgs(
                    invokeArgs.Results,
                    invokeArgs.Error,
                    invokeArgs.Cancelled,
                    invokeArgs.UserState
                )
            );
        }
    }

    public new void CancelAsync(object userState)
    {
        base.CancelAsync(userState);
    }

    private bool IsLocalFileSystemWebService(string url)
    {
        if (url is null or "")
        {
            return false;
        }

        var wsUri = new Uri(url);
        if (wsUri.Port >= 1024 && string.Compare(wsUri.Host, "localHost", StringComparison.OrdinalIgnoreCase) == 0)
        {
            return true;
        }

        return false;
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.valnezo.ch")]
public class InvoiceReportWithID
{
    private string billerIDField;

    private string transactionIDField;

    private System.DateTime deliveryDateField;

    private string fileTypeField;

    public string BillerID
    {
        get
        {
            return this.billerIDField;
        }
        set
        {
            this.billerIDField = value;
        }
    }

    public string TransactionID
    {
        get
        {
            return this.transactionIDField;
        }
        set
        {
            this.transactionIDField = value;
        }
    }

    public System.DateTime DeliveryDate
    {
        get
        {
            return this.deliveryDateField;
        }
        set
        {
            this.deliveryDateField = value;
        }
    }

    public string FileType
    {
        get
        {
            return this.fileTypeField;
        }
        set
        {
            this.fileTypeField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.valnezo.ch")]
public class DownloadFile
{
    private byte[] dataField;

    private string filenameField;

    [System.Xml.Serialization.XmlElementAttribute(DataType = "base64Binary")]
    public byte[] Data
    {
        get
        {
            return this.dataField;
        }
        set
        {
            this.dataField = value;
        }
    }

    public string Filename
    {
        get
        {
            return this.filenameField;
        }
        set
        {
            this.filenameField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.valnezo.ch")]
public class Report
{
    private System.DateTime deliveryDateField;

    private string fileTypeField;

    private int countField;

    public System.DateTime DeliveryDate
    {
        get
        {
            return this.deliveryDateField;
        }
        set
        {
            this.deliveryDateField = value;
        }
    }

    public string FileType
    {
        get
        {
            return this.fileTypeField;
        }
        set
        {
            this.fileTypeField = value;
        }
    }

    public int Count
    {
        get
        {
            return this.countField;
        }
        set
        {
            this.countField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
public class GetInvoiceListWithIDsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
{
    private object[] results;

    internal GetInvoiceListWithIDsCompletedEventArgs(
        object[] results,
        System.Exception exception,
        bool cancelled,
        object userState
    ) : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public InvoiceReportWithID[] Result
    {
        get
        {
            RaiseExceptionIfNecessary();
            return (InvoiceReportWithID[])this.results[0];
        }
    }
}

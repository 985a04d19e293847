/*
 * Carries the outcome of the asynchronous download calls to their completion handlers. There is
 * one handler delegate type per operation, and one generic event-args class that holds the raw
 * result array of the SOAP call together with its error, cancel flag and caller state. Each
 * concrete subclass only fixes the type of Result, from a single DownloadFile to arrays of reports
 * or files, and adds nothing else. A handler that wants to treat a failure without catching an
 * exception should look at Error or Cancelled before reading Result.
 */
namespace PririTra.ValneZo.B2B;

using System;
using System.ComponentModel;

public delegate void GetInvoiceListWithIDsCompletedEventHandler(object sender, GetInvoiceListWithIDsCompletedEventArgs e);

public delegate void GetOpenListCompletedEventHandler(object sender, GetOpenListCompletedEventArgs e);

public delegate void GetInvoiceByIDCompletedEventHandler(object sender, GetInvoiceByIDCompletedEventArgs e);

public delegate void GetInvoicesCompletedEventHandler(object sender, GetInvoicesCompletedEventArgs e);

public delegate void GetPDFCompletedEventHandler(object sender, GetPDFCompletedEventArgs e);

public delegate void GetArchiveListCompletedEventHandler(object sender, GetArchiveListCompletedEventArgs e);

public delegate void GetInvoicesArchiveCompletedEventHandler(object sender, GetInvoicesArchiveCompletedEventArgs e);

public delegate void GetPDFArchiveCompletedEventHandler(object sender, GetPDFArchiveCompletedEventArgs e);

/// <summary>
/// What one of DownloadInvoice's ...Async calls answered; Result rethrows the call's error.
/// </summary>
[System.ComponentModel.DesignerCategoryAttribute("code")]
public class DownloadInvoiceCompletedEventArgs<T> : AsyncCompletedEventArgs
{
    /// <summary>
    /// The array the SOAP call returned; element 0 holds the operation's return value.
    /// </summary>
    private object[] results;

    /// <summary>
    /// Internal, so only code of this assembly raises these events; the base class keeps exception,
    /// cancelled and userState and exposes them as Error, Cancelled and UserState.
    /// </summary>
    internal DownloadInvoiceCompletedEventArgs(
        object[] results,
        System.Exception exception,
        bool cancelled,
        object userState
    ) : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public T Result
    {
        get
        {
            // AsyncCompletedEventArgs throws InvalidOperationException if the call was cancelled,
            // and TargetInvocationException with Error as its inner exception if it failed;
            // results is read only when neither applies.
            RaiseExceptionIfNecessary();
            // A result of a type other than T throws InvalidCastException, and a null element
            // gives null for the reference types used here.
            return (T)this.results[0];
        }
    }
}

/// <summary>
/// The subclasses differ only in T: the open and archive lists give Report arrays, and the invoice
/// and PDF calls give arrays of DownloadFile.
/// </summary>
public class GetOpenListCompletedEventArgs : DownloadInvoiceCompletedEventArgs<Report[]>
{
    internal GetOpenListCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
        : base(results, exception, cancelled, userState)
    {
    }
}

/// <summary>
/// Result here is one DownloadFile, not an array, unlike the other file calls.
/// </summary>
public class GetInvoiceByIDCompletedEventArgs : DownloadInvoiceCompletedEventArgs<DownloadFile>
{
    internal GetInvoiceByIDCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
        : base(results, exception, cancelled, userState)
    {
    }
}

public class GetInvoicesCompletedEventArgs : DownloadInvoiceCompletedEventArgs<DownloadFile[]>
{
    internal GetInvoicesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
        : base(results, exception, cancelled, userState)
    {
    }
}

public class GetPDFCompletedEventArgs : DownloadInvoiceCompletedEventArgs<DownloadFile[]>
{
    internal GetPDFCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
        : base(results, exception, cancelled, userState)
    {
    }
}

public class GetArchiveListCompletedEventArgs : DownloadInvoiceCompletedEventArgs<Report[]>
{
    internal GetArchiveListCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
        : base(results, exception, cancelled, userState)
    {
    }
}

public class GetInvoicesArchiveCompletedEventArgs : DownloadInvoiceCompletedEventArgs<DownloadFile[]>
{
    internal GetInvoicesArchiveCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
        : base(results, exception, cancelled, userState)
    {
    }
}

public class GetPDFArchiveCompletedEventArgs : DownloadInvoiceCompletedEventArgs<DownloadFile[]>
{
    internal GetPDFArchiveCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
        : base(results, exception, cancelled, userState)
    {
    }
}

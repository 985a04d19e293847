/*
 * XML shape of one downloaded file: name plus base64-encoded bytes.
 */
namespace PririTra.ValneZo.B2B_Old;

using System.Xml.Serialization;

[XmlType(Namespace = "http://www.valnezo.ch")]
public class DownloadFile
{
    [XmlElement(DataType = "base64Binary")] public byte[] Data;

    public string Filename;
}

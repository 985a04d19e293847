/*
 * XML shape of one list entry: delivery date, file type, count.
 */
using System;

namespace PririTra.ValneZo.B2B_Old;

[System.Xml.Serialization.XmlType(Namespace = "http://www.valnezo.ch")]
public class Report
{
   public DateTime DeliveryDate;
   public string FileType;
   public int Count;
}

/*
 * Parses a string of the form number, separator, data and adds a typed record built from the data
 * to a CompositeRecord. The number picks a DnsQueryType case. For each type it handles, two
 * separate record objects are built from the same data and resource. One goes into RecordList and
 * the other into the type's own list. Types with an empty case, and any unknown number, add
 * nothing.
 */
using aspNetDns;

internal class RecordDispatcher
{
    /// <summary>
    /// For data "28" + separator + "rest", recordType becomes 28 and recordData becomes "rest". A
    /// prefix that is not a number makes Convert.ToInt32 throw before any list changes.
    /// </summary>
    public static void AddRecord(string data, aspNetDns.Records.CompositeRecord composite, aspNetDns.Records.ResourceRecord resource)
    {
        string recordData = data;
        int recordType = 0;
        int separatorIndex = recordData.IndexOf(StringDecoder.Decode("ᒤ"));
        // A separator at index 0, or no separator at all, leaves the composite unchanged.
        if (separatorIndex > 0)
        {
            recordType = System.Convert.ToInt32(recordData.Substring(0, separatorIndex));
            // Removes the prefix plus exactly one character at the separator's position.
            recordData = recordData.Remove(0, separatorIndex + 1);

            // The cases that only break leave the switch and end the method, which has the same
            // effect as the default's return.
            switch ((DnsQueryType)recordType)
            {
                case DnsQueryType.MD:
                    break;
                case DnsQueryType.MF:
                    break;
                case DnsQueryType.NULL:
                    break;
                case DnsQueryType.PTR:
                    break;
                case DnsQueryType.NSAP:
                    break;
                case DnsQueryType.NSAPPTR:
                    break;
                // Type numbers 24 and 25 are recognised without enum names and, like the other
                // empty cases, add no record.
                case (DnsQueryType)24:
                    break;
                case (DnsQueryType)25:
                    break;
                case DnsQueryType.PX:
                    break;
                case DnsQueryType.GPOS:
                    break;
                default:
                    return;
                case DnsQueryType.SOA:
                    // The two instances are distinct objects. If the second constructor throws,
                    // the first add stays in place.
                    composite.RecordList.Add(new aspNetDns.Records.SOARecord(recordData, resource));
                    composite.SOARecords.Add(new aspNetDns.Records.SOARecord(recordData, resource));
                    return;
                case DnsQueryType.NS:
                    composite.RecordList.Add(new aspNetDns.Records.NameServerRecord(recordData, resource));
                    composite.NSRecords.Add(new aspNetDns.Records.NameServerRecord(recordData, resource));
                    return;
                case DnsQueryType.CNAME:
                    composite.RecordList.Add(new aspNetDns.Records.CanonicalNameRecord(recordData, resource));
                    composite.CNAMERecords.Add(new aspNetDns.Records.CanonicalNameRecord(recordData, resource));
                    return;
                case DnsQueryType.A:
                    composite.RecordList.Add(new aspNetDns.Records.AddressRecord(recordData, resource));
                    composite.ARecords.Add(new aspNetDns.Records.AddressRecord(recordData, resource));
                    return;
                // From MB onward the type-specific list is filled first and RecordList second, the
                // reverse of the cases above. A failure in the second constructor therefore leaves
                // the opposite list changed.
                case DnsQueryType.MB:
                    composite.MBRecords.Add(new aspNetDns.Records.MailBoxRecord(recordData, resource));
                    composite.RecordList.Add(new aspNetDns.Records.MailBoxRecord(recordData, resource));
                    return;
                case DnsQueryType.MG:
                    composite.MGRecords.Add(new aspNetDns.Records.MailGroupRecord(recordData, resource));
                    composite.RecordList.Add(new aspNetDns.Records.MailGroupRecord(recordData, resource));
                    return;
                case DnsQueryType.MR:
                    composite.MRRecords.Add(new aspNetDns.Records.MailBoxRenameRecord(recordData, resource));
                    composite.RecordList.Add(new aspNetDns.Records.MailBoxRenameRecord(recordData, resource));
                    return;
                case DnsQueryType.WKS:
                    composite.WKSRecords.Add(new aspNetDns.Records.WellKnownServicesRecord(recordData, resource));
                    composite.RecordList.Add(new aspNetDns.Records.WellKnownServicesRecord(recordData, resource));
                    return;
                case DnsQueryType.HINFO:
                    composite.HINFORecords.Add(new aspNetDns.Records.HostInformationRecord(recordData, resource));
                    composite.RecordList.Add(new aspNetDns.Records.HostInformationRecord(recordData, resource));
                    return;
                case DnsQueryType.MINFO:
                    composite.MINFORecords.Add(new aspNetDns.Records.MailInfoRecord(recordData, resource));
                    composite.RecordList.Add(new aspNetDns.Records.MailInfoRecord(recordData, resource));
                    return;
                case DnsQueryType.MX:
                    composite.MXRecords.Add(new aspNetDns.Records.MailExchangeRecord(recordData, resource));
                    composite.RecordList.Add(new aspNetDns.Records.MailExchangeRecord(recordData, resource));
                    return;
                case DnsQueryType.TXT:
                    composite.TXTRecords.Add(new aspNetDns.Records.TextRecord(recordData, resource));
                    composite.RecordList.Add(new aspNetDns.Records.TextRecord(recordData, resource));
                    return;
                case DnsQueryType.RP:
                    composite.RPRecords.Add(new aspNetDns.Records.RPRecord(recordData, resource));
                    composite.RecordList.Add(new aspNetDns.Records.RPRecord(recordData, resource));
                    return;
                case DnsQueryType.AFSDB:
                    composite.AFSDBRecords.Add(new aspNetDns.Records.AFSDBRecord(recordData, resource));
                    composite.RecordList.Add(new aspNetDns.Records.AFSDBRecord(recordData, resource));
                    return;
                case DnsQueryType.X25:
                    composite.X25Records.Add(new aspNetDns.Records.X25Record(recordData, resource));
                    composite.RecordList.Add(new aspNetDns.Records.X25Record(recordData, resource));
                    return;
                case DnsQueryType.ISDN:
                    composite.ISDNRecords.Add(new aspNetDns.Records.ISDNRecord(recordData, resource));
                    composite.RecordList.Add(new aspNetDns.Records.ISDNRecord(recordData, resource));
                    return;
                case DnsQueryType.RT:
                    composite.RTRecords.Add(new aspNetDns.Records.RTRecord(recordData, resource));
                    composite.RecordList.Add(new aspNetDns.Records.RTRecord(recordData, resource));
                    return;
                case DnsQueryType.AAAA:
                    composite.AAAARecords.Add(new aspNetDns.Records.AAAARecord(recordData, resource));
                    composite.RecordList.Add(new aspNetDns.Records.AAAARecord(recordData, resource));
                    return;
            }
        }
    }
}

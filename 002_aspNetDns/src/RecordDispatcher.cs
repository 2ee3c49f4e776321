internal class RecordDispatcher
{
    /// <summary>
    /// Input is "&lt;type&gt;&lt;separator&gt;&lt;payload&gt;"; the leading decimal is the record
    /// type and the rest goes to the record constructor. A separator at index 0 or absent adds
    /// nothing.
    /// </summary>
    public static void AddRecord(string data, aspNetDns.Records.CompositeRecord composite, aspNetDns.Records.ResourceRecord resource)
    {
        string recordData = data;
        int recordType = 0;
        int separatorIndex = recordData.IndexOf(StringDecoder.Decode("ᒤ"));
        if (separatorIndex > 0)
        {
            // Throws FormatException if the prefix is not a decimal integer, and OverflowException
            // if it exceeds Int32.
            recordType = System.Convert.ToInt32(recordData.Substring(0, separatorIndex));
            recordData = recordData.Remove(0, separatorIndex + 1);

            int type = recordType;
            // Types listed with a bare break, and any unlisted type, fall out of the switch and
            // add nothing. Only the types with a constructor call are stored.
            switch (type)
            {
                case 3:
                    break;
                case 4:
                    break;
                case 10:
                    break;
                case 12:
                    break;
                case 22:
                    break;
                case 23:
                    break;
                case 24:
                    break;
                case 25:
                    break;
                case 26:
                    break;
                case 27:
                    break;
                default:
                    return;
                case 6:
                    // Each handled type builds two separate record objects, one for RecordList and
                    // one for the typed list, so the payload is parsed twice and the two lists
                    // never share an instance.
                    composite.RecordList.Add(new aspNetDns.Records.SOARecord(recordData, resource));
                    composite.SOARecords.Add(new aspNetDns.Records.SOARecord(recordData, resource));
                    return;
                case 2:
                    composite.RecordList.Add(new aspNetDns.Records.NameServerRecord(recordData, resource));
                    composite.NSRecords.Add(new aspNetDns.Records.NameServerRecord(recordData, resource));
                    return;
                case 5:
                    composite.RecordList.Add(new aspNetDns.Records.CanonicalNameRecord(recordData, resource));
                    composite.CNAMERecords.Add(new aspNetDns.Records.CanonicalNameRecord(recordData, resource));
                    return;
                case 1:
                    composite.RecordList.Add(new aspNetDns.Records.AddressRecord(recordData, resource));
                    composite.ARecords.Add(new aspNetDns.Records.AddressRecord(recordData, resource));
                    return;
                case 7:
                    composite.MBRecords.Add(new aspNetDns.Records.MailBoxRecord(recordData, resource));
                    composite.RecordList.Add(new aspNetDns.Records.MailBoxRecord(recordData, resource));
                    return;
                case 8:
                    composite.MGRecords.Add(new aspNetDns.Records.MailGroupRecord(recordData, resource));
                    composite.RecordList.Add(new aspNetDns.Records.MailGroupRecord(recordData, resource));
                    return;
                case 9:
                    composite.MRRecords.Add(new aspNetDns.Records.MailBoxRenameRecord(recordData, resource));
                    composite.RecordList.Add(new aspNetDns.Records.MailBoxRenameRecord(recordData, resource));
                    return;
                case 11:
                    composite.WKSRecords.Add(new aspNetDns.Records.WellKnownServicesRecord(recordData, resource));
                    composite.RecordList.Add(new aspNetDns.Records.WellKnownServicesRecord(recordData, resource));
                    return;
                case 13:
                    composite.HINFORecords.Add(new aspNetDns.Records.HostInformationRecord(recordData, resource));
                    composite.RecordList.Add(new aspNetDns.Records.HostInformationRecord(recordData, resource));
                    return;
                case 14:
                    composite.MINFORecords.Add(new aspNetDns.Records.MailInfoRecord(recordData, resource));
                    composite.RecordList.Add(new aspNetDns.Records.MailInfoRecord(recordData, resource));
                    return;
                case 15:
                    composite.MXRecords.Add(new aspNetDns.Records.MailExchangeRecord(recordData, resource));
                    composite.RecordList.Add(new aspNetDns.Records.MailExchangeRecord(recordData, resource));
                    return;
                case 16:
                    composite.TXTRecords.Add(new aspNetDns.Records.TextRecord(recordData, resource));
                    composite.RecordList.Add(new aspNetDns.Records.TextRecord(recordData, resource));
                    return;
                case 17:
                    composite.RPRecords.Add(new aspNetDns.Records.RPRecord(recordData, resource));
                    composite.RecordList.Add(new aspNetDns.Records.RPRecord(recordData, resource));
                    return;
                case 18:
                    composite.AFSDBRecords.Add(new aspNetDns.Records.AFSDBRecord(recordData, resource));
                    composite.RecordList.Add(new aspNetDns.Records.AFSDBRecord(recordData, resource));
                    return;
                case 19:
                    composite.X25Records.Add(new aspNetDns.Records.X25Record(recordData, resource));
                    composite.RecordList.Add(new aspNetDns.Records.X25Record(recordData, resource));
                    return;
                case 20:
                    composite.ISDNRecords.Add(new aspNetDns.Records.ISDNRecord(recordData, resource));
                    composite.RecordList.Add(new aspNetDns.Records.ISDNRecord(recordData, resource));
                    return;
                case 21:
                    composite.RTRecords.Add(new aspNetDns.Records.RTRecord(recordData, resource));
                    composite.RecordList.Add(new aspNetDns.Records.RTRecord(recordData, resource));
                    return;
                case 28:
                    composite.AAAARecords.Add(new aspNetDns.Records.AAAARecord(recordData, resource));
                    composite.RecordList.Add(new aspNetDns.Records.AAAARecord(recordData, resource));
                    return;
            }
        }
    }
}

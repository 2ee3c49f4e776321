/*
 * Declares three public callback signatures, each handed an array of mail-related DNS record
 * objects; all are marked serializable and CLS-compliant.
 */
using System;
using System.Net.Sockets;

namespace aspNetDns {
	[CLSCompliant(true)]
	[Serializable]
	public delegate void MailBoxRecordDelegate(aspNetDns.Records.MailBoxRecord[] mailBoxRecord);

	[CLSCompliant(true)]
	[Serializable]
	public delegate void MailBoxRenameRecordDelegate(aspNetDns.Records.MailBoxRenameRecord[] mailBoxRenameRecord);

	[CLSCompliant(true)]
	[Serializable]
	public delegate void MailDestinationRecordDelegate(aspNetDns.Records.MailDestinationRecord[] mailBoxDestination);
}

// Stand-in for Outlook's type library (Microsoft.Office.Interop.Outlook): the interfaces and enums
// (Outlook's values) with only the members DorsaNix (004_DorsaNix) and the add-in framework
// (001_ObroVikMSO) use. The working Outlook objects are in OutlookImpl.cs (namespace OfficeHost.Outlook).
using System;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Outlook
{
	public enum OlItemType
	{
		olMailItem = 0, olAppointmentItem = 1, olContactItem = 2, olTaskItem = 3,
		olJournalItem = 4, olNoteItem = 5, olPostItem = 6, olDistributionListItem = 7
	}

	public enum OlMailRecipientType { olOriginator = 0, olTo = 1, olCC = 2, olBCC = 3 }

	public enum OlInspectorClose { olSave = 0, olDiscard = 1, olPromptForSave = 2 }

	public enum OlSaveAsType
	{
		olTXT = 0, olRTF = 1, olTemplate = 2, olMSG = 3, olDoc = 4, olHTML = 5,
		olVCard = 6, olVCal = 7, olICal = 8, olMSGUnicode = 9
	}

	public enum OlEditorType { olEditorText = 1, olEditorHTML = 2, olEditorRTF = 3, olEditorWord = 4 }

	public enum OlBodyFormat { olFormatUnspecified = 0, olFormatPlain = 1, olFormatHTML = 2, olFormatRichText = 3 }

	public enum OlDefaultFolders
	{
		olFolderDeletedItems = 3, olFolderOutbox = 4, olFolderSentMail = 5, olFolderInbox = 6,
		olFolderDrafts = 16
	}

	public enum OlObjectClass { olApplication = 0, olNamespace = 1, olFolder = 2, olRecipient = 4, olAttachment = 5, olMail = 43 }

	public interface _Application
	{
		string Name { get; }
		Explorers Explorers { get; }
		Inspectors Inspectors { get; }
		Explorer ActiveExplorer();
		Inspector ActiveInspector();
		object CreateItem(OlItemType ItemType);
		NameSpace GetNamespace(string Type);
		void Quit();
	}

	public interface Application : _Application { }

	public interface _NameSpace
	{
		object Parent { get; }
		MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType);
	}

	public interface NameSpace : _NameSpace { }

	[Guid("00063006-0000-0000-C000-000000000046")]
	public interface MAPIFolder
	{
		OlItemType DefaultItemType { get; }
		string Name { get; set; }
		object Parent { get; }
		Explorer GetExplorer(object DisplayMode);
		void Display();
	}

	/// <summary>
	/// Explorers and Inspectors have no members in this stub, unlike Outlook's collections, which
	/// have Count, Item and Add and raise NewExplorer and NewInspector.
	/// </summary>
	public interface Explorers { }

	public interface Inspectors { }

	public interface Explorer
	{
		CommandBars CommandBars { get; }
		MAPIFolder CurrentFolder { get; set; }
		void Activate();
		void Close();
		void Display();
	}

	public interface Inspector
	{
		string Caption { get; }
		CommandBars CommandBars { get; }
		object CurrentItem { get; }
		OlEditorType EditorType { get; }
		void Activate();
		void Close(OlInspectorClose SaveMode);
		void Display(object Modal);
		bool IsWordMail();
	}

	public interface MailItem
	{
		Attachments Attachments { get; }
		string Body { get; set; }
		OlObjectClass Class { get; }
		Inspector GetInspector { get; }
		object Parent { get; }
		Recipients Recipients { get; }
		string SenderEmailAddress { get; }
		bool Sent { get; }
		string Subject { get; set; }
		void Close(OlInspectorClose SaveMode);
		void Delete();
		void Save();
		void SaveAs(string Path, object Type);
		void Send();
	}

	public interface Recipients
	{
		int Count { get; }
		Recipient Add(string Name);
		Recipient Item(object Index);
	}

	public interface Recipient
	{
		string Address { get; }
		int Type { get; set; }
	}

	public interface Attachments
	{
		int Count { get; }
		Attachment Add(object Source, object Type, object Position, object DisplayName);
		Attachment Item(object Index);
	}

	public interface Attachment
	{
		string FileName { get; }
		void SaveAsFile(string Path);
	}

	public interface PropertyPages
	{
		void Add(object Page, string Title);
	}
}

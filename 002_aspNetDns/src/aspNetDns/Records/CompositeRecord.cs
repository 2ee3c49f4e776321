/*
 * Groups the answers of one lookup into separate ArrayList buckets, one per DNS record type, so
 * each type can be read on its own. The constructor takes every bucket from the caller. ALLRecord
 * copies a composite by passing along the same list instances, so the copy and the original share
 * those lists. Equality compares eighteen typed lists pairwise and the hash combines the same
 * eighteen, so both methods must stay in step with the constructor's set of lists.
 */
using System;
using System.Collections;

namespace aspNetDns.Records {
	[CLSCompliant(true)]
	[Serializable]
	public class CompositeRecord {
		/// <summary>
		/// These initializers are replaced by the constructor, which assigns every typed list
		/// below, so a null argument leaves the matching property null rather than empty.
		/// </summary>
		private ArrayList aaaaRecords = new ArrayList();
		private ArrayList afsdbRecords = new ArrayList(); 
		private ArrayList aRecords = new ArrayList();
		private ArrayList hinfoRecords = new ArrayList();
		private ArrayList isdnRecords = new ArrayList();
		private ArrayList mbRecords	= new ArrayList();
		private ArrayList mgRecords	= new ArrayList();
		private ArrayList minfoRecords	= new ArrayList();
		private ArrayList mrRecords	= new ArrayList();
		private ArrayList mxRecords	= new ArrayList();
		private ArrayList nsRecords	= new ArrayList();
		private ArrayList rpRecords	= new ArrayList();
		private ArrayList rtRecords	= new ArrayList();
		private ArrayList soaRecords	= new ArrayList();
		private ArrayList txtRecords	= new ArrayList();
		private ArrayList wksRecords	= new ArrayList();
		private ArrayList x25Records	= new ArrayList();
		private ArrayList cnameRecords = new ArrayList();
		/// <summary>
		/// recordList is not set by the constructor, compared in Equals or mixed into GetHashCode,
		/// so it starts as this instance's own empty list.
		/// </summary>
		private ArrayList recordList = new ArrayList();
		
		/// <summary>
		/// Each property hands out the stored list itself, so adding to it changes this composite
		/// and any composite sharing that list, such as an ALLRecord built from it.
		/// </summary>
		public ArrayList AAAARecords { get{ return aaaaRecords; }}
		public ArrayList AFSDBRecords { get{ return afsdbRecords; }}
		public ArrayList ARecords { get{ return aRecords; }}
		public ArrayList CNAMERecords { get{ return cnameRecords; }}
		public ArrayList HINFORecords { get{ return hinfoRecords; }}
		public ArrayList ISDNRecords { get{ return isdnRecords; }}
		public ArrayList MBRecords { get{ return mbRecords; }}
		public ArrayList MGRecords { get{ return mgRecords; }}
		public ArrayList MINFORecords { get{ return minfoRecords; }}
		public ArrayList MRRecords { get{ return mrRecords; }}
		public ArrayList MXRecords { get{ return mxRecords; }}
		public ArrayList NSRecords { get{ return nsRecords; }}
		public ArrayList RecordList { get{ return recordList; }}
		public ArrayList RPRecords { get{ return rpRecords; }}	
		public ArrayList RTRecords { get{ return rtRecords; }}
		public ArrayList SOARecords { get{ return soaRecords; }}
		public ArrayList TXTRecords { get{ return txtRecords; }}
		public ArrayList WKSRecords { get{ return wksRecords; }}
		public ArrayList X25Records { get{ return x25Records; }}

		
		/// <summary>
		/// Two composites are equal when every typed list matches pairwise through ObjectEquality, as
		/// a composite and its copy (new ALLRecord(cr)) that hold the same lists do.
		/// </summary>
		public override bool Equals(object obj) {
			// The as cast yields null for a null or non-composite argument, which returns false;
			// subclasses such as ALLRecord still compare as composites.
			CompositeRecord cr = obj as CompositeRecord;
			if ( cr == null ) {
				return false;
			}
			// The && chain stops at the first pair of lists that differ; RecordList is not among
			// the eighteen pairs.
			return ObjectEquality.AreEqual( this.AAAARecords, cr.AAAARecords ) && ObjectEquality.AreEqual( this.AFSDBRecords, cr.AFSDBRecords ) && ObjectEquality.AreEqual( this.ARecords, cr.ARecords ) && ObjectEquality.AreEqual( this.HINFORecords, cr.HINFORecords ) && ObjectEquality.AreEqual( this.ISDNRecords, cr.ISDNRecords ) && ObjectEquality.AreEqual( this.MBRecords, cr.MBRecords ) && ObjectEquality.AreEqual( this.MGRecords, cr.MGRecords ) && ObjectEquality.AreEqual( this.MINFORecords, cr.MINFORecords ) && ObjectEquality.AreEqual( this.MRRecords, cr.MRRecords ) && ObjectEquality.AreEqual( this.MXRecords, cr.MXRecords ) && ObjectEquality.AreEqual( this.RPRecords, cr.RPRecords ) && ObjectEquality.AreEqual( this.RTRecords, cr.RTRecords ) && ObjectEquality.AreEqual( this.TXTRecords, cr.TXTRecords ) && ObjectEquality.AreEqual( this.WKSRecords, cr.WKSRecords ) && ObjectEquality.AreEqual( this.X25Records, cr.X25Records ) && ObjectEquality.AreEqual( this.SOARecords, cr.SOARecords ) && ObjectEquality.AreEqual( this.NSRecords, cr.NSRecords ) && ObjectEquality.AreEqual( this.CNAMERecords, cr.CNAMERecords );
		}
		
		public override int GetHashCode() {
			// ArrayList keeps object's reference-based hash, so the result depends on which list
			// instances are held, not on what they contain.
			return this.AAAARecords.GetHashCode() ^ this.AFSDBRecords.GetHashCode() ^ this.ARecords.GetHashCode() ^ this.HINFORecords.GetHashCode() ^ this.ISDNRecords.GetHashCode() ^ this.MBRecords.GetHashCode() ^ this.MGRecords.GetHashCode() ^ this.MINFORecords.GetHashCode() ^ this.MRRecords.GetHashCode() ^ this.MXRecords.GetHashCode() ^ this.RPRecords.GetHashCode() ^ this.RTRecords.GetHashCode() ^ this.TXTRecords.GetHashCode() ^ this.WKSRecords.GetHashCode() ^ this.SOARecords.GetHashCode() ^ this.NSRecords.GetHashCode() ^ this.X25Records.GetHashCode() ^ this.CNAMERecords.GetHashCode();
		}

		/// <summary>
		/// All eighteen parameters are ArrayList and their order differs from the field order
		/// above, so swapped arguments still compile but file records under the wrong type;
		/// ALLRecord passes them in exactly this order.
		/// </summary>
		public CompositeRecord(ArrayList aRecords, ArrayList wksRecords, ArrayList hinfoRecords, ArrayList minfoRecords, ArrayList mxRecords, ArrayList txtRecords, ArrayList rpRecords, ArrayList afsdbRecords, ArrayList x25Records, ArrayList isdnRecords, ArrayList rtRecords, ArrayList aaaaRecords, ArrayList mbRecords,  ArrayList mgRecords, ArrayList mrRecords, ArrayList soaRecords, ArrayList nsRecords, ArrayList cnameRecords) {
			this.aRecords = aRecords;
			this.wksRecords = wksRecords;
			this.hinfoRecords = hinfoRecords;
			this.minfoRecords = minfoRecords;
			this.mxRecords = mxRecords;
			this.txtRecords = txtRecords;
			this.rpRecords = rpRecords;
			this.afsdbRecords = afsdbRecords;
			this.x25Records = x25Records;
			this.isdnRecords = isdnRecords;
			this.rtRecords = rtRecords;
			this.aaaaRecords = aaaaRecords;
			this.mbRecords = mbRecords;
			this.mgRecords = mgRecords;
			this.mrRecords = mrRecords;
			this.soaRecords = soaRecords;	
			this.nsRecords = nsRecords;
			this.cnameRecords = cnameRecords;
		}
	}
}

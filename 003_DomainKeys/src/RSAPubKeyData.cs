using System;

namespace DomainKeys
{
	/// <summary>
	/// RSA public key read from a DER X.509 SubjectPublicKeyInfo (the DNS p= data):
	/// SEQUENCE{SEQUENCE{OID rsaEncryption, NULL}, BIT STRING{SEQUENCE{INTEGER n, INTEGER e}}}.
	/// Modulus and exponent are big-endian, without the DER sign byte.
	/// </summary>
	public class RSAPubKeyData
	{
		public byte[] keymodulus;
		public byte[] keyexponent;

		private byte[] data;
		private int pos;

		public bool DecodeSubjectPublicKeyInfo(byte[] spki)
		{
			data=spki;
			pos=0;
			try
			{
				enter(0x30);
				int algorithmEnd=enter(0x30);
				if (BitConverter.ToString(read(0x06))!="2A-86-48-86-F7-0D-01-01-01") return(false); //1.2.840.113549.1.1.1
				pos=algorithmEnd;
				enter(0x03);
				if (data[pos++]!=0) return(false); //unused bits
				enter(0x30);
				keymodulus=unsigned(read(0x02));
				keyexponent=unsigned(read(0x02));
				return(true);
			}
			catch(Exception){return(false);}
		}

		//reads tag and length, returns the end of the content
		private int enter(byte tag)
		{
			if (data[pos++]!=tag) throw new FormatException("DER tag "+tag+" expected");
			int len=data[pos++];
			if (len>0x7F)
			{
				int count=len&0x7F;
				for (len=0;count>0;count--) len=(len<<8)|data[pos++];
			}
			return(pos+len);
		}

		private byte[] read(byte tag)
		{
			int end=enter(tag);
			byte[] result=new byte[end-pos];
			Array.Copy(data,pos,result,0,result.Length);
			pos=end;
			return(result);
		}

		private static byte[] unsigned(byte[] value)
		{
			int start=0;
			while (start<value.Length-1 && value[start]==0) start++;
			byte[] result=new byte[value.Length-start];
			Array.Copy(value,start,result,0,result.Length);
			return(result);
		}
	}
}

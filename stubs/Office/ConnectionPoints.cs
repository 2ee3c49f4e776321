// Stand-in for the COM connection points of an Office host's objects (IConnectionPointContainer /
// IConnectionPoint): Advise keeps the sink, and an event reaches every sink through its interface
// whose GUID is the connection point's IID, by method name, with ref arguments handed back.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace OfficeHost
{
	public class ConnectionPointContainer : UCOMIConnectionPointContainer
	{
		private readonly Dictionary<Guid, ConnectionPoint> points = new Dictionary<Guid, ConnectionPoint>();

		public ConnectionPointContainer(params Guid[] iids)
		{
			foreach (Guid iid in iids) points[iid] = new ConnectionPoint(this, iid);
		}

		public void EnumConnectionPoints(out UCOMIEnumConnectionPoints ppEnum)
		{
			throw new COMException("Not implemented", unchecked((int)0x80004001));
		}

		public void FindConnectionPoint(ref Guid riid, out UCOMIConnectionPoint ppCP)
		{
			ConnectionPoint cp;
			if (!points.TryGetValue(riid, out cp))
				throw new COMException("No connection point for " + riid.ToString("B"), unchecked((int)0x80040200));
			ppCP = cp;
		}

		/// <summary>Calls <paramref name="method"/> on every sink advised on <paramref name="iid"/>;
		/// ref arguments come back in <paramref name="args"/>.</summary>
		public void Raise(Guid iid, string method, params object[] args)
		{
			points[iid].Raise(method, args);
		}

		public int SinkCount(Guid iid)
		{
			return points[iid].Count;
		}

		/// <summary>The parameters of an event <paramref name="method"/> as the advised sinks declare it, or null.</summary>
		public ParameterInfo[] EventParameters(Guid iid, string method)
		{
			return points[iid].Parameters(method);
		}
	}

	public class ConnectionPoint : UCOMIConnectionPoint
	{
		private readonly ConnectionPointContainer container;
		private readonly Guid iid;
		// Each sink with its interface whose GUID is the IID.
		private readonly SortedDictionary<int, KeyValuePair<object, Type>> sinks = new SortedDictionary<int, KeyValuePair<object, Type>>();
		private int lastCookie;

		internal ConnectionPoint(ConnectionPointContainer container, Guid iid)
		{
			this.container = container;
			this.iid = iid;
		}

		internal int Count { get { return sinks.Count; } }

		public void GetConnectionInterface(out Guid pIID) { pIID = iid; }

		public void GetConnectionPointContainer(out UCOMIConnectionPointContainer ppCPC) { ppCPC = container; }

		public void Advise(object pUnkSink, out int pdwCookie)
		{
			Type sinkInterface = SinkInterface(pUnkSink);
			if (sinkInterface == null)
				throw new COMException("The sink does not implement " + iid.ToString("B"), unchecked((int)0x80040202));
			pdwCookie = ++lastCookie;
			sinks[pdwCookie] = new KeyValuePair<object, Type>(pUnkSink, sinkInterface);
		}

		public void Unadvise(int dwCookie)
		{
			if (!sinks.Remove(dwCookie))
				throw new COMException("No such connection", unchecked((int)0x80040200));
		}

		public void EnumConnections(out UCOMIEnumConnections ppEnum)
		{
			throw new COMException("Not implemented", unchecked((int)0x80004001));
		}

		private Type SinkInterface(object sink)
		{
			if (sink == null) return null;
			foreach (Type t in sink.GetType().GetInterfaces())
				if (t.GUID == iid) return t;
			return null;
		}

		internal ParameterInfo[] Parameters(string method)
		{
			foreach (KeyValuePair<object, Type> sink in sinks.Values)
			{
				MethodInfo m = sink.Value.GetMethod(method);
				if (m != null) return m.GetParameters();
			}
			return null;
		}

		internal void Raise(string method, object[] args)
		{
			foreach (KeyValuePair<object, Type> sink in new List<KeyValuePair<object, Type>>(sinks.Values))
			{
				MethodInfo m = sink.Value.GetMethod(method);
				if (m == null) continue;
				try
				{
					object[] call = (object[])args.Clone();
					m.Invoke(sink.Key, call);
					ParameterInfo[] ps = m.GetParameters();
					for (int i = 0; i < ps.Length && i < args.Length; i++)
						if (ps[i].ParameterType.IsByRef) args[i] = call[i];
				}
				catch (TargetInvocationException e)
				{
					Console.Error.WriteLine("host: event sink {0}.{1} failed: {2}: {3}", sink.Key.GetType().Name, method,
						e.InnerException.GetType().Name, e.InnerException.Message);
				}
			}
		}
	}
}

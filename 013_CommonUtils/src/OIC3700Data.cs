/*
 * Base for versioned, serializable data objects: the serialization constructor reads a stored
 * version number and GetObjectData writes the current one. Property setters in derived classes can
 * ask CanChangeProperty subscribers for a veto, then report through OnPropertyChanged, which also
 * marks the object dirty. Dispose only records that disposal happened.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.ComponentModel;


namespace CommonUtils
{
	/// <summary>
	/// Summary description for OIC3700Data.
	/// </summary>
	[Serializable()]
	public class OIC3700Data : ISerializable, INotifyPropertyChanged, IDisposable
	{
		bool m_bIsDisposed = false;

		public const int DATA_VER_20141007 = 3;
		public const int DATA_VER_20141030 = 4;
		public const int DATA_VER_20141117 = 5;
		public const int DATA_VER_20150105 = 6;
		public const int DATA_VER_20150119 = 6;
		public const int DATA_VER_20150330 = 7;
		public const int DATA_VER_20160504 = 8;
		public const int DATA_VER_20160613 = 9;
		public const int DATA_VER_20200529 = 10;
		public const int DATA_VER_20201020 = 11;
        public const int DATA_VER_20231107 = 12;

		private const int m_nCurrentVersionNumber = DATA_VER_20231107;
		public int CurrentVersionNumber { get { return m_nCurrentVersionNumber; } }

		private bool m_isDirty;
		public virtual bool IsDirty
		{
			get { return m_isDirty; }
			set { m_isDirty = value; }
		}
		
		public event PropertyChangedEventHandler PropertyChanged;
		public event CanChangePropertyEventHandler CanChangeProperty;
		public bool IsDisposed
		{
			get { return m_bIsDisposed; }
		}

		/// <summary>
		/// Every constructor overwrites this: the default one sets 0 via Initialize,
		/// deserialization takes the stored number, and copying takes the source's value.
		/// </summary>
		protected int VersionNumberRead = 1;

		public OIC3700Data()
		{
			Initialize();
		}

		~OIC3700Data() // destructor
		{
			Dispose(false);
		}

		public OIC3700Data(OIC3700Data copyFrom)
		{
			CopyFrom(copyFrom);
		}

		public virtual void Initialize()
		{
			VersionNumberRead = 0;
		}

		public OIC3700Data(SerializationInfo info, StreamingContext ctxt)	
		{
			Initialize();
	
			VersionNumberRead	= (int)info.GetValue("VersionNumberRead",typeof(int));
		}

		/// <summary>
		/// Writes CurrentVersionNumber, not VersionNumberRead, so data loaded as version 9 is saved
		/// stamped 12.
		/// </summary>
		public virtual void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
		{
			sInfo.AddValue("VersionNumberRead",CurrentVersionNumber);
		}

		public void CopyFrom(OIC3700Data copyFrom)
		{
			this.VersionNumberRead		= copyFrom.VersionNumberRead;
		}

		protected void OnPropertyChanged(string name)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (null != handler)
			{
				handler(this, new PropertyChangedEventArgs(name));
			}
			IsDirty = true;
		}

		/// <summary>
		/// Without subscribers the change is allowed; with several, the multicast call returns only
		/// the last handler's answer.
		/// </summary>
		protected bool OnCanChangeProperty(string name, object oldValue, object newValue)
		{
			CanChangePropertyEventHandler handler = CanChangeProperty;
			if (null != handler)
			{
				return handler(this, name, oldValue, newValue);
			}
			return true;
		}

		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);  // confirm to C# coding convention
		}


		/// <summary>
		/// The flag is set on every call, so repeated disposal leaves it true.
		/// </summary>
		protected virtual void Dispose(bool Disposing)
		{
			if (!m_bIsDisposed)
			{
			}
			m_bIsDisposed = true;
		}
	}
}

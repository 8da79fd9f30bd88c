using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

using CommonUtils;

// RSTMethodChannel holds the method settings of a single channel.
namespace RSTReader
{
	/// <summary>
	/// Method settings of a single channel, including its detector settings.
	/// </summary>
	[Serializable]
    public class RSTMethodChannel : ACA3700MethodData
	{		
		#region Fields

		private RSTMethodChannelDetectorSettings m_detectorSettings;

		#endregion


		#region Exported Properties

		/// <summary>
		/// Provides access to the detector settings of this channel.
		/// </summary>		
		public RSTMethodChannelDetectorSettings DetectorSettings 
		{
			get { return m_detectorSettings; }
			set { m_detectorSettings = value; } 
		}

		/// <summary>
		/// Gets or sets whether this instance or its detector settings were changed.
		/// </summary>
		public override bool IsDirty
		{
			// Dirty if either this channel or its detector settings changed, so an edit made only
			// in the detector section still counts as unsaved.
			get { return base.IsDirty || this.DetectorSettings.IsDirty; }
			set
			{
				// Setting true marks only this level; setting false also clears the detector
				// settings, so a save leaves no stale dirty flag below.
				base.IsDirty = value;
				if (!value)
				{
					this.DetectorSettings.IsDirty = value;
				}
			}
		}
		#endregion

			
		#region Constructors

		/// <summary>
		/// Creates a new empty instance of this class and initializes it
		/// for a specific channel index.
		/// </summary>		
		public RSTMethodChannel(int channelIndex) : base(channelIndex)			
		{
			CreateMembers(channelIndex);
		}
	

        // Copy constructor
        public RSTMethodChannel(RSTMethodChannel src)
            : base(src)
        {
            CreateMembers(-1);

            // CreateMembers must run first: CopyFrom writes into DetectorSettings and would throw
            // on a null member. The -1 index is a placeholder that the copy is expected to
            // overwrite.
            CopyFrom(src);
        }


		public RSTMethodChannel(SerializationInfo info, StreamingContext ctxt) 
			: base(info, ctxt)        
		{
	        // The key "DetectorSettings" must match the name written in GetObjectData, or
	        // deserialization throws.
	        this.DetectorSettings = (RSTMethodChannelDetectorSettings)info.GetValue("DetectorSettings",typeof(RSTMethodChannelDetectorSettings));
		}

		#endregion



		#region Exported Members

		/// <summary>
		/// Updates the section name of this instance.
		/// </summary>		
		/// <param name="channelIndex">The channel index to use for this instance.</param>
		public override void UpdateSectionName(int channelIndex)
		{
			base.UpdateSectionName(channelIndex);
			// Runs after the base call, so this class's own section name replaces whatever the
			// base set.
			this.SectionName = GetSectionName(channelIndex);
			this.DetectorSettings.UpdateSectionName(channelIndex);			
		}

		public static string GetSectionName(int channelIndex)
		{
			// Channel indexes are zero-based but sections are numbered from one: channel index 0
			// gives "[Method.Channel_1]".
			return "[Method.Channel_" + (channelIndex+1).ToString() + "]";
		}

		#endregion


		#region Private Members
	
		// Creates the sub items of an RSTMethodChannel instance
		private void CreateMembers(int channelIndex)
		{					
			// create the sub items
            m_detectorSettings = new RSTMethodChannelDetectorSettings(channelIndex);
		}

        /// <summary>
        /// Appends all sections of this instance to the given sections list.
        /// </summary>
        /// <param name="sections">The RST section list to append to.</param>
		public override void AppendSections(ref List<RSTSection> sections)
		{		
			// The base sections are appended before the detector sections, so the detector section
			// follows its channel in the list.
			base.AppendSections(ref sections);
						
            // append the sub items
			this.DetectorSettings.AppendSections(ref sections);
		}


        /// <summary>
        /// Sets a datasource to use for storing this instance.
        /// </summary>
        /// <param name="sectionList">The list of RST Sections to store this instance to.</param>
		public override void SetDataSource(List<RSTSection> sectionList)
		{			
		    base.SetDataSource(sectionList);		
		
            // set the data source of the sub items
            this.DetectorSettings.SetDataSource(sectionList);            
		}

        /// <summary>
        /// Saves the settings from this instance to a serialization info container.
        /// </summary>
        /// <param name="sInfo">The serialization info container to store the data to.</param>
        /// <param name="SC">The streaming context to use for serialization.</param> 	
		public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC  )
		{						
			base.GetObjectData(sInfo, SC);
			
			
			sInfo.AddValue("DetectorSettings",this.DetectorSettings);
		}
		
		/// <summary>
		/// Resets all settings of this instance to their initial values.
		/// </summary>  
		public override void Initialize() 
		{		  
			base.Initialize();

            // reset the sub items
            if (this.DetectorSettings != null)
            {
                // The null check is needed because Initialize may run before CreateMembers has set
                // the member, for example from a base constructor, or after Dispose has cleared
                // it.
                this.DetectorSettings.Initialize();
            }
		}


        /// <summary>
        /// Copies the base settings and then the detector settings into the existing detector
        /// object, which must not be null.
        /// </summary>
        public void CopyFrom(RSTMethodChannel src)
        {
            base.CopyFrom(src);
            this.DetectorSettings.CopyFrom(src.DetectorSettings);            
        }

 		/// <summary>
		/// This enables the class children, if any, to exchange their settings 
		/// with their associated UI counterpart, if any.</summary> 
		/// <param name="direction">The direction to exchange the data.</param> 
		public override void ExchangeData(ExchangeDirection direction)
		{
			base.ExchangeData(direction);


            // exchange the sub items
            this.DetectorSettings.ExchangeData(direction);
		}

		
		#endregion


		#region IDisposable Implementation

		protected override void Dispose(bool Disposing)
		{					
			if (!this.IsDisposed)
			{
				if (Disposing)
				{
					// dispose of all our sub-items
                    if (m_detectorSettings != null) 
                    {
                        // The member is set to null after disposing, so later calls that use
                        // DetectorSettings, such as the IsDirty getter, would throw.
                        m_detectorSettings.Dispose();
                        m_detectorSettings = null;
                    }
				}
			}
			// The base is disposed on every call, even when this instance is already disposed; the
			// base is expected to guard against a second dispose.
			base.Dispose (Disposing);
		}

		#endregion
	}
}

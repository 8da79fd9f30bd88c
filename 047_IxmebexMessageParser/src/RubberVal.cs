namespace Ixmebex.MessageParser
{
    /// <summary>
    /// Implements an elastic data buffer with an integrated timer function as the buffer is
    /// constantly being cleared just before the telegram strings are parsed, the variable that 
    /// holds the parsed data ( e.g. SpeedOfSound ) will remain set if no new string can be parsed.
    /// When e.g. a utcStamp value is cleared, the data is checked if any resolution data can still be 
    /// obtained
    /// </summary>
    public class RubberVal
    {
		/// <summary>
		/// Value survives two Clear calls after each set and is zeroed on the third.
		/// </summary>
		double m_val;
		ushort m_nClear;

		public RubberVal()
		{
			m_val = 0.0;
			m_nClear = 0;
		}

		public double Value
		{
			get
			{
				return m_val;
			}

			set
			{
				m_val = value;
				// Resets the grace count so a freshly set value outlives the next two buffer
				// clears.
				m_nClear = 2;
			}
		}

		public void Clear()
		{
			if(m_nClear <= 0)
				m_val = 0.0;
			else
				m_nClear--;
		}

		/// <summary>
		/// True once the grace count has run out, even if Value has not yet been zeroed.
		/// </summary>
		public bool IsClear()
		{
			if (m_nClear == 0)
				return true;
			else
				return false;
		}
	}
}

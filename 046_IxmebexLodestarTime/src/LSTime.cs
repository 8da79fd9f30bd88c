using System;

namespace Ixmebex.LodestarTime
{
    public sealed class LSTime
    {
        private long m_lsutcMicroSeconds;
        private long m_pcutcMicroSeconds;
        private long m_lsOffSetMicroSeconds;
        private long m_pc_LSDifferenceMicroSeconds;
        private bool m_bLodestarAhead;
        public bool m_bInitialised;

        /// <summary>
        /// Make sure object's constructor is private. Don't want anything else
        ///  to construct one of these objects. Singleton pattern.
        /// </summary>
        private LSTime()
        {
        }

        /// <summary>
        /// property.  We just want to get the single instance of this class to use.
        /// </summary>
        public static LSTime TimeObj { get; } = new LSTime();
        /// <summary>
        /// Sets the PC utc. %  Sets values for UTC time from local machine
        /// converted to microseconds
        /// </summary>
        private void SetPcutc()
        {
            TimeSpan sinceOrigin = DateTime.UtcNow - DateTime.MinValue;
            m_pcutcMicroSeconds = (long)(sinceOrigin.TotalSeconds * 1e+06);
        }
        /// <summary>
        /// Set the time difference between ixmebex time and pc time
        /// </summary>
        private void SetPC_LSDifference()
        {
            // The gap is kept as a magnitude plus a direction flag. GetCurrentLSTime adds it when
            // the flag is set and subtracts it otherwise, so both fields must always be set
            // together.
            m_bLodestarAhead = (m_lsutcMicroSeconds > m_pcutcMicroSeconds);
            m_pc_LSDifferenceMicroSeconds = Math.Abs(m_pcutcMicroSeconds - m_lsutcMicroSeconds);
        }
        /// <summary>
        /// External objects call this.
        /// </summary>
        /// <param name="utcmicroSeconds"></param>
        /// <param name="sysmicroSeconds"></param>
        public void TimeSysIn(long utcmicroSeconds, long sysmicroSeconds)
        {
            // This is for flappers etc.  Don't really need this as UTC time, but these offsets need
            // to be the same across platforms as well as the other more robust time intervals
            m_lsutcMicroSeconds = utcmicroSeconds;
            // The PC reading must be taken before SetPC_LSDifference, which compares it with the
            // value stored just above.
            SetPcutc();
            // Only the size of the offset is kept, and ConvertSystoUTC always adds it. For
            // example, utc 5,000 and sys 3,000 give an offset of 2,000, so sys 3,500 converts to
            // 5,500.
            m_lsOffSetMicroSeconds = Math.Abs(utcmicroSeconds - sysmicroSeconds);
            SetPC_LSDifference();
            // This is set last, so the getters only report values once every field has been
            // filled.
            m_bInitialised = true;
        }
        /// <summary>
        /// This is ACTUALLY 'grab current UTC time and assume that it has the same error
        /// offset as Lodestar'   This still gives good robust results.
        /// PC clock error is another argument entirely.
        /// </summary>
        /// <returns></returns>
        public long GetCurrentLSTime()
        {
            // 0 means "no instrument time yet". GetDTfromHrsMinsSecs relies on this to fall back
            // to the PC clock.
            if (!m_bInitialised)
                return 0;
            // This counts from DateTime.MinValue, the same origin SetPcutc uses, so the stored
            // difference applies unchanged.
            TimeSpan sinceOrigin = DateTime.UtcNow - DateTime.MinValue;
            long pcMicroSeconds = (long)(sinceOrigin.TotalSeconds * 1e+06);
            if (m_bLodestarAhead)
                return (pcMicroSeconds + m_pc_LSDifferenceMicroSeconds);
            else
                return (pcMicroSeconds - m_pc_LSDifferenceMicroSeconds);
        }
        /// <summary>
        /// Expects passed in Lodestar sysmicrotime.  No way to check if that
        /// time is not knackered.
        /// </summary>
        private long ConvertSystoUTC(long sysmicroTime)
        {
            // Zero or negative input gives 0. GetTeleTime turns that into DateTime.MinValue.
            if (sysmicroTime <= 0)
                return 0;
            return (sysmicroTime + m_lsOffSetMicroSeconds);
        }
        /// <summary>
        /// Converts a Lodestar telegram sys time to a UTC DateTime
        /// based on the 1st Jan 1970 epoch.
        /// </summary>
        /// <param name="sysmicroTelegramTime"></param>
        public DateTime GetTeleTime(long sysmicroTelegramTime)
        {
            long teletime = ConvertSystoUTC(sysmicroTelegramTime);
            if (teletime <= 0)
                return DateTime.MinValue;
            DateTime epochDT = new DateTime(0x89F7FF5F7B58000);  // Dotnet
            // One microsecond is ten 100 ns ticks. For example, 1,500,000 µs becomes 15,000,000
            // ticks, which is 1.5 s after the epoch.
            long adjtics = teletime * 10;            // microseconds to 100 nanoseconds;
            TimeSpan adjspan = new TimeSpan(adjtics);  // Add to that time.
            epochDT = epochDT.Add(adjspan);
            return epochDT;
        }
        /// <summary>
        /// Get a date time from Hrs, Mins and Seconds
        /// Will use today's date for the conversion
        /// If Lodestar has a valid clock then it will
        /// use LSTime.  Otherwise local clock is used.
        /// </summary>
        /// <param name="hrs"></param>
        /// <param name="mins"></param>
        /// <param name="secs"></param>
        public static DateTime GetDTfromHrsMinsSecs(int hrs, int mins, int secs, int msecs = 0)
        {
            long timemicros = LSTime.TimeObj.GetCurrentLSTime();
            if (timemicros != 0)
            {
                DateTime ldt = LSTime.GetDateTimeFromMicroSecs(timemicros);
                // An out-of-range hrs, mins, secs or msecs makes this constructor throw, and
                // nothing here catches it. The result has Kind Unspecified.
                return new DateTime(ldt.Year, ldt.Month, ldt.Day, hrs, mins, secs, msecs);
            }
            else
            {
                return new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, hrs, mins, secs, msecs);
            }
        }
        /// <summary>
        /// return ageoftel in positive microsec units
        /// </summary>
        /// <param name="sysmicroTelegramTime"></param>
        /// <returns></returns>
        public long GetAgeOfTelegram(long sysmicroTelegramTime)
        {
            if (!m_bInitialised)
                return -1;
            long teludp = ConvertSystoUTC(sysmicroTelegramTime);
            long ludp = GetCurrentLSTime();
            // A telegram stamped later than the estimated instrument time also returns -1, the
            // same as the uninitialised case. Callers must treat -1 as "no age".
            if (teludp <= ludp)
                return (Math.Abs(teludp - ludp));
            return -1;
        }
        /// <summary>
        /// Get a dot netty DateTime from posix seconds
        /// A posix second is seconds since 1st Jan 1970
        /// Solo instruments will have a year2038 bug but
        /// that's not our problem.
        /// </summary>
        /// <param name="seconds"></param>
        /// <returns></returns>
        public static DateTime GetDateTimeFromSeconds(long seconds)
        {
            DateTime epochDT = new DateTime(0x89F7FF5F7B58000);  // Dotnet
            try
            {
                // Values of int.MaxValue or more return the bare epoch. Negative values are added,
                // so they give dates before the epoch.
                if (seconds < int.MaxValue)  // Istore is magic number   ( 1<< 31) - 1
                {
                    int istore = Convert.ToInt32(seconds);
                    epochDT = epochDT.Add(new TimeSpan(0, 0, istore));
                }
                return epochDT;
            }
            catch (Exception)
            {
                // Any conversion or Add failure also returns the bare epoch, not
                // DateTime.MinValue.
                return epochDT;
            }
        }
        /// <summary>
        /// Get a dot netty DateTime from posix microseconds
        /// Solo instruments will have a year2038 bug but
        /// that's not our problem.
        /// </summary>
        /// <param name="microsecs"></param>
        /// <returns></returns>
        public static DateTime GetDateTimeFromMicroSecs(long microsecs)
        {
            try
            {
                DateTime epochDT = new DateTime(0x89F7FF5F7B58000);  // Dotnet
                TimeSpan epochSpan = TimeSpan.MaxValue;
                // This bound keeps microsecs * 10 within a long. Larger input returns the bare
                // epoch.
                if ((epochSpan.Ticks / 10) > microsecs)
                {
                    long tspan = microsecs * 10;
                    epochDT = epochDT.Add(new TimeSpan(tspan));
                }
                return epochDT;
            }
            catch (Exception)
            {
                // Negative input passes the bound. Add throws if the result falls before
                // DateTime.MinValue or after DateTime.MaxValue, and this path catches that.
                return DateTime.MinValue;
            }
        }
    }
}

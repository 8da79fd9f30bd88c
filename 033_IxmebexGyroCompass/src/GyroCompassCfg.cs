/*
 * Keeps one shared gyrocompass position, read from "GC LAT" text messages. GetCfg creates the
 * instance on its first call and calls Initialise. InitCommandResponses registers one pattern that
 * takes either "degrees,N/S,degrees,E/W" or a single signed latitude. ParseMsg runs the first
 * matching pattern, ProcessCmd copies the captured values into the string fields, and a static
 * event tells subscribers when the command set asks to fire. GetLatitude and GetLongitude turn the
 * stored strings back into signed decimals.
 */
using Ixmebex.PageInterfaces;
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Ixmebex.GyroCompass
{
	public class GyroCompassCfg : GenericCfg
	{
		public bool m_bLatValid = false;
		public string m_sLatitudeDegrees = "";
		public string m_sLatitudeSign = "";
		public string m_sLongitudeDegrees = "";
		public string m_sLongSign = "";
		private static GyroCompassCfg s_config;

		private GyroCompassCfg() : base()
		{
			
		}

		public static GyroCompassCfg GetCfg()
		{
			if (s_config == null)
			{
				s_config = new GyroCompassCfg();
				s_config.Initialise();
			}

			return s_config;
		}

		#region ChangedEvent

		/// <summary>
		/// The event is static, so handlers can subscribe without holding the instance; ParseMsg
		/// raises it after an update.
		/// </summary>
		private static event GenericPage.PropertyChangedHandler ListChangedEvent;

		public static void SubscribeToListChanged(GenericPage.PropertyChangedHandler ev)
		{
			ListChangedEvent += ev;
		}

		public static void UnsubscribeToListChanged(GenericPage.PropertyChangedHandler ev)
		{
			ListChangedEvent -= ev;
		}

		public static void FireListChanged()
		{
			if (ListChangedEvent != null)
			{
				ListChangedEvent();
			}
		}

		#endregion

		protected override void InitCommandResponses()
		{
			InitLat();
			
		}

		private void InitLat()
		{
			// There are two alternatives: "GC LAT 51.5,N,0.12,W" fills LatDeg, LatNS, LatLong and
			// LatEW, while "GC LAT -33.9" fills only LatDegWithSigns.
			CommandSet cs = new CommandSet("GC LAT\\s+(((?<LatDeg>[0-9]*\\.?[0-9]+),(?<LatNS>[NS]),(?<LatLong>[-+]?[0-9]*\\.?[0-9]+),(?<LatEW>[EW]))|(?<LatDegWithSigns>[-+]?[0-9]*\\.?[0-9]+))", "Gyrocompass Position");
			cs.m_lsParams.Add(new ParseCfgParam("LatDeg"));
			cs.m_lsParams.Add(new ParseCfgParam("LatNS"));
			cs.m_lsParams.Add(new ParseCfgParam("LatLong"));
			cs.m_lsParams.Add(new ParseCfgParam("LatEW"));
			cs.m_lsParams.Add(new ParseCfgParam("LatDegWithSigns"));
			m_lsRegEx.Add(cs);
			m_cmdResponseList.Add("gc lat");
		}


		public override bool ParseMsg(string sMsg)
		{
			bool bUpdate = false;
			foreach (CommandSet cs in m_lsRegEx)
			{
				if (cs.m_regEx.IsMatch(sMsg))
				{
					foreach (Match m in cs.m_regEx.Matches(sMsg))
					{
						if (cs.ParseCmds(m))
						{
							ProcessCmd(cs);
						}
					}
					// Only the first command set whose pattern matches is handled, and its m_bFire
					// alone decides the return value and the event.
					bUpdate = cs.m_bFire;
				    m_sDescription = cs.ToString();
					break;
				}
			}
			if (bUpdate)
				FireListChanged();

			return bUpdate;
		}


		protected override void ProcessCmd(CommandSet cs)
		{
			foreach (ParseCfgParam param in cs.m_lsParams)
			{
				switch (param.m_sName)
				{
					case "LatDeg":
						m_sLatitudeDegrees = param.Value;
						break;
					case "LatNS":
						m_sLatitudeSign = param.Value;
						m_bLatValid = true;
						break;
					case "LatLong":
						m_sLongitudeDegrees = param.Value;
						break;
					case "LatEW":
						m_sLongSign = param.Value;
						break;
					case "LatDegWithSigns":
						decimal decLatFull;
						//[-+]?[0-9]*\.?[0-9]+
						if (decimal.TryParse(param.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out decLatFull))
						{
							// For example, "-33.9" is stored as "33.9" with sign "S"; if parsing
							// fails, the fields keep their earlier values.
							this.m_sLatitudeDegrees = Math.Abs(decLatFull).ToString(System.Globalization.CultureInfo.InvariantCulture);
							this.m_sLatitudeSign = (decLatFull >= 0) ? "N" : "S";
							m_bLatValid = true;
						}
						break;
				}
			}
		}

		public decimal GetLatitude()
		{
			decimal lat;
			// A failed parse leaves lat at 0, so empty or unreadable degrees return 0; sign "S"
			// negates the value.
			if ( decimal.TryParse(m_sLatitudeDegrees, NumberStyles.Number, CultureInfo.InvariantCulture, out lat))
			{
				if (this.m_sLatitudeSign == "S")
					lat = -lat;
			}
			return lat;
		}

		public decimal GetLongitude()
		{
			decimal latlong;
			// As in GetLatitude, a failed parse gives 0, and sign "W" makes the longitude
			// negative.
			if (decimal.TryParse(m_sLongitudeDegrees, NumberStyles.Number, CultureInfo.InvariantCulture, out latlong))
			{
				if (this.m_sLongSign == "W")
					latlong = -latlong;
			}
			return latlong;
		}


	}
}

/*
 * Wraps a GPS provider object from GpsDataProviderLib, passing itself as the callback in Open, and
 * keeps the latest readings in a GpsData object plus per-satellite signal strength and azimuth
 * collections. The library calls PositionUpdated and DeviceStateUpdated. Each copies what it
 * receives into the shared data and raises GpsPositionUpdated or GpsDeviceStateUpdated, so
 * listeners can read the Data and satellite properties. Open and Close also raise
 * GpsPositionUpdated whether or not the device call succeeded, and they report failures in message
 * boxes rather than throwing.
 */
using System;
using System.Windows.Forms;
using GpsDataProviderLib;

namespace ST.SYMETRO.Classes
{
	public class Gps: IEventCallback
	{
		public event EventHandler GpsPositionUpdated;
		public event EventHandler GpsDeviceStateUpdated;

		private GpsData gpsData = new GpsData();
		private SatelliteSignalStrengthData signalStrengthArray = new SatelliteSignalStrengthData();
		private SatelliteAzimuthData azimuthArray = new SatelliteAzimuthData();

        /// <summary>
        /// Null until Open creates it and again after Close, so calling Open after Close builds a
        /// new provider object.
        /// </summary>
        private GpsDataProviderLib.Gps gps;

		public Gps ()
		{
		}

		public GpsData Data
		{
			get { return gpsData; }
		}

		public SatelliteSignalStrengthData SatelliteSignalStrength
		{
			get { return signalStrengthArray; }
		}

		public SatelliteAzimuthData SatelliteAzimuth
		{
			get { return azimuthArray; }
		}

		/// <summary>
		/// Creation and opening are guarded separately: if creating the provider fails, gps stays
		/// null and the open step is skipped.
		/// </summary>
		public void Open ()
		{
			try
			{
				if ( gps == null )
				{
					gps = new GpsClass();
				}
			}
			catch ( Exception )
			{
                MessageBox.Show("Can't create an instance of GpsDataProvider!", "GPS Sport Tracker",
				                MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
			}
			
			// open the device
			try
			{
				if ( gps != null )
				{
					gps.Open( this );
				}
			}
			catch ( Exception )
			{
                MessageBox.Show("Can't open a GPS device!", "GPS Sport Tracker",
				                MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
			}

			// fire the event
			if ( GpsPositionUpdated != null )
			{
				GpsPositionUpdated(this, new EventArgs());
			}
		}

		public void Close()
		{
			try
			{
				if ( gps != null )
				{
					gps.Close();
				}

				// null out the gps object
				gps = null;
				// The readings are cleared before the event, so listeners see the emptied data
				// after the device is closed.
				gpsData.Clear();
			}
			catch ( Exception )
			{
                MessageBox.Show("Can't close a GPS device!", "GPS Sport Tracker",
				                MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
			}

			// fire the event
			if ( GpsPositionUpdated != null )
			{
				GpsPositionUpdated(this, new EventArgs());
			}
		}

		/// <summary>
		/// Only fields whose Valid flag is set are written, so a field missing from this update
		/// keeps its last value rather than being reset.
		/// </summary>
		public void PositionUpdated(IGpsPosition position)
		{
			// update the data provided by the GPS
			try
			{
				if ( position.TimeValid == true )
				{
					gpsData.Time = position.Time;
				}
			}
			catch ( Exception )
			{
				// If reading the time throws, the stored time becomes null instead of keeping an
				// older value.
				gpsData.Time = null;
			}

			if ( position.HeadingValid == true )
			{
				gpsData.Heading = position.Heading;
			}
			if ( position.LatitudeValid == true )
			{
				gpsData.Latitude = position.Latitude;
			}
			if ( position.LongitudeValid == true )
			{
				gpsData.Longitude = position.Longitude;
			}
			if ( position.SpeedValid == true )
			{
				// Speed arrives in knots and is stored in km/h: 10 knots becomes 18.52.
				gpsData.Speed = position.Speed * 1.852; //1 knot = 1.852 kph
			}
			if ( position.SeaLevelAltitudeValid == true )
			{
				gpsData.Altitude = position.SeaLevelAltitude;
			}
			if ( position.EllipsoidAltitudeValid == true )
			{
				gpsData.EllipsoidAltitude = position.EllipsoidAltitude;
			}
			if ( position.SatelliteCountValid == true )
			{
				gpsData.SatelliteCount = position.SatelliteCount;
			}
			if ( position.PositionDilutionOfPrecisionValid == true )
			{
				gpsData.PositionDilutionOfPrecision = position.PositionDilutionOfPrecision;
			}
			if ( position.VerticalDilutionOfPrecisionValid == true )
			{
				gpsData.VerticalDilutionOfPrecision = position.VerticalDilutionOfPrecision;
			}
			if ( position.HorizontalDilutionOfPrecisionValid == true )
			{
				gpsData.HorizontalDilutionOfPrecision = position.HorizontalDilutionOfPrecision;
			}
			// Library enum values not listed in these switches leave the previous fix value in
			// place.
			switch(position.GpsFixQuality)
			{
				case GpsDataProviderLib.GpsFixQuality.Unknown:
					gpsData.GpsFixQuality = ST.SYMETRO.Classes.GpsFixQuality.Unknown; break;
				case GpsDataProviderLib.GpsFixQuality.Gps:
					gpsData.GpsFixQuality = ST.SYMETRO.Classes.GpsFixQuality.GPS; break;
				case GpsDataProviderLib.GpsFixQuality.DGps:
					gpsData.GpsFixQuality = ST.SYMETRO.Classes.GpsFixQuality.DGPS; break;
			}
			switch(position.GpsFixSelection)
			{
				case GpsDataProviderLib.GpsFixSelection.Unknown:
					gpsData.GpsFixSelection = ST.SYMETRO.Classes.GpsFixSelection.Unknown; break;
				case GpsDataProviderLib.GpsFixSelection.Automatic:
					gpsData.GpsFixSelection = ST.SYMETRO.Classes.GpsFixSelection.Auto; break;
				case GpsDataProviderLib.GpsFixSelection.Manual:
					gpsData.GpsFixSelection = ST.SYMETRO.Classes.GpsFixSelection.Manual; break;
			}
			switch(position.GpsFixType)
			{
				case GpsDataProviderLib.GpsFixType.Unknown:
					gpsData.GpsFixType = ST.SYMETRO.Classes.GpsFixType.Unknown; break;
				case GpsDataProviderLib.GpsFixType.TwoDimensional:
					gpsData.GpsFixType = ST.SYMETRO.Classes.GpsFixType.TwoDimensional; break;
				case GpsDataProviderLib.GpsFixType.ThreeDimensional:
					gpsData.GpsFixType = ST.SYMETRO.Classes.GpsFixType.ThreeDimensional; break;
			}
			
			if ( position.SatellitesInView != null )
			{
				gpsData.SatelliteInViewCount = position.SatellitesInView.Count;

				// populate the signal strength and azimuth arrays
				signalStrengthArray.Clear();
				azimuthArray.Clear();
				for ( int index = 0; index < position.SatellitesInView.Count; index++ )
				{
					ISatellite satelliteInView = position.SatellitesInView.get_SatelliteByIndex( index );
					if ( satelliteInView.SignalStrengthValid == true )
					{
						signalStrengthArray[ index ] = satelliteInView.SignalStrength;
					}
					if ( satelliteInView.AzimuthValid == true )
					{
						azimuthArray[ index ] = satelliteInView.Azimuth;
					}
				}
			}

			// fire the event
			if ( GpsPositionUpdated != null )
			{
				GpsPositionUpdated(this, new EventArgs());
			}
		}

		/// <summary>
		/// Unlike PositionUpdated, this copies the provider name and states without any validity
		/// checks.
		/// </summary>
		public void DeviceStateUpdated(IDeviceState state)
		{
			gpsData.ProviderName = state.FriendlyName;
			gpsData.ServiceState = state.ServiceState;
			gpsData.DeviceState = state.DeviceState;

			// fire the event
			if ( GpsDeviceStateUpdated != null )
			{
				GpsDeviceStateUpdated(this, new EventArgs());
			}
		}
	}
}

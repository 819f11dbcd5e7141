using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace ST.SYMETRO.Classes
{
	/// <summary>
	/// Builds one GPX 1.0 document per instance: waypoints go directly under gpx ahead of trk, and
	/// trackpoints go into a single trkseg. Each Save call appends to the same document, so use one
	/// instance per file.
	/// </summary>
	internal class GpxLogWriter
	{
		private XmlDocument doc;
		XmlElement gpx;
		XmlElement trkseg;
		XmlElement trk;

		///<summary>Время начала трека</summary>
		DateTime dateTime;

		public GpxLogWriter()
		{
			// The start time is taken when the writer is created, not when Save runs, and it only
			// feeds the track name.
			this.dateTime = DateTime.Now;

			doc = new XmlDocument();
			gpx = doc.CreateElement("gpx");
			doc.AppendChild(gpx);

			AddDefaultAttributes(gpx);

			trk = doc.CreateElement("trk");
			gpx.AppendChild(trk);

			XmlElement name = doc.CreateElement("name");
			// The name uses the device's current culture for date and time, so the same track gets
			// a differently formatted name on phones with other regional settings.
			XmlText trk_name = doc.CreateTextNode("LOG " + dateTime.ToString("d", CultureInfo.CurrentCulture) + " " + dateTime.ToString("t", CultureInfo.CurrentCulture));
			name.AppendChild(trk_name);
			trk.AppendChild(name);

			trkseg = doc.CreateElement("trkseg");
			trk.AppendChild(trkseg);
		}


		///<summary>Сохранить трек в файл GPX</summary>
		///<param name="track">Данные, из которых будет создан файл</param>
		///<param name="fileName">Имя файла для сохранения</param>
		public void Save(Track track, string fileName)
		{
			foreach (TrackItem point in track)
			{
				if (!point.IsWaypoint)
				{
					// Points without a fix are dropped rather than written with empty coordinates;
					// lat and lon are required attributes.
					if (point.Coordinate != null)
						AddTrackpoint(point.Coordinate.Latitude, point.Coordinate.Longitude, point.Altitude, point.Speed, point.Time, point.SatCount);
				}
				else
				{
					if (point.Coordinate != null)
						AddWaypoint(point.Coordinate.Latitude, point.Coordinate.Longitude, point.Altitude, point.Speed, point.Time, point.Description);
				}
			}

			// The description is added after the points because it reads the track's totals; its
			// position comes from InsertBefore, not from the order of calls.
			AddDescription(track);

			// The file name is appended straight to GpxLogDir, so that setting must end with a
			// path separator. An existing file of the same name is overwritten.
			using (StreamWriter sw = new StreamWriter(Settings.GpxLogDir + fileName))
			{
				doc.Save(sw);
			}
		}


		///<summary>Сохранить список ориентиров в файл GPX</summary>
		///<param name="waypoints">Данные, из которых будет создан файл</param>
		///<param name="fileName">Имя файла для сохранения</param>
		public void Save(Waypoints waypoints, string fileName)
		{
			foreach (Waypoint point in waypoints)
			{
				AddWaypoint(point.Latitude, point.Longitude, point.Altitude, point.Speed, point.Time, point.Name);
			}

			using (StreamWriter sw = new StreamWriter(Settings.GpxLogDir + fileName))
			{
				this.doc.Save(sw);
			}
		}


		///<summary>Добавить описание маршрута</summary>
		void AddDescription(Track track)
		{
			double max = track.MaxSpeed;
			double avg = track.AverageSpeed;
			double distance = track.Distance;
			double up = track.Up;
			double down = track.Down;
			TimeSpan elapsed = track.Elapsed;


			XmlElement desc = doc.CreateElement("desc");
			XmlText desc_text;
			if (Settings.Units == Program.Units.Metric)
			{
				// InvariantCulture keeps the decimal point a dot whatever the phone locale. Hours
				// count whole days too, so a total time of 26 hours shows as 26:00:00.
				desc_text = doc.CreateTextNode(String.Format(CultureInfo.InvariantCulture, 
					"Max. speed: {0:F1}km/h, avg. speed: {1:F1}km/h, distance: {2:F3}km, up: {3:F0}m, down: {4:F0}m, total time: {5:D2}:{6:D2}:{7:D2}", 
					max, avg, distance, up, down, (int)elapsed.TotalHours, elapsed.Minutes, elapsed.Seconds));
			}
			else if (Settings.Units == Program.Units.Imperial)
			{
				// Speeds and distance are stored in km and km/h and converted only for display; 10
				// km becomes 6.214 mi.
				desc_text = doc.CreateTextNode(String.Format(CultureInfo.InvariantCulture,
					"Max. speed: {0:F1}mph, avg. speed: {1:F1}mph, distance: {2:F3}mi, up: {3:F0}ft, down: {4:F0}ft, total time: {5:D2}:{6:D2}:{7:D2}",
					ConvertUnits.Km2Miles(max), ConvertUnits.Km2Miles(avg), ConvertUnits.Km2Miles(distance), ConvertUnits.Meters2Feet(up),
					ConvertUnits.Meters2Feet(down), (int)elapsed.TotalHours, elapsed.Minutes, elapsed.Seconds));
			}
			else
				desc_text = doc.CreateTextNode(String.Empty);

			desc.AppendChild(desc_text);

			// GPX 1.0 expects desc before trkseg inside trk, so appending it would break schema
			// order.
			trk.InsertBefore(desc, trkseg);
		}


		///<summary>Добавить ориентир</summary>
		void AddWaypoint(double lat, double lon, double? alt, double? speed, DateTime? time, string descr)
		{
			XmlElement point = doc.CreateElement("wpt");
			AppendAttribute(point, "lat", lat.ToString("F6", CultureInfo.InvariantCulture));
			AppendAttribute(point, "lon", lon.ToString("F6", CultureInfo.InvariantCulture));

			if (alt != null)
			{
				XmlElement xElemAlt = doc.CreateElement("ele");
				XmlText xTextAlt = doc.CreateTextNode(((double)alt).ToString("F3", CultureInfo.InvariantCulture));
				xElemAlt.AppendChild(xTextAlt);
				point.AppendChild(xElemAlt);
			}
			if (time != null)
			{
				XmlElement xElemTime = doc.CreateElement("time");
				XmlText xTextTime = doc.CreateTextNode(DateTime2Str((DateTime)time));
				xElemTime.AppendChild(xTextTime);
				point.AppendChild(xElemTime);
			}


			XmlElement xElemName = doc.CreateElement("name");
			XmlText xTextName = doc.CreateTextNode(descr);
			xElemName.AppendChild(xTextName);
			point.AppendChild(xElemName);

			// Inserting before trk keeps every wpt ahead of the track, as the GPX 1.0 sequence
			// requires, while waypoints still keep their own relative order.
			gpx.InsertBefore(point, trk);
		}


		///<summary>Добавить точку маршрута</summary>
		void AddTrackpoint(double lat, double lon, double? alt, double? speed, DateTime? time, int satCount)
		{
			XmlElement point = doc.CreateElement("trkpt");
			AppendAttribute(point, "lat", lat.ToString("F6", CultureInfo.InvariantCulture));
			AppendAttribute(point, "lon", lon.ToString("F6", CultureInfo.InvariantCulture));

			if (alt != null)
			{
				XmlElement xElemAlt = doc.CreateElement("ele");
				XmlText xTextAlt = doc.CreateTextNode(((double)alt).ToString("F3", CultureInfo.InvariantCulture));
				xElemAlt.AppendChild(xTextAlt);
				point.AppendChild(xElemAlt);
			}
			if (time != null)
			{
				XmlElement xElemTime = doc.CreateElement("time");
				XmlText xTextTime = doc.CreateTextNode(DateTime2Str((DateTime)time));
				xElemTime.AppendChild(xTextTime);
				point.AppendChild(xElemTime);
			}

			// Speed is written only for trackpoints and only when the setting allows it; the speed
			// argument of AddWaypoint is never written.
			if ((speed != null) && Settings.GpxWriteSpeed)
			{
				XmlElement xElemSpeed = doc.CreateElement("speed");
				XmlText xTextSpeed = doc.CreateTextNode(((double)speed).ToString("F3", CultureInfo.InvariantCulture));
				xElemSpeed.AppendChild(xTextSpeed);
				point.AppendChild(xElemSpeed);
			}

			trkseg.AppendChild(point);
		}


		///<summary>Установить атрибут элемента Xml без пространства имён</summary>
		///<param name="element">Элемент Xml</param>
		///<param name="attrName">Имя устанавливаемого атрибута</param>
		///<param name="attrValue">Значение устанавливаемого атрибута</param>
		void AppendAttribute(XmlElement element, string attrName, string attrValue)
		{
			AppendAttribute(element, attrName, attrValue, null);
		}


		///<summary>Установить атрибут элемента Xml</summary>
		///<param name="element">Элемент Xml</param>
		///<param name="attrName">Имя устанавливаемого атрибута</param>
		///<param name="attrValue">Значение устанавливаемого атрибута</param>
		///<param name="attrNamespace">Пространство имён для устанавливаемого атрибута</param>
		void AppendAttribute(XmlElement element, string attrName, string attrValue, string attrNamespace)
		{
			XmlAttribute xAttr;
			// A null namespace gives a plain attribute. Otherwise the value passed is the prefix,
			// bound to the XML Schema instance URI.
			if (attrNamespace == null)
				xAttr = element.OwnerDocument.CreateAttribute(attrName);
			else
				xAttr = element.OwnerDocument.CreateAttribute(attrNamespace, attrName, "http://www.w3.org/2001/XMLSchema-instance");
			xAttr.Value = attrValue;
			element.Attributes.Append(xAttr);
		}


		///<summary>Преобразовать DateTime в строку подходящую для GPX-файла (с буквой Z на конце)</summary>
		///<param name="val">Значение DateTime</param>
		///<returns>Строку подходящую для GPX с буквой Z на конце</returns>
		string DateTime2Str(DateTime val)
		{
			// The "s" format carries no offset, and Z is appended unchanged, so the value must
			// already be UTC or the file will claim a wrong time.
			return val.ToString("s") + "Z";
		}


		///<summary>Добавить начальные атрибуты gpx</summary>
		///<param name="gpx">Тег gpx у которого необходимо установить атрибуты</param>
		void AddDefaultAttributes(XmlElement gpx)
		{
			// The default namespace is set as an ordinary attribute, so gpx and its children stay
			// in no namespace in the DOM even though the saved text declares one.
			AppendAttribute(gpx, "xmlns", "http://www.topografix.com/GPX/1/0");
			AppendAttribute(gpx, "creator", "GPS Sport Tracker");
			AppendAttribute(gpx, "version", "1.0");
			AppendAttribute(gpx, "xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
			AppendAttribute(gpx, "schemaLocation", "http://www.topografix.com/GPX/1/0 http://www.topografix.com/GPX/1/0/gpx.xsd", "xsi");
		}
	}
}

/*
 * Reads and writes a little-endian binary format that holds either a list of waypoints or a
 * recorded track with its lap summaries. Both writers emit the current version 6: an Int32
 * version, six Int32 date parts, and a type byte that is 0 for waypoints and 1 for a track. The
 * two LoadFromFile overloads read the version and hand the reader to a per-version parser, which
 * fills the caller's collection. GetTrackData reads only the header, the laps or the waypoints
 * into a SavedTrackInfo. Readers and writers must agree field for field, because nothing in the
 * stream marks where a record ends.
 */
using System;
using System.IO;


namespace ST.SYMETRO.Classes
{
	/// <summary>
	/// Class that responsible for reading and writing to GST format
	/// </summary>
	partial class GstLog
	{
		/// <summary>
		/// One bit per optional field of a stored point. The flags byte comes first in each record
		/// and tells the reader which of the fixed-size slots that follow hold real values. For
		/// example, a waypoint with altitude and time but no speed stores 0x01 | 0x02 | 0x10 =
		/// 0x13.
		/// </summary>
		[System.FlagsAttribute()]
		private enum Flags : byte
		{
			CoordinatesValid = 0x01,
			
			AltitudeValid = 0x02,
			
			SpeedValid = 0x04,
			
			Waypoint = 0x08,
			
			TimeValid = 0x10
		}

		/// <summary>
		/// Every saved file starts with this number, and the loaders' switch statements and
		/// GetTrackData need a branch for it. Without one, a new file falls into the default path
		/// and loads as an empty track or list that still reports success.
		/// </summary>
		private static int CurrentVersion
		{
			get
			{
				return 6;
			}
		}

		/// <summary>
		/// Saves waypoints to file
		/// </summary>
		/// <param name="filePath">where to save</param>
		/// <param name="waypoints">what to save</param>
		/// <param name="date">when</param>
		/// <returns>true if success; an error, including a failed open, is logged</returns>
		public static bool SaveToFile(string filePath, Waypoints waypoints, DateTime date)
		{
			bool result = false;
			try
			{
				// FileMode.Create replaces any existing file. An exception part-way therefore
				// leaves a file holding only the fields written so far, and the method returns
				// false.
				using (FileStream stream = new FileStream(filePath, FileMode.Create))
				{
					using (BinaryWriter writer = new BinaryWriter(stream))
					{
						// write version
						writer.Write(CurrentVersion);
						// write current date
						writer.Write(date.Year);
						// Each date part is an Int32, so the date takes 24 bytes. Milliseconds and
						// DateTimeKind are not stored. The version 6 parsers skip exactly these
						// six ints.
						writer.Write(date.Month);
						writer.Write(date.Day);
						writer.Write(date.Hour);
						writer.Write(date.Minute);
						writer.Write(date.Second);
						// type
						writer.Write((byte)0);
						// write each point
						writer.Write(waypoints.Count);

						byte flags;
						foreach (Waypoint point in waypoints)
						{
							// Waypoints always carry coordinates, so CoordinatesValid is set on
							// every point. The |= lines below compile because compound assignment
							// casts the int result back to byte.
							flags = (byte)Flags.CoordinatesValid;
							if (point.Altitude != null)
								flags |= (int)Flags.AltitudeValid;
							if (point.Speed != null)
								flags |= (int)Flags.SpeedValid;
							if (point.Time != null)
								flags |= (int)Flags.TimeValid;
							
							// Each waypoint record is: flags byte, latitude, longitude, altitude,
							// speed, six time ints, name, picture path.
							writer.Write(flags);
							writer.Write(point.Latitude);
							writer.Write(point.Longitude);
							
							// save alt and speed
							if (point.Altitude != null)
								writer.Write(point.Altitude.Value);
							else
								writer.Write(0.0);
							
							// As with altitude, a missing speed is still written as 0.0 so every
							// record has the same size. The flags byte, not the value, tells the
							// reader to treat the field as null.
							if (point.Speed != null)
								writer.Write(point.Speed.Value);
							else
								writer.Write(0.0);

							// save time
							if (point.Time != null)
							{
								writer.Write(point.Time.Value.Year);
								writer.Write(point.Time.Value.Month);
								writer.Write(point.Time.Value.Day);
								writer.Write(point.Time.Value.Hour);
								writer.Write(point.Time.Value.Minute);
								writer.Write(point.Time.Value.Second);
							}
							else
							{
								// Six zero ints keep an untimed record the same length as a timed
								// one. Readers call new DateTime only when TimeValid is set,
								// because year, month and day of 0 would make it throw.
								writer.Write(0);
								writer.Write(0);
								writer.Write(0);
								writer.Write(0);
								writer.Write(0);
								writer.Write(0);
							}

							// write desc
							writer.Write(point.Name);
							// BinaryWriter stores each string with a length prefix, which is the
							// form BinaryReader.ReadString reads back in the parsers.
							writer.Write(point.PictureFile);
						}
					}
				}
				// Reached only after every write and both disposals finish without an exception.
				result = true;
			}
			catch (Exception ex)
			{
				// Any failure, including a bad path or denied access when opening, is logged and
				// becomes a false return. Nothing is rethrown.
				Helper.LogException(LogEntryType.Error, "Waypoints could not be saved", ex);
			}
			return result;
		}

		/// <summary>
		/// Saves track to file
		/// </summary>
		/// <param name="filePath">where to save</param>
		/// <param name="track">track to save</param>
		/// <param name="lapManager">laps info to save</param>
		/// <param name="date">when</param>
		/// <returns>true if success; an error is logged</returns>
		public static bool SaveToFile(string filePath, Track track, LapManager lapManager,
			DateTime date)
		{
			bool result = false;
			try
			{
				// Opening, truncation and error handling work as in the waypoint overload above.
				using (FileStream stream = new FileStream(filePath, FileMode.Create))
				{
					using (BinaryWriter writer = new BinaryWriter(stream))
					{
						// write version
						writer.Write(CurrentVersion);
						// write current date
						writer.Write(date.Year);
						writer.Write(date.Month);
						writer.Write(date.Day);
						writer.Write(date.Hour);
						writer.Write(date.Minute);
						writer.Write(date.Second);
						// type
						writer.Write((byte)1);
						// write track params
						writer.Write(track.MaxSpeed);
						// The track header after the type byte is MaxSpeed, AverageSpeed,
						// Distance, Up, Down, then the elapsed time. GetTrackData and
						// ParseTrackVersion6 read these in the same order.
						writer.Write(track.AverageSpeed);
						writer.Write(track.Distance);
						writer.Write(track.Up);
						writer.Write(track.Down);
						// Elapsed is stored as three Int32 parts: Hours, Minutes and Seconds.
						// TimeSpan.MinValue, which marks no elapsed time, is written as 0, 0, 0.
						// Readers rebuild the value with new TimeSpan(h, m, s), so 1:02:03 comes
						// back as 3723 seconds.
						if (track.Elapsed != TimeSpan.MinValue)
						{
							writer.Write(track.Elapsed.Hours);
							writer.Write(track.Elapsed.Minutes);
							writer.Write(track.Elapsed.Seconds);
						}
						else
						{
							writer.Write(0);
							writer.Write(0);
							writer.Write(0);
						}

						// write laps
						writer.Write(lapManager.Count);
						// Laps sit between the header and the items, with the count first. A
						// reader must consume every lap before it reaches the item count.
						int i;
						LapInfo lapInfo;
						// Laps are saved in lapManager's index order, 0 to Count - 1, and readers
						// add them back in that order.
						for (i = 0; i < lapManager.Count; i++)
						{
							lapInfo = lapManager[i];

							writer.Write(lapInfo.Number);
							writer.Write(lapInfo.MaxSpeed);
							writer.Write(lapInfo.AvgSpeed);
							writer.Write(lapInfo.Distance);
							writer.Write(lapInfo.Up);
							writer.Write(lapInfo.Down);
							// Uses the same MinValue-to-zeros rule as the track's elapsed time.
							if (lapInfo.Time != TimeSpan.MinValue)
							{
								writer.Write(lapInfo.Time.Hours);
								writer.Write(lapInfo.Time.Minutes);
								writer.Write(lapInfo.Time.Seconds);
							}
							else
							{
								writer.Write(0);
								writer.Write(0);
								writer.Write(0);
							}							
						}

						// write each track item
						writer.Write(track.Count);

						byte flags;
						foreach (TrackItem item in track)
						{
							// Unlike a waypoint, a track item may lack a coordinate. The flags
							// therefore start at 0, and each bit is set only for a field that is
							// present.
							flags = 0;
							if (item.Coordinate != null)
								flags |= (int)Flags.CoordinatesValid;
							if (item.Altitude != null)
								flags |= (int)Flags.AltitudeValid;
							if (item.Speed != null)
								flags |= (int)Flags.SpeedValid;
							// The Waypoint bit records IsWaypoint for items marked inside the
							// track; the parsers restore it from this bit.
							if (item.IsWaypoint)
								flags |= (int)Flags.Waypoint;
							if (item.Time != null)
								flags |= (int)Flags.TimeValid;
							writer.Write(flags);
							
							// A missing coordinate is written as two 0.0 doubles, keeping the
							// record length fixed.
							if (item.Coordinate != null)
							{
								writer.Write(item.Coordinate.Latitude);
								writer.Write(item.Coordinate.Longitude);
							}
							else
							{
								writer.Write(0.0);
								writer.Write(0.0);
							}

							// save alt and speed
							if (item.Altitude != null)
								writer.Write(item.Altitude.Value);
							else
								writer.Write(0.0);

							// In track items only, the satellite count sits between altitude and
							// speed as an Int32. Waypoint records have no such field, so the two
							// record layouts differ in size and order.
							writer.Write(item.SatCount);

							if (item.Speed != null)
								writer.Write(item.Speed.Value);
							else
								writer.Write(0.0);

							// save time
							if (item.Time != null)
							{
								writer.Write(item.Time.Value.Year);
								writer.Write(item.Time.Value.Month);
								writer.Write(item.Time.Value.Day);
								writer.Write(item.Time.Value.Hour);
								writer.Write(item.Time.Value.Minute);
								writer.Write(item.Time.Value.Second);
							}
							else
							{
								writer.Write(0);
								writer.Write(0);
								writer.Write(0);
								writer.Write(0);
								writer.Write(0);
								writer.Write(0);
							}

							// write desc
							writer.Write(item.Description);
							// The picture path closes each item record in version 6. Version 4 and
							// 5 records end after the description.
							writer.Write(item.PictureFile);
						}
					}
				}
				result = true;
			}
			catch (Exception ex)
			{
				Helper.LogException(LogEntryType.Error, "Track could not be saved", ex);
			}
			return result;
		}

		/// <summary>
		/// Loads track from file
		/// </summary>
		/// <param name="filePath">path to file</param>
		/// <param name="track">track to read</param>
		/// <param name="lapManager">lap info to read</param>
		/// <returns>true if success</returns>
		public static bool LoadFromFile(string filePath, Track track,
			LapManager lapManager)
		{
			bool result = false;
			try
			{
				// The track is cleared before the file is opened, so a failed load leaves it empty
				// or holding the items read before the error. lapManager is not cleared, so laps
				// read here are added to whatever it already holds.
				track.Clear();
				using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
				{
					using (BinaryReader reader = new BinaryReader(stream))
					{
						int version = reader.ReadInt32();
						// Only the Int32 version has been read at this point. Each parser
						// continues from that stream position, and each version after 4 has its
						// own header layout.
						switch (version)
						{
							case 1:
								ParseTrackVersion1(reader, track);
								break;
							case 2:
								ParseTrackVersion2(reader, track);
								break;
							case 3:
								ParseTrackVersion3(reader, track);
								break;
							case 4:
								ParseTrackVersion4(reader, track);
								break;
							case 5:
								ParseTrackVersion5(reader, track, lapManager);
								break;
							case 6:
								ParseTrackVersion6(reader, track, lapManager);
								break;
							// An unknown version reads nothing further and still returns true with
							// an empty track, as a waypoint file does.
							default:
								break;
						}
					}
				}

				// True means the file opened and parsed without an exception, not that any items
				// were found. Every exception is swallowed by the empty catch.
				result = true;
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Loads waypoints from file
		/// </summary>
		/// <param name="filePath">path to file</param>
		/// <param name="waypoints">destination</param>
		/// <returns>true if success</returns>
		public static bool LoadFromFile(string filePath, Waypoints waypoints)
		{
			bool result = false;
			try
			{
				// Cleared first, so a failed load leaves the list empty or partly filled.
				waypoints.Clear();
				using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
				{
					using (BinaryReader reader = new BinaryReader(stream))
					{
						// Only versions 4 to 6 are recognised. Any other version, or a track file
						// whose type byte is 1, returns true with an empty list.
						int version = reader.ReadInt32();
						switch (version)
						{
							case 4:
								ParseWaypointsVersion4(reader, waypoints);
								break;
							case 5:
								ParseWaypointsVersion5(reader, waypoints);
								break;
							case 6:
								ParseWaypointsVersion6(reader, waypoints);
								break;
							default:
								break;
						}
					}
				}

				result = true;
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Returns saved track information
		/// </summary>
		/// <param name="filePath">path</param>
		/// <returns>saved track</returns>
		public static SavedTrackInfo GetTrackData(string filePath)
		{
			// Stays null when the file cannot be opened or its version is not 4, 5 or 6. The outer
			// catch swallows every error, so a truncated file can still return a partly filled
			// object.
			SavedTrackInfo result = null;
			
			try
			{
				using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
				{
					using (BinaryReader reader = new BinaryReader(stream))
					{
						int version = reader.ReadInt32();
						// Version 4 files have no date header and no laps, so Date and the lap
						// list are left unset.
						if (version == 4)
						{
							result = new SavedTrackInfo();

							byte type = reader.ReadByte();
							if (type == 1)
							{
								result.IsTrack = true;
								result.MaxSpeed = reader.ReadDouble();
								result.AvgSpeed = reader.ReadDouble();
								result.Distance = reader.ReadDouble();
								result.Up = reader.ReadDouble();
								result.Down = reader.ReadDouble();
								// Only the track summary is read; the items that follow are not
								// needed for the info object.
								int hr = reader.ReadInt32();
								int min = reader.ReadInt32();
								int sec = reader.ReadInt32();
								result.Duration = new TimeSpan(hr, min, sec);
							}
							else
							{
								result.IsTrack = false;
								int count = reader.ReadInt32();
								// Each waypoint record is read in full so the next one starts at
								// the right offset. Altitude and Speed stay null unless their flag
								// bit is set.
								for (int i = 0; i < count; i++)
								{
									// flags
									byte flags = reader.ReadByte();
									// lat
									double lat = reader.ReadDouble();
									// lon
									double lon = reader.ReadDouble();
									// alt
									double alt = reader.ReadDouble();
									// speed
									double speed = reader.ReadDouble(); 
									// comment
									string comment = reader.ReadString();
									// create waypoint
									Waypoint waypoint = new Waypoint(lat, lon, comment);
									waypoint.Altitude = null;
									if ((flags & (byte)Flags.AltitudeValid) != 0)
										waypoint.Altitude = alt;
									waypoint.Speed = null;
									if ((flags & (byte)Flags.SpeedValid) != 0)
										waypoint.Speed = speed;
									result.AddWaypoint(waypoint);
								}
							}
						}
						// Version 5 adds laps after the track summary and six time ints per
						// waypoint, but still has no date header.
						if (version == 5)
						{
							// each point in freaking datetime time format.
							// wow.
							result = new SavedTrackInfo();

							byte type = reader.ReadByte();
							if (type == 1)
							{
								result.IsTrack = true;
								result.MaxSpeed = reader.ReadDouble();
								result.AvgSpeed = reader.ReadDouble();
								result.Distance = reader.ReadDouble();
								result.Up = reader.ReadDouble();
								result.Down = reader.ReadDouble();
								int t_hh = reader.ReadInt32();
								int t_mm = reader.ReadInt32();
								int t_ss = reader.ReadInt32();

								result.Duration = new TimeSpan(t_hh, t_mm, t_ss);
								
								int lapsCount = reader.ReadInt32();

								for (int i = 0; i < lapsCount; i++)
								{
									int number = reader.ReadInt32();
									double maxSpeed = reader.ReadDouble();
									double avgSpeed = reader.ReadDouble();
									double distance = reader.ReadDouble();
									double up = reader.ReadDouble();
									double down = reader.ReadDouble();

									int lapHh = reader.ReadInt32();
									int lapMm = reader.ReadInt32();
									int lapSs = reader.ReadInt32();

									LapInfo lapInfo = new LapInfo();
									lapInfo.Number = number;
									lapInfo.MaxSpeed = maxSpeed;
									lapInfo.AvgSpeed = avgSpeed;
									lapInfo.Distance = distance;
									lapInfo.Up = up;
									lapInfo.Down = down;
									lapInfo.Time = new TimeSpan(lapHh, lapMm, lapSs);

									result.AddLapInfo(lapInfo);
								}
							}
							else
							{
								result.IsTrack = false;
								int count = reader.ReadInt32();
								for (int i = 0; i < count; i++)
								{
									// flags
									byte flags = reader.ReadByte();
									// lat
									double lat = reader.ReadDouble();
									// lon
									double lon = reader.ReadDouble();
									// alt
									double alt = reader.ReadDouble();
									// speed
									double speed = reader.ReadDouble(); 
									// date
									int year = reader.ReadInt32();
									int month = reader.ReadInt32();
									int day = reader.ReadInt32();
									// time
									int hh = reader.ReadInt32();
									int mm = reader.ReadInt32();
									int ss = reader.ReadInt32();
									// comment
									string comment = reader.ReadString();
									// create waypoint
									Waypoint waypoint = new Waypoint(lat, lon, comment);
									waypoint.Altitude = null;
									if ((flags & (byte)Flags.AltitudeValid) != 0)
										waypoint.Altitude = alt;
									waypoint.Speed = null;
									if ((flags & (byte)Flags.SpeedValid) != 0)
										waypoint.Speed = speed;
									waypoint.Time = null;
									if ((flags & (byte)Flags.TimeValid) != 0)
										waypoint.Time = new DateTime(year, month, day, hh, mm, ss);
									result.AddWaypoint(waypoint);
								}
							}
						}
						else if (version == 6)
						{
							// each point in freaking datetime time format.
							// wow.
							result = new SavedTrackInfo();
							// read date
							int date_year = reader.ReadInt32();
							int date_month = reader.ReadInt32();
							int date_day = reader.ReadInt32();
							int date_hh = reader.ReadInt32();
							int date_mm = reader.ReadInt32();
							int date_ss = reader.ReadInt32();
							try
							{
								result.Date = new DateTime(date_year, date_month, date_day, date_hh, date_mm, date_ss);
							}
							catch
							{
							}


							byte type = reader.ReadByte();
							if (type == 1)
							{
								result.IsTrack = true;
								result.MaxSpeed = reader.ReadDouble();
								result.AvgSpeed = reader.ReadDouble();
								result.Distance = reader.ReadDouble();
								result.Up = reader.ReadDouble();
								result.Down = reader.ReadDouble();
								int t_hh = reader.ReadInt32();
								int t_mm = reader.ReadInt32();
								int t_ss = reader.ReadInt32();

								result.Duration = new TimeSpan(t_hh, t_mm, t_ss);
								
								int lapsCount = reader.ReadInt32();

								for (int i = 0; i < lapsCount; i++)
								{
									int number = reader.ReadInt32();
									double maxSpeed = reader.ReadDouble();
									double avgSpeed = reader.ReadDouble();
									double distance = reader.ReadDouble();
									double up = reader.ReadDouble();
									double down = reader.ReadDouble();

									int lapHh = reader.ReadInt32();
									int lapMm = reader.ReadInt32();
									int lapSs = reader.ReadInt32();

									LapInfo lapInfo = new LapInfo();
									lapInfo.Number = number;
									lapInfo.MaxSpeed = maxSpeed;
									lapInfo.AvgSpeed = avgSpeed;
									lapInfo.Distance = distance;
									lapInfo.Up = up;
									lapInfo.Down = down;
									lapInfo.Time = new TimeSpan(lapHh, lapMm, lapSs);

									result.AddLapInfo(lapInfo);
								}
							}
							else
							{
								result.IsTrack = false;
								// Waypoint records here match the version 6 writer, including a
								// picture path after the comment.
								int count = reader.ReadInt32();

								for (int i = 0; i < count; i++)
								{
									// flags
									byte flags = reader.ReadByte();
									// lat
									double lat = reader.ReadDouble();
									// lon
									double lon = reader.ReadDouble();
									// alt
									double alt = reader.ReadDouble();
									// speed
									double speed = reader.ReadDouble(); 
									// date
									int year = reader.ReadInt32();
									int month = reader.ReadInt32();
									int day = reader.ReadInt32();
									// time
									int hh = reader.ReadInt32();
									int mm = reader.ReadInt32();
									int ss = reader.ReadInt32();
									// comment
									string comment = reader.ReadString();
									// picture
									string picture = reader.ReadString();
									// create waypoint
									Waypoint waypoint = new Waypoint(lat, lon, comment);
									waypoint.Altitude = null;
									if ((flags & (byte)Flags.AltitudeValid) != 0)
										waypoint.Altitude = alt;
									waypoint.Speed = null;
									if ((flags & (byte)Flags.SpeedValid) != 0)
										waypoint.Speed = speed;
									waypoint.Time = null;
									if ((flags &(byte)Flags.TimeValid) != 0)
										waypoint.Time = new DateTime(year, month, day, hh, mm, ss);
									waypoint.PictureFile = picture;
									result.AddWaypoint(waypoint);
								}
							}
						}
					}
				}
			}
			catch
			{
			}
			return result;
		}

		// No writer, file or comment shows the layout of versions 1 to 3: like an unknown version,
		// they read no items.
		private static void ParseTrackVersion1(BinaryReader reader, Track track)
		{
		}

		private static void ParseTrackVersion2(BinaryReader reader, Track track)
		{
		}

		private static void ParseTrackVersion3(BinaryReader reader, Track track)
		{
		}

		/// <summary>
		/// Parses track version 4
		/// </summary>
		/// <param name="reader">reader</param>
		/// <param name="track">dest</param>
		private static void ParseTrackVersion4(BinaryReader reader,Track track)
		{
			// Version 4 layout: type byte, five summary doubles, three elapsed ints, item count,
			// then items with no time or picture. A waypoint file (type 0) stops after the type
			// byte and adds nothing.
			byte type = reader.ReadByte();
			if (type == 0)
			{
				// waypoints, we don't need it here
				return;
			}

			double maxSpeed_KM = reader.ReadDouble();
			double avgSpeed_KM = reader.ReadDouble();
			double distance_KM = reader.ReadDouble();
			double up_M = reader.ReadDouble();
			double down_M = reader.ReadDouble();
			int t_hh = reader.ReadInt32();
			int t_mm = reader.ReadInt32();
			int t_ss = reader.ReadInt32();
			int count = reader.ReadInt32();

			track.Elapsed = new TimeSpan(t_hh, t_mm, t_ss);
			track.AverageSpeed = avgSpeed_KM;

			for (int i = 0; i < count; i++)
			{
				// Per-item order is flags, latitude, longitude, altitude, Int32 satellite count,
				// speed, description. Every slot is read even when its flag is clear, so the next
				// item starts at the right offset.
				byte flags = reader.ReadByte();

				double lat = reader.ReadDouble();
				double lon = reader.ReadDouble();
				double alt = reader.ReadDouble();
				int satCount = reader.ReadInt32();
				double speed = reader.ReadDouble();
				string comment = reader.ReadString();
				GpsCoordinate coordinate = null;
				// A cleared bit yields null whatever value was read, so a 0.0 written for a
				// missing field never reaches the track as a real coordinate, altitude or speed.
				if ((flags & (byte)Flags.CoordinatesValid) != 0)
					coordinate = new GpsCoordinate(lat, lon);
				double? tAlt = null;
				if ((flags & (byte)Flags.AltitudeValid) != 0)
				{
					tAlt = alt;
				}
				double? tSpeed = null;
				if ((flags & (byte)Flags.SpeedValid) != 0)
				{
					tSpeed = speed;
				}
				// Version 4 items carry no timestamp, so Time is null.
				TrackItem item = new TrackItem(coordinate, tAlt, tSpeed, null);
				item.IsWaypoint = (flags & (byte)Flags.Waypoint) != 0;
				item.Description = comment;
				item.SatCount = satCount;

				track.Add(item);
			}
		}

		/// <summary>
		/// Parses track version 5
		/// </summary>
		/// <param name="reader">reader</param>
		/// <param name="track">dest</param>
		/// <param name="lapManager">dest lap info</param>
		private static void ParseTrackVersion5(BinaryReader reader,Track track,LapManager lapManager)
		{
            // Version 5 matches version 4 up to the elapsed time. It then puts the lap list before
            // the item count and six time ints after each item's speed.
            byte type = reader.ReadByte();
			if (type == 0)
			{
				// waypoints, we don't need it here
				return;
			}

			double maxSpeed_KM = reader.ReadDouble();
			double avgSpeed_KM = reader.ReadDouble();
			double distance_KM = reader.ReadDouble();
			double up_M = reader.ReadDouble();
			double down_M = reader.ReadDouble();
			int t_hh = reader.ReadInt32();
			int t_mm = reader.ReadInt32();
			int t_ss = reader.ReadInt32();

			int lapsCount = reader.ReadInt32();

			for (int i = 0; i < lapsCount; i++)
			{
				int number = reader.ReadInt32();
				double maxSpeed = reader.ReadDouble();
				double avgSpeed = reader.ReadDouble();
				double distance = reader.ReadDouble();
				double up = reader.ReadDouble();
				double down = reader.ReadDouble();

				int lapHh = reader.ReadInt32();
				int lapMm = reader.ReadInt32();
				int lapSs = reader.ReadInt32();

				LapInfo lapInfo = new LapInfo();
				lapInfo.Number = number;
				lapInfo.MaxSpeed = maxSpeed;
				lapInfo.AvgSpeed = avgSpeed;
				lapInfo.Distance = distance;
				lapInfo.Up = up;
				lapInfo.Down = down;
				lapInfo.Time = new TimeSpan(lapHh, lapMm, lapSs);

				// Laps keep their stored Number and are added to lapManager in file order.
				lapManager.Add(lapInfo);
			}

			int count = reader.ReadInt32();

			for (int i = 0; i < count; i++)
			{
				byte flags = reader.ReadByte();

				double lat = reader.ReadDouble();
				double lon = reader.ReadDouble();
				double alt = reader.ReadDouble();
				int satCount = reader.ReadInt32();
				double speed = reader.ReadDouble();

				int date_year = reader.ReadInt32();
				int date_month = reader.ReadInt32();
				int date_day = reader.ReadInt32();
				int time_hh = reader.ReadInt32();
				int time_mm = reader.ReadInt32();
				int time_ss = reader.ReadInt32();

				string comment = reader.ReadString();
				GpsCoordinate coordinate = null;
				if ((flags & (byte)Flags.CoordinatesValid) != 0)
					coordinate = new GpsCoordinate(lat, lon);
				double? tAlt = null;
				if ((flags & (byte)Flags.AltitudeValid) != 0)
				{
					tAlt = alt;
				}
				double? tSpeed = null;
				if ((flags & (byte)Flags.SpeedValid) != 0)
				{
					tSpeed = speed;
				}
				DateTime? time = null;
				// Time is built only when TimeValid is set. An out-of-range stored date throws,
				// which ends the whole load, and LoadFromFile returns false.
				if ((flags & (byte)Flags.TimeValid) != 0)
				{
					time = new DateTime(date_year, date_month, date_day, 
						time_hh, time_mm, time_ss);
				}
				TrackItem item = new TrackItem(coordinate, tAlt, tSpeed, time);
				item.IsWaypoint = (flags & (byte)Flags.Waypoint) != 0;
				item.Description = comment;
				item.SatCount = satCount;

				track.Add(item);
			}

			track.Elapsed = new TimeSpan(t_hh, t_mm, t_ss);
			track.AverageSpeed = avgSpeed_KM;
		}

		/// <summary>
		/// Parses track version 6
		/// </summary>
		/// <param name="reader">reader</param>
		/// <param name="track">dest</param>
		/// <param name="lapManager">lap info storage</param>
		private static void ParseTrackVersion6(BinaryReader reader,Track track, 
			LapManager lapManager)
		{
			// skip date
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();

            // After the skipped date header, version 6 differs from version 5 only by a picture
            // path after each item's description.
            byte type = reader.ReadByte();
			if (type == 0)
			{
				// waypoints, we don't need it here
				return;
			}

			double maxSpeed_KM = reader.ReadDouble();
			double avgSpeed_KM = reader.ReadDouble();
			double distance_KM = reader.ReadDouble();
			double up_M = reader.ReadDouble();
			double down_M = reader.ReadDouble();
			int t_hh = reader.ReadInt32();
			int t_mm = reader.ReadInt32();
			int t_ss = reader.ReadInt32();

			int lapsCount = reader.ReadInt32();

			for (int i = 0; i < lapsCount; i++)
			{
				int number = reader.ReadInt32();
				double maxSpeed = reader.ReadDouble();
				double avgSpeed = reader.ReadDouble();
				double distance = reader.ReadDouble();
				double up = reader.ReadDouble();
				double down = reader.ReadDouble();

				int lapHh = reader.ReadInt32();
				int lapMm = reader.ReadInt32();
				int lapSs = reader.ReadInt32();

				LapInfo lapInfo = new LapInfo();
				lapInfo.Number = number;
				lapInfo.MaxSpeed = maxSpeed;
				lapInfo.AvgSpeed = avgSpeed;
				lapInfo.Distance = distance;
				lapInfo.Up = up;
				lapInfo.Down = down;
				lapInfo.Time = new TimeSpan(lapHh, lapMm, lapSs);

				lapManager.Add(lapInfo);
			}

			int count = reader.ReadInt32();

			for (int i = 0; i < count; i++)
			{
				byte flags = reader.ReadByte();

				double lat = reader.ReadDouble();
				double lon = reader.ReadDouble();
				double alt = reader.ReadDouble();
				int satCount = reader.ReadInt32();
				double speed = reader.ReadDouble();
				int date_year = reader.ReadInt32();
				int date_month = reader.ReadInt32();
				int date_day = reader.ReadInt32();
				int time_hh = reader.ReadInt32();
				int time_mm = reader.ReadInt32();
				int time_ss = reader.ReadInt32();
				
				string comment = reader.ReadString();
				string picture = reader.ReadString();

				GpsCoordinate coordinate = null;
				if ((flags & (byte)Flags.CoordinatesValid) != 0)
					coordinate = new GpsCoordinate(lat, lon);
				double? tAlt = null;
				if ((flags & (byte)Flags.AltitudeValid) != 0)
				{
					tAlt = alt;
				}
				double? tSpeed = null;
				if ((flags & (byte)Flags.SpeedValid) != 0)
				{
					tSpeed = speed;
				}
				DateTime? time = null;
				if ((flags & (byte)Flags.TimeValid) != 0)
				{
					time = new DateTime(date_year, date_month, date_day, 
						time_hh, time_mm, time_ss);
				}
				TrackItem item = new TrackItem(coordinate, tAlt, tSpeed, time);
				item.IsWaypoint = (flags & (byte)Flags.Waypoint) != 0;
				item.Description = comment;
				item.SatCount = satCount;
				// The picture path is copied as read; no file is opened here.
				item.PictureFile = picture;

				track.Add(item);
			}

			track.Elapsed = new TimeSpan(t_hh, t_mm, t_ss);
			track.AverageSpeed = avgSpeed_KM;
		}

		/// <summary>
		/// Parses waypoints version 4
		/// </summary>
		/// <param name="reader">reader</param>
		/// <param name="waypoints">dest</param>
		private static void ParseWaypointsVersion4(BinaryReader reader, Waypoints waypoints)
		{
			// Waypoint records have no satellite count: flags, latitude, longitude, altitude,
			// speed, comment. Reading a track's records with this loop would misalign, so a type 1
			// file stops here.
			byte type = reader.ReadByte();
			if (type == 1)
			{
				// track, we don't need it here
				return;
			}

			// waypoints

			int count = reader.ReadInt32();

			for (int i = 0; i < count; i++)
			{
				byte flags = reader.ReadByte();

				double lat = reader.ReadDouble();
				double lon = reader.ReadDouble();
				double alt = reader.ReadDouble();
				double speed = reader.ReadDouble();
				string comment = reader.ReadString();

				// Coordinates are used without checking CoordinatesValid, since the waypoint
				// writer sets that bit on every point.
				Waypoint point = new Waypoint(lat, lon, comment);
				point.Altitude = null;
				if ((flags & (byte)Flags.AltitudeValid) != 0)
					point.Altitude = alt;
				point.Speed = null;
				if ((flags & (byte)Flags.SpeedValid) != 0)
					point.Speed = speed;

				waypoints.Add(point);
			}
		}
		
		/// <summary>
		/// Parses waypoints version 5
		/// </summary>
		/// <param name="reader">reader</param>
		/// <param name="waypoints">dest</param>
		private static void ParseWaypointsVersion5(BinaryReader reader, Waypoints waypoints)
		{
			// Same as version 4, plus six time ints after speed, turned into a DateTime only when
			// TimeValid is set.
			byte type = reader.ReadByte();
			if (type == 1)
			{
				// track, we don't need it here
				return;
			}

			// waypoints

			int count = reader.ReadInt32();

			for (int i = 0; i < count; i++)
			{
				byte flags = reader.ReadByte();

				double lat = reader.ReadDouble();
				double lon = reader.ReadDouble();
				double alt = reader.ReadDouble();
				double speed = reader.ReadDouble();

				int date_year = reader.ReadInt32();
				int date_month = reader.ReadInt32();
				int date_day = reader.ReadInt32();
				int time_hh = reader.ReadInt32();
				int time_mm = reader.ReadInt32();
				int time_ss = reader.ReadInt32();

				string comment = reader.ReadString();

				Waypoint point = new Waypoint(lat, lon, comment);
				point.Altitude = null;
				if ((flags & (byte)Flags.AltitudeValid) != 0)
					point.Altitude = alt;
				point.Speed = null;
				if ((flags & (byte)Flags.SpeedValid) != 0)
					point.Speed = speed;
				point.Time = null;
				if ((flags & (byte)Flags.TimeValid) != 0)
				{
					point.Time = new DateTime(date_year, date_month, date_day,
						time_hh, time_mm, time_ss);
				}

				waypoints.Add(point);
			}
		}

		/// <summary>
		/// Parses waypoints version 6
		/// </summary>
		/// <param name="reader">reader</param>
		/// <param name="waypoints">dest</param>
		private static void ParseWaypointsVersion6(BinaryReader reader, Waypoints waypoints)
		{
			// skip date
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();
			reader.ReadInt32();

			// After the skipped date header, the layout is version 5's plus a picture path after
			// each comment.
			byte type = reader.ReadByte();
			if (type == 1)
			{
				// track, we don't need it here
				return;
			}

			// waypoints

			int count = reader.ReadInt32();

			for (int i = 0; i < count; i++)
			{
				byte flags = reader.ReadByte();

				double lat = reader.ReadDouble();
				double lon = reader.ReadDouble();
				double alt = reader.ReadDouble();
				double speed = reader.ReadDouble();

				int date_year = reader.ReadInt32();
				int date_month = reader.ReadInt32();
				int date_day = reader.ReadInt32();
				int time_hh = reader.ReadInt32();
				int time_mm = reader.ReadInt32();
				int time_ss = reader.ReadInt32();

				string comment = reader.ReadString();
				string picture = reader.ReadString();

				Waypoint point = new Waypoint(lat, lon, comment);
				point.Altitude = null;
				if ((flags & (byte)Flags.AltitudeValid) != 0)
					point.Altitude = alt;
				point.Speed = null;
				if ((flags & (byte)Flags.SpeedValid) != 0)
					point.Speed = speed;
				point.Time = null;
				if ((flags & (byte)Flags.TimeValid) != 0)
				{
					point.Time = new DateTime(date_year, date_month, date_day,
						time_hh, time_mm, time_ss);
				}
				// Assigned unconditionally; no flag bit marks a picture as present.
				point.PictureFile = picture;

				waypoints.Add(point);
			}
		}
	}
}

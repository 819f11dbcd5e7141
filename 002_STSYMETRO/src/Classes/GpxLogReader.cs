/*
 * Reads GPX files with XmlDocument and turns them into the program's track and waypoint objects.
 * Each public method loads the whole file again and works only when the root element is named gpx.
 * Any exception is logged and swallowed, so callers get a default result: an empty description, a
 * track verdict, or collections that may be partly filled. Track points come only from the first
 * trk element, while wpt elements are taken from anywhere under the root. Private parsers read the
 * lat and lon attributes and the ele, speed and name children of each point.
 */
using System;
using System.Xml;

namespace ST.SYMETRO.Classes
{
    public class GpxLogReader
    {
        /// <summary>
        /// Returns the text of the first description element at any depth inside the first track,
        /// or an empty string when the root is not gpx, there is no track or no such element, or
        /// loading fails.
        /// </summary>
        public static string GetTrackDescription(string file)
        {
            string retVal = string.Empty;
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs or entities referenced by the file are not
                // fetched during Load.
                doc.XmlResolver = null;
                doc.Load(file);

                XmlElement root = doc.DocumentElement;
                // The check compares the full element name, so a root written with a namespace
                // prefix does not match and the default is returned.
                if (root.Name == "gpx")
                {
                    XmlNodeList trkElems = root.GetElementsByTagName(XmlHelper.TRK);
                    foreach (XmlElement trkElem in trkElems)
                    {
                        XmlNodeList desc = trkElem.GetElementsByTagName(XmlHelper.DESC);
                        foreach(XmlElement elem in desc)
                        {
                            retVal = elem.InnerText;
                            break;
                        }

                        // Only the first track is examined; later trk elements are never looked
                        // at.
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Helper.LogException(LogEntryType.Error, "Exception during GPX loading", ex);
            }

            return retVal;
        }

        /// <summary>
        /// Returns false only when the file has at least one waypoint and the first track has no
        /// track points: 5 wpt and 0 trkpt give false, 5 wpt and 100 trkpt give true, and 0 wpt
        /// with 0 trkpt gives true.
        /// </summary>
        public bool IsTrack(string file)
        {
            // Starts as false, so a file that fails to load or parse is reported as a track.
            bool isWaypoints = false;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(file);

                int pointsCount = 0, wptCount = 0;
                XmlElement root = doc.DocumentElement;
                if (root.Name == "gpx")
                {
                    XmlNodeList trkElems = root.GetElementsByTagName(XmlHelper.TRK);
                    foreach (XmlElement trkElem in trkElems)
                    {
                        XmlNodeList trkSegs = trkElem.GetElementsByTagName(XmlHelper.TRKSEG);
                        foreach (XmlElement seg in trkSegs)
                        {
                            XmlNodeList points = seg.GetElementsByTagName(XmlHelper.TRKPT);
                            // The points of all segments of the first track are counted.
                            pointsCount += points.Count;
                        }

                        break;
                    }
                    // count waypoints
                    XmlNodeList wptElems = root.GetElementsByTagName(XmlHelper.WPT);
                    // GetElementsByTagName searches all descendants, so waypoints nested anywhere
                    // under the root are counted, not only direct children.
                    wptCount = wptElems.Count;
                    
                }

                isWaypoints = wptCount > 0 && pointsCount == 0;
            }
            catch (Exception ex)
            {
                Helper.LogException(LogEntryType.Error, "Exception during GPX loading", ex);
            }

            return !isWaypoints;
        }

        /// <summary>
        /// Fills the given track with the first track's points and the waypoints collection with
        /// every wpt element, so one file yields both views.
        /// </summary>
        public void LoadFromFile(string file, Track track, Waypoints waypoints)
        {
            try
            {
                // clear all collections
                track.Clear();
                // Both collections are emptied before loading, so if parsing throws partway they
                // hold only what was read from this file before the failure.
                waypoints.Clear();

                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(file);

                XmlElement root = doc.DocumentElement;
                if (root.Name == "gpx")
                {
                    XmlNodeList trkElems = root.GetElementsByTagName(XmlHelper.TRK);
                    foreach (XmlElement trkElem in trkElems)
                    {
                        XmlNodeList trkSegs = trkElem.GetElementsByTagName(XmlHelper.TRKSEG);
                        foreach (XmlElement seg in trkSegs)
                        {
                            XmlNodeList points = seg.GetElementsByTagName(XmlHelper.TRKPT);
                            foreach (XmlElement pointElement in points)
                            {
                                ParseTrkptElement(pointElement, track);
                            }
                        }

                        // Stops after the first trk element, so points of any later track are not
                        // added.
                        break;
                    }

                    // process WPT
                    XmlNodeList wptElems = root.GetElementsByTagName(XmlHelper.WPT);
                    foreach (XmlElement wptElem in wptElems)
                    {
                        ParseWptElement(wptElem, waypoints);
                    }
                }
            }
            catch (Exception ex)
            {
                Helper.LogException(LogEntryType.Error, "Exception during GPX loading", ex);
            }
        }

        /// <summary>
        /// Same steps as the other overload for waypoints only; no track is touched.
        /// </summary>
        public void LoadFromFile(string file, Waypoints waypoints)
        {
            try
            {
                // clear all collections
                waypoints.Clear();

                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(file);

                XmlElement root = doc.DocumentElement;
                if (root.Name == "gpx")
                {
                    // process WPT
                    XmlNodeList wptElems = root.GetElementsByTagName(XmlHelper.WPT);
                    foreach (XmlElement wptElem in wptElems)
                    {
                        ParseWptElement(wptElem, waypoints);
                    }
                }
            }
            catch (Exception ex)
            {
                Helper.LogException(LogEntryType.Error, "Exception during GPX loading", ex);
            }
        }

        /// <summary>
        /// Coordinates come from the lat and lon attributes. Elevation and speed stay null when
        /// they are missing or unparsable, and the time is passed as null.
        /// </summary>
        private void ParseTrkptElement(XmlElement trkptElement, Track track)
        {
            double latitude = XmlHelper.ReadAttributeDouble(trkptElement, "lat");
            double longitude = XmlHelper.ReadAttributeDouble(trkptElement, "lon");
            GpsCoordinate new_point = new GpsCoordinate(latitude, longitude);
            double? alt = ReadElevation(trkptElement);
            double? spd = ReadSpeed(trkptElement);
            TrackItem item = new TrackItem(new_point, alt, spd, null);
            track.Add(item);
        }

        /// <summary>
        /// Adds a wpt to a track as a TrackItem flagged as a waypoint, with its name child as the
        /// description.
        /// </summary>
        private void ParseWptElement(XmlElement wptElement, Track track)
        {
            double latitude = XmlHelper.ReadAttributeDouble(wptElement, "lat");
            double longitude = XmlHelper.ReadAttributeDouble(wptElement, "lon");
            GpsCoordinate new_point = new GpsCoordinate(latitude, longitude);
            double? alt = ReadElevation(wptElement);
            double? spd = ReadSpeed(wptElement);
            string descr = ReadName(wptElement);
            TrackItem item = new TrackItem(new_point, alt, spd, null);
            item.IsWaypoint = true;
            item.Description = descr;
            track.Add(item);
        }

        /// <summary>
        /// Elevation is not read here; only lat, lon, name and speed, and speed stays null when
        /// absent.
        /// </summary>
        private void ParseWptElement(XmlElement wptElement, Waypoints waypoints)
        {
            double latitude = XmlHelper.ReadAttributeDouble(wptElement, "lat");
            double longitude = XmlHelper.ReadAttributeDouble(wptElement, "lon");
            string descr = ReadName(wptElement);
            double? spd = ReadSpeed(wptElement);
            Waypoint item = new Waypoint(latitude, longitude, descr);
            item.Speed = spd;
            waypoints.Add(item);
        }

        /// <summary>
        /// Looks only at direct children, and the first ele child that parses wins. For
        /// &lt;ele&gt;abc&lt;/ele&gt;&lt;ele&gt;312.5&lt;/ele&gt; the first is skipped and 312.5 is
        /// returned. With no parsable ele the result is null.
        /// </summary>
        private double? ReadElevation(XmlElement element)
        {
            double? retval = null;

            // Text and comment children are walked over too; their names never match.
            foreach(XmlNode child in element.ChildNodes)
            {
                if (child.Name == XmlHelper.ELE)
                {
                    try
                    {
                        // Invariant culture means a dot is the decimal separator whatever the
                        // device's regional settings.
                        retval = double.Parse(child.InnerText, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    }
                    catch
                    {
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Same rules as ReadElevation, applied to the speed child.
        /// </summary>
        private double? ReadSpeed(XmlElement element)
        {
            double? retval = null;

            foreach (XmlNode child in element.ChildNodes)
            {
                if (child.Name == XmlHelper.SPEED)
                {
                    try
                    {
                        retval = double.Parse(child.InnerText, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    }
                    catch
                    {
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Returns the text of the first direct name child, even if it is empty, or an empty string
        /// when there is none.
        /// </summary>
        private string ReadName(XmlElement element)  // for WPT
        {
            string retval = string.Empty;

            foreach (XmlNode child in element.ChildNodes)
            {
                if (child.Name == XmlHelper.NAME)
                {
                    retval = child.InnerText;
                    break;
                }
            }
            return retval;
        }
    }
}

/*
 * Supplies the program's user-visible texts as static properties, each pairing a lookup key with
 * built-in English text. Every read calls FindString, which returns the English text when the
 * current language is the default one, and otherwise asks Program.Language.Translate for the key.
 * Nothing is cached, so each read reflects the language setting at that moment. A missing
 * translation falls back to the English text. When LostStringsElement has been set, the miss is
 * also recorded there as a string element, so untranslated keys can be gathered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace ST.SYMETRO.Classes
{
	class Strings
	{

		/// <summary>
		/// Translations are matched by the key "on". The second argument is shown only under the
		/// default language or when no translation exists.
		/// </summary>
		public static string On
		{
			get { return FindString("on", "ON"); }
		}

		public static string Off
		{
			get { return FindString("off", "OFF"); }
		}

		public static string Lat
		{
			get { return FindString("lat", "Lat"); }
		}

		public static string Lon
		{
			get { return FindString("lon", "Lon"); }
		}

		/// <summary>
		/// Reads go through FindString every time, so under a non-default language each read of
		/// this property makes a fresh Translate call.
		/// </summary>
		public static string Speed
		{
			get { return FindString("speed", "Speed"); }
		}

		public static string Avg
		{
			get { return FindString("avg", "Avg"); }
		}

		public static string Max
		{
			get { return FindString("max", "Max"); }
		}

		public static string Distance
		{
			get { return FindString("distance", "Distance"); }
		}

		public static string Altitude
		{
			get { return FindString("altitude", "Altitude"); }
		}

		public static string Time
		{
			get { return FindString("time", "Time"); }
		}

		public static string Date
		{
			get { return FindString("date", "Date"); }
		}

		/// <summary>
		/// Keys are short identifiers and need not match the shown text. Editing the English text
		/// here does not change which translation is picked, but renaming the key would.
		/// </summary>
		public static string To_Pass_One_Km
		{
			get { return FindString("to_pass_one_km", "To pass 1 km"); }
		}

		public static string To_Pass_One_Mile
		{
			get { return FindString("to_pass_one_mile", "To pass 1 mile"); }
		}

		public static string Up
		{
			get { return FindString("up", "Up"); }
		}

		public static string Down
		{
			get { return FindString("down", "Down"); }
		}

		/// <summary>
		/// Unit abbreviations use the same text as key and English text, so a missing translation
		/// shows the abbreviation itself.
		/// </summary>
		public static string M
		{
			get { return FindString("m", "m"); }
		}

		public static string Mile
		{
			get { return FindString("mile", "mile"); }
		}

		public static string Mi
		{
			get { return FindString("mi", "mi"); }
		}

		public static string Km
		{
			get { return FindString("km", "km"); }
		}

		/// <summary>
		/// The key replaces the slash with an underscore, while the English text keeps "km/h".
		/// </summary>
		public static string Km_H
		{
			get { return FindString("km_h", "km/h"); }
		}

		public static string Lap
		{
			get { return FindString("lap", "Lap"); }
		}

		public static string Mph
		{
			get { return FindString("mph", "mph"); }
		}

		public static string Ft
		{
			get { return FindString("ft", "ft"); }
		}

		/// <summary>
		/// The English text holds a {0} placeholder for the waypoint name and is returned with the
		/// placeholder unfilled. Formatted with "Dock" it reads "Waypoint 'Dock' added.", and a
		/// translation needs its own {0} for the name to appear.
		/// </summary>
		public static string Waypoint_Param_Added
		{
			get { return FindString("waypoint_param_added", "Waypoint '{0}' added."); }
		}

		public static string Waypoint_Param_Could_Not_Be_Added
		{
			get { return FindString("waypoint_param_could_not_be_added", "Waypoint '{0}' could not be added."); }
		}

		public static string Taken_A_Picture
		{
			get { return FindString("taken_a_picture", "Taken a picture"); }
		}

		public static string Waypoint_Could_Not_Be_Added
		{
			get { return FindString("waypoint_could_not_be_added", "Waypoint could not be added."); }
		}

		public static string Satellite_Info
		{
			get { return FindString("satellite_info", "Satellite Info"); }
		}

		public static string Sat_Count
		{
			get { return FindString("sat_count", "Sat. count"); }
		}

		public static string Sat_In_View_Count
		{
			get { return FindString("sat_in_view_count", "Sat. in view count"); }
		}

		public static string Alt
		{
			get { return FindString("alt", "Alt"); }
		}

		public static string Heading
		{
			get { return FindString("heading", "Heading"); }
		}

		/// <summary>
		/// The three DOP labels are looked up independently, so a translation can exist for one and
		/// be missing for another.
		/// </summary>
		public static string Pos_DOP
		{
			get { return FindString("pos_dop", "Pos. DOP"); }
		}

		public static string Ver_DOP
		{
			get { return FindString("ver_dop", "Ver. DOP"); }
		}

		public static string Hor_DOP
		{
			get { return FindString("hor_dop", "Hor. DOP"); }
		}

		/// <summary>
		/// Question texts spell the question mark out as a word in the key, so the key stays
		/// letters and underscores while the shown text ends in "?".
		/// </summary>
		public static string Delete_This_Track_Question_Mark
		{
			get { return FindString("delete_this_track_question_mark", "Delete this track?"); }
		}

		public static string Yes
		{
			get { return FindString("yes", "Yes"); }
		}

		public static string No
		{
			get { return FindString("no", "No"); }
		}

		public static string Cancel
		{
			get { return FindString("cancel", "Cancel"); }
		}

		public static string Downloading_Ellipsis
		{
			get { return FindString("downloading_ellipsis", "Downloading..."); }
		}

		public static string Canceling_Ellipsis
		{
			get { return FindString("canceling_ellipsis", "Canceling..."); }
		}

		public static string Close
		{
			get { return FindString("close", "Close"); }
		}

		public static string Finished
		{
			get { return FindString("finished", "Finished"); }
		}

		public static string Canceled
		{
			get { return FindString("canceled", "Canceled"); }
		}

		public static string Some_Errors_Occurred
		{
			get { return FindString("some_errors_occurred", "Some errors occurred"); }
		}

		public static string Saved
		{
			get { return FindString("saved", "Saved"); }
		}

		public static string Minimize
		{
			get { return FindString("minimize", "Minimize"); }
		}

		public static string Exit
		{
			get { return FindString("exit", "Exit"); }
		}

		public static string Quit_The_Application_Question_Mark
		{
			get { return FindString("quit_the_application_question_mark", "Quit the application?"); }
		}

		public static string Ok
		{
			get { return FindString("ok", "OK"); }
		}

		public static string Save
		{
			get { return FindString("save", "Save"); }
		}

		public static string Discard
		{
			get { return FindString("discard", "Discard"); }
		}

		public static string Would_You_Like_To_Save_The_Log_Question_Mark
		{
			get { return FindString("would_you_like_to_save_the_log_question_mark", "Would you like to save the log?"); }
		}

		public static string Select_Directory
		{
			get { return FindString("select_directory", "Select directory"); }
		}

		public static string Next_Lap
		{
			get { return FindString("next_lap", "Next Lap"); }
		}

		public static string Stop
		{
			get { return FindString("stop", "Stop"); }
		}

		public static string Continue
		{
			get { return FindString("continue", "Continue"); }
		}

		public static string Finish_Tracking_Or_Begin_The_Next_Lap_Question_Mark
		{
			get { return FindString("finish_tracking_or_begin_the_next_lap_question_mark", "Finish tracking or begin the next lap?"); }
		}

		public static string Unlock_Device_Question_Mark
		{
			get { return FindString("unlock_device_question_mark", "Unlock device?"); }
		}

		/// <summary>
		/// One-argument composite format string: the property returns "Exported in {0}" with the
		/// braces still present, until the caller formats it with a value.
		/// </summary>
		public static string Exported_In_Param
		{
			get { return FindString("exported_in_param", "Exported in {0}"); }
		}

		public static string Waypoints
		{
			get { return FindString("waypoints", "Waypoints"); }
		}

		public static string GPX_Data
		{
			get { return FindString("gpx_data", "GPX data"); }
		}

		public static string GPX_Waypoints
		{
			get { return FindString("gpx_waypoints", "GPX waypoints"); }
		}

		public static string No_Description
		{
			get { return FindString("no_description", "No description"); }
		}

		public static string Free_Software_Developed_By
		{
			get { return FindString("free_software_developed_by", "Free software developed by"); }
		}

		public static string Check_Update
		{
			get { return FindString("check_update", "Check Update"); }
		}

		public static string There_Are_No_Updates_Available
		{
			get { return FindString("there_are_no_updates_available", "There are no updates available."); }
		}

		public static string Errors_During_Updates_Checking
		{
			get { return FindString("errors_during_updates_checking", "Errors during updates checking."); }
		}

		/// <summary>
		/// Like the other {0} texts, this comes back with the placeholder literal, so it must be
		/// formatted before display.
		/// </summary>
		public static string New_Version_Param_Available
		{
			get { return FindString("new_version_param_available", "New version {0} available."); }
		}

		public static string About
		{
			get { return FindString("about", "About"); }
		}

		public static string Anchor
		{
			get { return FindString("anchor", "Anchor"); }
		}

		public static string Anchor_Distance_Colon
		{
			get { return FindString("anchor_distance_colon", "Anchor distance:"); }
		}

		public static string No_Alarm
		{
			get { return FindString("no_alarm", "No alarm"); }
		}

		public static string Tracks
		{
			get { return FindString("tracks", "Tracks"); }
		}

		public static string Gps
		{
			get { return FindString("gps", "GPS"); }
		}

		public static string Units_Colon
		{
			get { return FindString("units_colon", "Units:"); }
		}

		/// <summary>
		/// The minimum-DOP labels keep their colon in both key and English text, and are keyed
		/// separately from the plain DOP labels above.
		/// </summary>
		public static string Speed_Min_Pos_DOP_Colon
		{
			get { return FindString("speed_min_pos_dop_colon", "Speed (Min pos. DOP):"); }
		}

		public static string Altitude_Min_Ver_DOP_Colon
		{
			get { return FindString("altitude_min_ver_dop_colon", "Altitude (Min ver. DOP):"); }
		}

		public static string Position_Min_Hor_DOP_Colon
		{
			get { return FindString("position_min_hor_dop_colon", "Position (Min hor. DOP):"); }
		}

		public static string Metric
		{
			get { return FindString("metric", "Metric"); }
		}

		public static string Imperial
		{
			get { return FindString("imperial", "Imperial"); }
		}

		public static string Great_Precision
		{
			get { return FindString("great_precision", "great precision"); }
		}

		public static string Default_Value
		{
			get { return FindString("default_value", "default value"); }
		}

		public static string Less_Accuracy
		{
			get { return FindString("less_accuracy", "less accuracy"); }
		}

		public static string GPX_Log_Folder_Colon
		{
			get { return FindString("gpx_log_folder_colon", "GPX log folder:"); }
		}

		public static string Change_Dir
		{
			get { return FindString("change_dir", "Change Dir"); }
		}

		public static string Clear
		{
			get { return FindString("clear", "Clear"); }
		}

		/// <summary>
		/// Three size texts cover a size still being worked out, an unknown size, and a known size
		/// in kilobytes; only the last takes a format argument.
		/// </summary>
		public static string Size_Colon_Calculating_Ellipsis
		{
			get { return FindString("size_colon_calculating_ellipsis", "Size: calculating..."); }
		}

		public static string Size_Colon_Unknown
		{
			get { return FindString("size_colon_unknown", "Size: <unknown>"); }
		}

		/// <summary>
		/// {0:F2} prints the argument with exactly two decimals, so 3.5 gives "Size: 3.50KB" and 12
		/// gives "Size: 12.00KB". A translation keeps that rounding only if it uses the same format
		/// item.
		/// </summary>
		public static string Size_Colon_Param_KB
		{
			get { return FindString("size_colon_param_kb", "Size: {0:F2}KB"); }
		}

		public static string Cache
		{
			get { return FindString("cache", "Cache"); }
		}

		public static string Map_Cache_Directory_Colon
		{
			get { return FindString("map_cache_directory_colon", "Map cache directory:"); }
		}

		public static string Map
		{
			get { return FindString("map", "Map"); }
		}

		public static string Download_Position_Colon
		{
			get { return FindString("download_position_colon", "Download position:"); }
		}

		public static string Select_Zoom_Colon
		{
			get { return FindString("select_zoom_colon", "Select zoom:"); }
		}

		public static string Force
		{
			get { return FindString("force", "Force"); }
		}

		public static string Download
		{
			get { return FindString("download", "Download"); }
		}

		public static string Download_Folder_Does_Not_Exist_Exclamation_Mark
		{
			get { return FindString("download_folder_does_not_exist_exclamation_mark", "Download folder doesn't exist!"); }
		}

		public static string Download_Not_Possible_Exclamation_Mark
		{
			get { return FindString("download_not_possible_exclamation_mark", "Download not possible!"); }
		}

		public static string Position
		{
			get { return FindString("position", "Position"); }
		}

		public static string Download_Point
		{
			get { return FindString("download_point", "Download point"); }
		}

		public static string Track_Comma_Waypoints
		{
			get { return FindString("track_comma_waypoints", "Track, waypoints"); }
		}

		public static string Standard_Set
		{
			get { return FindString("standard_set", "Standard set"); }
		}

		public static string Extended_Set
		{
			get { return FindString("extended_set", "Extended set"); }
		}

		public static string Reduced_Set
		{
			get { return FindString("reduced_set", "Reduced set"); }
		}

		public static string Max_Zoom_Set
		{
			// This key keeps capital letters while the others here are lowercase. FindString and
			// the lost-strings list both use the key exactly as written.
			get { return FindString("Max_Zoom_Set", "Max. zoom set"); }
		}

		/// <summary>
		/// The property and key are spelled "wold" while the English text reads "World map".
		/// Lookups go by the key only.
		/// </summary>
		public static string Wold_Map
		{
			get { return FindString("wold_map", "World map"); }
		}

		public static string Track
		{
			get { return FindString("track", "Track"); }
		}

		public static string Waypoint_Shorted
		{
			get { return FindString("waypoint_shorted", "Waypoint"); }
		}

		public static string Log_Interval_Colon
		{
			get { return FindString("log_interval_colon", "Log interval:"); }
		}

		public static string Sec
		{
			get { return FindString("sec", "sec"); }
		}

		public static string Use_Satellite_Time
		{
			get { return FindString("use_satellite_time", "Use satellite time"); }
		}

		public static string Log_Folder_Colon
		{
			get { return FindString("log_folder_colon", "Log folder:"); }
		}

		public static string UI
		{
			get { return FindString("ui", "UI"); }
		}

		public static string Language_Requires_Restart_Colon
		{
			get { return FindString("language_requires_restart_colon", "Language (requires restart):"); }
		}

		public static string BW_Color_Scheme
		{
			get { return FindString("bw_color_scheme", "B/W color scheme"); }
		}

		public static string Print_Position_On_Pictures
		{
			get { return FindString("print_position_on_pictures", "Print position on pictures"); }
		}

		public static string Keep_Position_In_Center
		{
			get { return FindString("keep_position_in_center", "Keep position in center"); }
		}

		public static string Display_Min_Max_Points
		{
			get { return FindString("display_min_max_points", "Display min/max points"); }
		}

		public static string Bearing_Colon
		{
			get { return FindString("bearing_colon", "Bearing:"); }
		}

		public static string Distance_Colon
		{
			get { return FindString("distance_colon", "Distance:"); }
		}

		public static string Altitude_Dash_Current_Track
		{
			get { return FindString("altitude_dash_current_track", "Altitude - current track"); }
		}

		public static string Speed_Dash_Current_Track
		{
			get { return FindString("speed_dash_current_track", "Speed - current track"); }
		}

		public static string Altitude_Dash_Background_Track
		{
			get { return FindString("altitude_dash_background_track", "Altitude - background track"); }
		}

		public static string Speed_Dash_Background_Track
		{
			get { return FindString("speed_dash_background_track", "Speed - background track"); }
		}

		public static string Back
		{
			get { return FindString("back", "Back"); }
		}

		public static string Next
		{
			get { return FindString("next", "Next"); }
		}

		public static string Rec
		{
			get { return FindString("rec", "Rec"); }
		}

		public static string Anchor_Alarm
		{
			get { return FindString("anchor_alarm", "Anchor Alarm"); }
		}

		/// <summary>
		/// The key mentions only km, while the English text speaks of distance to an anchor. Since
		/// a translation is found by the key, the shown wording can differ from it freely.
		/// </summary>
		public static string Distance_In_Km_Colon
		{
			get { return FindString("distance_in_km_colon", "Distance to an anchor (km):"); }
		}

		/// <summary>
		/// The key says "miles" while the shown unit is "mi"; the two are independent.
		/// </summary>
		public static string Distance_In_Miles_Colon
		{
			get { return FindString("distance_in_miles_colon", "Distance to an anchor (mi):"); }
		}

		public static string Use_DMS_Units
		{
			get { return FindString("use_dms_units", "Use DMS units"); }
		}

		public static string Use_Ellipsoid_Elevation
		{
			get { return FindString("use_ellipsoid_elevation", "Use ellipsoid elevation"); }
		}

		public static string Count
		{
			get { return FindString("count", "Count"); }
		}

		public static string Current_Waypoints_Colon
		{
			get { return FindString("current_waypoints_colon", "Current waypoints:"); }
		}

		public static string Total_Time_Colon
		{
			get { return FindString("total_time_colon", "Total time:"); }
		}

		/// <summary>
		/// Keys hold only lowercase letters and underscores, so the apostrophe of "can't" becomes
		/// "_t".
		/// </summary>
		public static string This_Waypoint_Can_t_Be_Deleted_Exclamation_Mark
		{
			get { return FindString("this_waypoint_can_t_be_deleted_exclamation_mark", "This waypoint can't be deleted!"); }
		}

		public static string Delete_This_Waypoint_Question_Mark
		{
			get { return FindString("delete_this_waypoint_question_mark", "Delete this waypoint?"); }
		}

		public static string Waypoint_Description_Colon
		{
			get { return FindString("waypoint_description_colon", "Waypoint description:"); }
		}

		public static string Track_Waypoint
		{
			get { return FindString("track_waypoint", "Track waypoint"); }
		}

		public static string Standalone_Waypoint
		{
			get { return FindString("standalone_waypoint", "Standalone waypoint"); }
		}

		public static string Already_Exists_Exclamation_Mark
		{
			get { return FindString("already_exists_exclamation_mark", "Already exists!"); }
		}

		public static string New_Name_Colon
		{
			get { return FindString("new_name_colon", "New name:"); }
		}

		public static string Error_Colon_Empty_Name_Exclamation_Mark
		{
			get { return FindString("error_colon_empty_name_exclamation_mark", "Error: Empty name!"); }
		}

		public static string Write_Speed_In_Gpx
		{
			get { return FindString("write_speed_in_gpx", "Write speed in GPX"); }
		}

		public static string Picture
		{
			get { return FindString("picture", "Picture"); }
		}

		public static string No_Image
		{
			get { return FindString("no_image", "No image"); }
		}

		/// <summary>
		/// Differs from Already_Exists_Exclamation_Mark by its "Error:" prefix and has its own key,
		/// so the two are translated separately.
		/// </summary>
		public static string Error_Already_Exists_Exclamation_Mark
		{
			get { return FindString("error_already_exists_exclamation_mark", "Error: Already exists!"); }
		}

		public static XmlElement StringsElement { get; set; }
		/// <summary>
		/// When set, each key that misses a translation is appended here as a string element; when
		/// left null, misses just fall back to the English text and nothing is recorded. It must
		/// belong to an XmlDocument, since new nodes come from its OwnerDocument.
		/// </summary>
		public static XmlElement LostStringsElement { get; set; }

		/// <summary>
		/// Returns the English text for the default language, the translation for any other
		/// language, or the English text again when the translation lookup throws
		/// KeyNotFoundException.
		/// </summary>
		private static string FindString(string key, string defaultString)
		{
			// The key is only a starting value. Every path that returns reassigns s, to either the
			// English text or the translation.
			String s = key;			

			try
			{
				// The comparison ignores case under the invariant culture, so the default language
				// name in any letter case skips translation, and Translate is not called at all.
				if (Settings.CurrentLanguage.Equals(Language.DefaultLanguage, StringComparison.InvariantCultureIgnoreCase))
					s = defaultString;
				else
					s = Program.Language.Translate(Settings.CurrentLanguage, key);
			}
			catch (KeyNotFoundException)
			{
				// Only KeyNotFoundException reaches here; any other exception from Settings or
				// Translate passes out through the property getter. For example, with another
				// language active and no "rec" entry, Rec returns "Rec" and, if this element is
				// set, appends <string key="rec">Rec</string>.
				if (LostStringsElement != null)
				{
					// No check is made for an entry already added, so each read of the same
					// missing property appends another element.
					AddToTranslateList(key, defaultString);
				}
				// The English text is returned whether or not the miss could be recorded.
				s = defaultString;
			}

			return s;
		}

		/// <summary>
		/// Builds one &lt;string key="..."&gt;English text&lt;/string&gt; element and appends it as
		/// the last child of LostStringsElement.
		/// </summary>
		private static void AddToTranslateList(string key, string defaultString)
		{
			// Any failure while building or appending is swallowed, so recording a missing string
			// does not stop FindString from returning the English text.
			try
			{
				// Nodes are created by the element's owning XmlDocument, because
				// XmlNode.AppendChild rejects nodes created by a different document.
				XmlDocument doc = LostStringsElement.OwnerDocument;
				XmlElement el = doc.CreateElement("string");
				XmlAttribute at = doc.CreateAttribute("key");
				at.Value = key;
				el.Attributes.Append(at);
				XmlText text = doc.CreateTextNode(defaultString);
				el.AppendChild(text);
				LostStringsElement.AppendChild(el);
			}
			catch { }
		}
	}
}

/*
 * Supplies the app's shared GDI+ drawing objects (brushes, pens, fonts and colors), each read
 * through a static property. Brushes, pens and fonts are built lazily on first read and stored in
 * a private static field, so every later read returns that same instance for the life of the
 * process. The font properties choose a Tahoma size and style from Program.FormFactor and, for
 * some, Program.ScreenProportion. They make that choice only once, on the read that first creates
 * the font. The scheme colors instead consult Settings.BlackOnWhiteScheme on every read. backColor
 * is the one field read by two properties.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ST.SYMETRO.Classes
{
	/// <summary>
	/// Defines some common resources for drawing on Graphics.
	/// </summary>
	internal class PaintResources
	{
		/// <summary>
		/// Backing fields for the brush properties; each stays null until its property is first
		/// read, then holds the single instance that property returns from then on.
		/// </summary>
		private static Brush blackBrush;
		private static Brush brownBrush;
		private static Brush blueBrush;
		private static Brush redBrush;
		private static Brush whiteBrush;
		private static Brush yellowBrush;
		private static Brush grayBrush;

		/// <summary>
		/// Backing fields for the pen properties, filled the same lazy way. Because the same Pen
		/// object is handed to every caller, changing its Width or DashStyle, or disposing it,
		/// affects every later drawing that reads the property.
		/// </summary>
		private static Pen blackPen;
		private static Pen grayDotPen;
		private static Pen blackDotPen;
		private static Pen blackBoldPen;
		private static Pen redPen;
		private static Pen redBoldPen;
		private static Pen bluePen;
		private static Pen blueBoldPen;
		private static Pen grayPen;
		private static Pen grayBoldPen;

		/// <summary>
		/// Backing fields for the font properties. A font field is set only when Program.FormFactor
		/// matches one of its property's branches; otherwise it stays null and the property repeats
		/// the choice on its next read.
		/// </summary>
		private static Font elevationGraphFontInternal;
		private static Font scaleGaugeFontInternal;
		private static Font buttonFontInternal;
		private static Font windowFontInternal;
		private static Font windowBoldFontInternal;
		private static Font mapTextFontInternal;
		private static Font batteryFontInternal;
		private static Font headerFontInternal;
		private static Font satelliteGraphFontInternal;
		private static Font satelliteDataFontInternal;
		private static Font displayValueFontInternal;
		private static Font displayTitleFontInternal;
		private static Font largeDisplayTitleFontInternal;
		private static Font messageBoxFontInternal;
		private static Font messageBoxBoldFont;

		/// <summary>
		/// Dark gray read by BackColor and by SchemedBackColor in the white-on-black scheme, so
		/// changing it here changes both.
		/// </summary>
		private static Color backColor = Color.FromArgb(32, 32, 32);

		/// <summary>
		/// Valid black brush for drawing text.
		/// </summary>
		public static Brush BlackBrush
		{
			get
			{
				// The null check makes creation happen once; the same SolidBrush is then reused by
				// every caller rather than allocated on each paint.
				if (blackBrush == null)
				{
					blackBrush = new SolidBrush(Color.Black);
				}

				return blackBrush;
			}
		}

		/// <summary>
		/// Valid white brush for drawing text.
		/// </summary>
		public static Brush WhiteBrush
		{
			get
			{
				if (whiteBrush == null)
				{
					whiteBrush = new SolidBrush(Color.White);
				}

				return whiteBrush;
			}
		}

		/// <summary>
		/// Valid yellow brush for drawing text.
		/// </summary>
		public static Brush YellowBrush
		{
			get
			{
				if (yellowBrush == null)
				{
					yellowBrush = new SolidBrush(Color.Yellow);
				}

				return yellowBrush;
			}
		}

		/// <summary>
		/// Valid gray brush for drawing text.
		/// </summary>
		public static Brush GrayBrush
		{
			get
			{
				if (grayBrush == null)
				{
					grayBrush = new SolidBrush(Color.Gray);
				}

				return grayBrush;
			}
		}

		/// <summary>
		/// Valid brown brush for drawing text.
		/// </summary>
		public static Brush BrownBrush
		{
			get
			{
				if (brownBrush == null)
				{
					brownBrush = new SolidBrush(Color.Brown);
				}

				return brownBrush;
			}
		}

		/// <summary>
		/// Valid blue brush for drawing text.
		/// </summary>
		public static Brush BlueBrush
		{
			get
			{
				if (blueBrush == null)
				{
					blueBrush = new SolidBrush(Color.Blue);
				}

				return blueBrush;
			}
		}

		/// <summary>
		/// Valid black pen for drawing lines.
		/// </summary>
		public static Pen BlackPen
		{
			get
			{
				if (blackPen == null)
				{
					// Pen without a width argument gets the default width of 1, which the bold
					// variants below raise to 3.
					blackPen = new Pen(Color.Black);
				}

				return blackPen;
			}
		}

		/// <summary>
		/// Valid gray dot pen for drawing lines.
		/// </summary>
		public static Pen GrayDotPen
		{
			get
			{
				if (grayDotPen == null)
				{
					// Unlike GrayPen and GrayBoldPen, which use Color.Gray, this dotted pen uses
					// light gray.
					grayDotPen = new Pen(Color.LightGray);
					// Dot style is set only here at creation and never reset, so a caller that
					// changes DashStyle on this shared pen changes it for all later users.
					grayDotPen.DashStyle = DashStyle.Dot;
				}

				return grayDotPen;
			}
		}

		/// <summary>
		/// Valid black dot pen for drawing lines.
		/// </summary>
		public static Pen BlackDotPen
		{
			get
			{
				if (blackDotPen == null)
				{
					blackDotPen = new Pen(Color.Black);
					blackDotPen.DashStyle = DashStyle.Dot;
				}

				return blackDotPen;
			}
		}

		/// <summary>
		/// Valid black bold pen for drawing lines.
		/// </summary>
		public static Pen BlackBoldPen
		{
			get
			{
				if (blackBoldPen == null)
				{
					// Width 3 makes the bold variant; the plain black pen stays at width 1.
					blackBoldPen = new Pen(Color.Black, 3);
				}

				return blackBoldPen;
			}
		}

		/// <summary>
		/// Valid red pen for drawing lines.
		/// </summary>
		public static Pen RedPen
		{
			get
			{
				if (redPen == null)
				{
					redPen = new Pen(Color.Red);
				}

				return redPen;
			}
		}

		/// <summary>
		/// Valid blue pen for drawing lines.
		/// </summary>
		public static Pen BluePen
		{
			get
			{
				if (bluePen == null)
				{
					bluePen = new Pen(Color.Blue);
				}

				return bluePen;
			}
		}

		/// <summary>
		/// Valid red bold pen for drawing lines.
		/// </summary>
		public static Pen RedBoldPen
		{
			get
			{
				if (redBoldPen == null)
				{
					redBoldPen = new Pen(Color.Red, 3);
				}

				return redBoldPen;
			}
		}

		/// <summary>
		/// Valid blue bold pen for drawing lines.
		/// </summary>
		public static Pen BlueBoldPen
		{
			get
			{
				if (blueBoldPen == null)
				{
					blueBoldPen = new Pen(Color.Blue, 3);
				}

				return blueBoldPen;
			}
		}

		/// <summary>
		/// Valid grey (light) pen for drawing lines.
		/// </summary>
		public static Pen GrayPen
		{
			get
			{
				if (grayPen == null)
				{
					// Width 1 is stated explicitly here but is the same width the plain pens get
					// by default.
					grayPen = new Pen(Color.Gray, 1);
				}

				return grayPen;
			}
		}

		/// <summary>
		/// Valid grey (bold) pen for drawing lines.
		/// </summary>
		public static Pen GrayBoldPen
		{
			get
			{
				if (grayBoldPen == null)
				{
					grayBoldPen = new Pen(Color.Gray, 3);
				}

				return grayBoldPen;
			}
		}

		/// <summary>
		/// Valid red brush for drawing text.
		/// </summary>
		public static Brush RedBrush
		{
			get
			{
				if (redBrush == null)
				{
					redBrush = new SolidBrush(Color.Red);
				}

				return redBrush;
			}
		}

		/// <summary>
		/// Default background color for the app.
		/// </summary>
		public static Color FormBackColor
		{
			get
			{
				// Builds a new Color on each read; its components are higher than backColor's, so
				// it is a lighter gray, and it ignores the color scheme.
				return Color.FromArgb(72, 75, 77);
			}
		}

		/// <summary>
		/// Valid font for elevation graph title.
		/// </summary>
		public static Font ElevationGraphFont
		{
			get
			{
				if (elevationGraphFontInternal == null)
				{
					// Sizes are in points, the Font constructor's default unit. This font and
					// ScaleGaugeFont ignore the form factor and are 5 pt on every device, regular
					// here and bold there.
					elevationGraphFontInternal = new Font("Tahoma", 5, FontStyle.Regular);
				}

				return elevationGraphFontInternal;
			}
		}

		/// <summary>
		/// Valid font for scale gauge title.
		/// </summary>
		public static Font ScaleGaugeFont
		{
			get
			{
				if (scaleGaugeFontInternal == null)
				{
					scaleGaugeFontInternal = new Font("Tahoma", 5, FontStyle.Bold);
				}

				return scaleGaugeFontInternal;
			}
		}

		/// <summary>
		/// Valid font for button.
		/// </summary>
		public static Font ButtonFont
		{
			get
			{
				if (buttonFontInternal == null)
				{
					// All four form factor branches produce the same 8 pt regular font; a form
					// factor outside these four leaves the field null.
					if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
					{
						buttonFontInternal = new Font("Tahoma", 8, FontStyle.Regular);
					}
					else if (Program.FormFactor == Program.DeviceFormFactor.VGA)
					{
						buttonFontInternal = new Font("Tahoma", 8, FontStyle.Regular);
					}
					else if (Program.FormFactor == Program.DeviceFormFactor.WVGA)
					{
						buttonFontInternal = new Font("Tahoma", 8, FontStyle.Regular);
					}
					else if (Program.FormFactor == Program.DeviceFormFactor.HVGA)
					{
						buttonFontInternal = new Font("Tahoma", 8, FontStyle.Regular);
					}
				}
				// Returned without a further check, so a caller receives null when no branch
				// matched.
				return buttonFontInternal;
			}
		}

		/// <summary>
		/// Valid font for window.
		/// </summary>
		public static Font WindowFont
		{
			get
			{
				if (windowFontInternal == null)
				{
					// Example: QVGA with a square screen gives 7 pt, other QVGA gives 8 pt, VGA
					// and WVGA give 8 pt, HVGA gives 7 pt. The result is fixed at first read, so a
					// later change to Program.FormFactor or Program.ScreenProportion does not
					// alter it.
					if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
					{
						if (Program.ScreenProportion == Program.DeviceScreenProportion.Square)
						{
							windowFontInternal = new Font("Tahoma", 7, FontStyle.Regular);
						}
						else
						{
							windowFontInternal = new Font("Tahoma", 8, FontStyle.Regular);
						}
					}
					else if (Program.FormFactor == Program.DeviceFormFactor.VGA)
					{
						windowFontInternal = new Font("Tahoma", 8, FontStyle.Regular);
					}
					else if (Program.FormFactor == Program.DeviceFormFactor.WVGA)
					{
						windowFontInternal = new Font("Tahoma", 8, FontStyle.Regular);
					}
					else if (Program.FormFactor == Program.DeviceFormFactor.HVGA)
					{
						windowFontInternal = new Font("Tahoma", 7, FontStyle.Regular);
					}
				}
				return windowFontInternal;
			}
		}

		/// <summary>
		/// Valid bold font for window.
		/// </summary>
		public static Font WindowBoldFont
		{
			get
			{
				if (windowBoldFontInternal == null)
				{
					// Same size table as WindowFont with Bold style, so regular and bold window
					// text use matching point sizes on each device.
					if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
					{
						if (Program.ScreenProportion == Program.DeviceScreenProportion.Square)
						{
							windowBoldFontInternal = new Font("Tahoma", 7, FontStyle.Bold);
						}
						else
						{
							windowBoldFontInternal = new Font("Tahoma", 8, FontStyle.Bold);
						}
					}
					else if (Program.FormFactor == Program.DeviceFormFactor.VGA)
					{
						windowBoldFontInternal = new Font("Tahoma", 8, FontStyle.Bold);
					}
					else if (Program.FormFactor == Program.DeviceFormFactor.WVGA)
					{
						windowBoldFontInternal = new Font("Tahoma", 8, FontStyle.Bold);
					}
					else if (Program.FormFactor == Program.DeviceFormFactor.HVGA)
					{
						windowBoldFontInternal = new Font("Tahoma", 7, FontStyle.Bold);
					}
				}
				return windowBoldFontInternal;
			}
		}

		/// <summary>
		/// Valid font for messages box.
		/// </summary>
		public static Font MessageBoxFont
		{
			get
			{
				if (messageBoxFontInternal == null)
				{
					// QVGA square and HVGA get 8 pt; QVGA non-square, VGA and WVGA get 10 pt.
					// MessageBoxBoldFont follows the same table in bold.
					if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
					{
						if (Program.ScreenProportion == Program.DeviceScreenProportion.Square)
						{
							messageBoxFontInternal = new Font("Tahoma", 8, FontStyle.Regular);
						}
						else
						{
							messageBoxFontInternal = new Font("Tahoma", 10, FontStyle.Regular);
						}
					}
					else if (Program.FormFactor == Program.DeviceFormFactor.VGA)
					{
						messageBoxFontInternal = new Font("Tahoma", 10, FontStyle.Regular);
					}
					else if (Program.FormFactor == Program.DeviceFormFactor.WVGA)
					{
						messageBoxFontInternal = new Font("Tahoma", 10, FontStyle.Regular);
					}
					else if (Program.FormFactor == Program.DeviceFormFactor.HVGA)
					{
						messageBoxFontInternal = new Font("Tahoma", 8, FontStyle.Regular);
					}
				}
				return messageBoxFontInternal;
			}
		}

		/// <summary>
		/// Valid font for map.
		/// </summary>
		public static Font MapTextFont
		{
			get
			{
				if (mapTextFontInternal == null)
				{
					// Only QVGA gets a regular style at 5 pt; VGA and WVGA give 6 pt bold and HVGA
					// 5 pt bold.
					if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
					{
						mapTextFontInternal = new Font("Tahoma", 5, FontStyle.Regular);
					}
					else if (Program.FormFactor == Program.DeviceFormFactor.VGA)
					{
						mapTextFontInternal = new Font("Tahoma", 6, FontStyle.Bold);
					}
					else if (Program.FormFactor == Program.DeviceFormFactor.WVGA)
					{
						mapTextFontInternal = new Font("Tahoma", 6, FontStyle.Bold);
					}
					else if (Program.FormFactor == Program.DeviceFormFactor.HVGA)
					{
						mapTextFontInternal = new Font("Tahoma", 5, FontStyle.Bold);
					}
				}
				return mapTextFontInternal;
			}
		}

		/// <summary>
		/// Valid font for battery status.
		/// </summary>
		public static Font BatteryFont
		{
			get
			{
				if (batteryFontInternal == null)
				{
					// Only QVGA, VGA and WVGA are handled, each with 8 pt bold; on HVGA or any
					// other form factor no font is created and every read returns null.
					if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
					{
						batteryFontInternal = new Font("Tahoma", 8, FontStyle.Bold);
					}
					else if (Program.FormFactor == Program.DeviceFormFactor.VGA)
					{
						batteryFontInternal = new Font("Tahoma", 8, FontStyle.Bold);
					}
					else if (Program.FormFactor == Program.DeviceFormFactor.WVGA)
					{
						batteryFontInternal = new Font("Tahoma", 8, FontStyle.Bold);
					}
				}
				return batteryFontInternal;
			}
		}

		/// <summary>
		/// Valid font for header.
		/// </summary>
		public static Font HeaderFont
		{
			get
			{
				if (headerFontInternal == null)
				{
					// Header text is 10 pt bold on VGA and WVGA and 8 pt bold on QVGA and HVGA.
					if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
					{
						headerFontInternal = new Font("Tahoma", 8, FontStyle.Bold);
					}
					else if (Program.FormFactor == Program.DeviceFormFactor.VGA)
					{
						headerFontInternal = new Font("Tahoma", 10, FontStyle.Bold);
					}
					else if (Program.FormFactor == Program.DeviceFormFactor.WVGA)
					{
						headerFontInternal = new Font("Tahoma", 10, FontStyle.Bold);
					}
					else if (Program.FormFactor == Program.DeviceFormFactor.HVGA)
					{
						headerFontInternal = new Font("Tahoma", 8, FontStyle.Bold);
					}
				}
				return headerFontInternal;
			}
		}

		/// <summary>
		/// Valid font for satellite graph.
		/// </summary>
		public static Font SatelliteGraphFont
		{
			get
			{
				if (satelliteGraphFontInternal == null)
				{
					// Graph labels are 6 pt bold on VGA and WVGA and 5 pt bold on QVGA and HVGA,
					// the same sizes as MapTextFont on those devices.
					if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
					{
						satelliteGraphFontInternal = new Font("Tahoma", 5, FontStyle.Bold);
					}
					else if (Program.FormFactor == Program.DeviceFormFactor.VGA)
					{
						satelliteGraphFontInternal = new Font("Tahoma", 6, FontStyle.Bold);
					}
					else if (Program.FormFactor == Program.DeviceFormFactor.WVGA)
					{
						satelliteGraphFontInternal = new Font("Tahoma", 6, FontStyle.Bold);
					}
					else if (Program.FormFactor == Program.DeviceFormFactor.HVGA)
					{
						satelliteGraphFontInternal = new Font("Tahoma", 5, FontStyle.Bold);
					}
				}
				return satelliteGraphFontInternal;
			}
		}

		/// <summary>
		/// Valid font for satellite data.
		/// </summary>
		public static Font SatelliteDataFont
		{
			get
			{
				if (satelliteDataFontInternal == null)
				{
					if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
					{
						// Both QVGA branches yield 8 pt regular, so screen proportion does not
						// change this font; VGA and WVGA give 9 pt and HVGA 8 pt.
						if (Program.ScreenProportion == Program.DeviceScreenProportion.Square)
						{
							satelliteDataFontInternal = new Font("Tahoma", 8, FontStyle.Regular);
						}
						else
						{
							satelliteDataFontInternal = new Font("Tahoma", 8, FontStyle.Regular);
						}
					}
					else if (Program.FormFactor == Program.DeviceFormFactor.VGA)
					{
						satelliteDataFontInternal = new Font("Tahoma", 9, FontStyle.Regular);
					}
					else if (Program.FormFactor == Program.DeviceFormFactor.WVGA)
					{
						satelliteDataFontInternal = new Font("Tahoma", 9, FontStyle.Regular);
					}
					else if (Program.FormFactor == Program.DeviceFormFactor.HVGA)
					{
						satelliteDataFontInternal = new Font("Tahoma", 8, FontStyle.Regular);
					}
				}
				return satelliteDataFontInternal;
			}
		}

		/// <summary>
		/// Valid font for data display value.
		/// </summary>
		public static Font DisplayValueFont
		{
			get
			{
				if (displayValueFontInternal == null)
				{
					if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
					{
						// Example: a square QVGA screen gets 16 pt bold like HVGA, while a
						// non-square QVGA screen gets 20 pt bold like VGA and WVGA.
						if (Program.ScreenProportion == Program.DeviceScreenProportion.Square)
						{
							displayValueFontInternal = new Font("Tahoma", 16, FontStyle.Bold);
						}
						else
						{
							displayValueFontInternal = new Font("Tahoma", 20, FontStyle.Bold);
						}
					}
					else if (Program.FormFactor == Program.DeviceFormFactor.VGA)
					{
						displayValueFontInternal = new Font("Tahoma", 20, FontStyle.Bold);
					}
					else if (Program.FormFactor == Program.DeviceFormFactor.WVGA)
					{
						displayValueFontInternal = new Font("Tahoma", 20, FontStyle.Bold);
					}
					else if (Program.FormFactor == Program.DeviceFormFactor.HVGA)
					{
						displayValueFontInternal = new Font("Tahoma", 16, FontStyle.Bold);
					}
				}
				return displayValueFontInternal;
			}
		}

		/// <summary>
		/// Valid font for data display title.
		/// </summary>
		public static Font DisplayTitleFont
		{
			get
			{
				if (displayTitleFontInternal == null)
				{
					// Titles follow the same device split as DisplayValueFont, at half its sizes:
					// 8 pt where the value is 16 pt, 10 pt where it is 20 pt.
					if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
					{
						if (Program.ScreenProportion == Program.DeviceScreenProportion.Square)
						{
							displayTitleFontInternal = new Font("Tahoma", 8, FontStyle.Bold);
						}
						else
						{
							displayTitleFontInternal = new Font("Tahoma", 10, FontStyle.Bold);
						}
					}
					else if (Program.FormFactor == Program.DeviceFormFactor.VGA)
					{
						displayTitleFontInternal = new Font("Tahoma", 10, FontStyle.Bold);
					}
					else if (Program.FormFactor == Program.DeviceFormFactor.WVGA)
					{
						displayTitleFontInternal = new Font("Tahoma", 10, FontStyle.Bold);
					}
					else if (Program.FormFactor == Program.DeviceFormFactor.HVGA)
					{
						displayTitleFontInternal = new Font("Tahoma", 8, FontStyle.Bold);
					}
				}
				return displayTitleFontInternal;
			}
		}

		/// <summary>
		/// Valid large bold font for data display text.
		/// </summary>
		public static Font LargeDisplayTitleFont
		{
			get
			{
				if (largeDisplayTitleFontInternal == null)
				{
					// 16 pt bold on QVGA, VGA and WVGA alike; as with BatteryFont, there is no
					// HVGA branch, so no font is created there and null is returned.
					if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
					{
						largeDisplayTitleFontInternal = new Font("Tahoma", 16, FontStyle.Bold);
					}
					else if (Program.FormFactor == Program.DeviceFormFactor.VGA)
					{
						largeDisplayTitleFontInternal = new Font("Tahoma", 16, FontStyle.Bold);
					}
					else if (Program.FormFactor == Program.DeviceFormFactor.WVGA)
					{
						largeDisplayTitleFontInternal = new Font("Tahoma", 16, FontStyle.Bold);
					}
				}
				return largeDisplayTitleFontInternal;
			}
		}

		/// <summary>
		/// Valid font for message box bold text.
		/// </summary>
		public static Font MessageBoxBoldFont
		{
			get
			{
				// An early return replaces the wrapping null check used by the other font
				// properties; the caching effect is the same.
				if (messageBoxBoldFont != null)
				{
					return messageBoxBoldFont;
				}

				if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
				{
					// Example: QVGA square gives 8 pt bold and QVGA non-square 10 pt bold,
					// mirroring MessageBoxFont.
					if (Program.ScreenProportion == Program.DeviceScreenProportion.Square)
					{
						messageBoxBoldFont = new Font("Tahoma", 8, FontStyle.Bold);
					}
					else
					{
						messageBoxBoldFont = new Font("Tahoma", 10, FontStyle.Bold);
					}
				}
				else if (Program.FormFactor == Program.DeviceFormFactor.VGA)
				{
					messageBoxBoldFont = new Font("Tahoma", 10, FontStyle.Bold);
				}
				else if (Program.FormFactor == Program.DeviceFormFactor.WVGA)
				{
					messageBoxBoldFont = new Font("Tahoma", 10, FontStyle.Bold);
				}
				else if (Program.FormFactor == Program.DeviceFormFactor.HVGA)
				{
					messageBoxBoldFont = new Font("Tahoma", 8, FontStyle.Bold);
				}
				
				// Null when the form factor matched no branch, in which case the next read tries
				// again.
				return messageBoxBoldFont;
			}
		}

		/// <summary>
		/// Base text color that responds to a white-on-black or black-on-white scheme. If the scheme is white-on-black, this returns white and viceversa.
		/// </summary>
		public static Color SchemedTextColor
		{
			get
			{
				// Evaluated on every read, so a change to Settings.BlackOnWhiteScheme shows on the
				// next paint, unlike the cached fonts and brushes. False gives white text, true
				// gives black.
				return Settings.BlackOnWhiteScheme == false ? Color.White : Color.Black;
			}
		}

		/// <summary>
		/// Base color that responds to a white-on-black or black-on-white scheme. If the scheme is white-on-black, this returns dark gray and viceversa.
		/// </summary>
		public static Color SchemedBackColor
		{
			get
			{
				// Pairs with SchemedTextColor: white-on-black returns the shared dark gray
				// backColor, and black-on-white returns white.
				return Settings.BlackOnWhiteScheme == false ? backColor : Color.White;
			}
		}
		
		/// <summary>
		/// Valid dark-gray back color for app.
		/// </summary>
		public static Color BackColor
		{
			get
			{
				// Stays the dark gray whatever the scheme; SchemedBackColor is the scheme-aware
				// counterpart.
				return backColor;
			}
		}

		/// <summary>
		/// Defines the key color (transparent).
		/// </summary>
		public static Color KeyColor
		{
			get
			{
				// A new Color value is built on each read rather than cached; SimpleMessageBox
				// assigns it to its ImageButton's KeyColor.
				return Color.FromArgb(255, 255, 0);
			}
		}
	}
}

using System;
using System.Windows.Forms;
using ST.SYMETRO.Classes;
using ST.Common;

using AlignLabel = ST.Common.Controls.AlignLabel;

using ST.Common.Controls;
using System.Drawing;
using System.Globalization;

namespace ST.SYMETRO.Forms
{
	/// <summary>
	/// Форма просмотра данных о спутниках
	/// </summary>
	public class SatelliteDataForm : Form
	{
		#region Fields
		/// <summary>
		/// Шрифт ярлыков данных
		/// </summary>
		private Font font;
		/// <summary>
		/// Ярлык "Информация о спутниках"
		/// </summary>
		private AlignLabel lbTop;
		/// <summary>
		/// Вид расстановки спутников
		/// </summary>
		private Controls.SatCtrl satDataView;
		/// <summary>
		/// Родительская форма
		/// </summary>
		private Form parentForm;
		/// <summary>
		/// Кнопка включения GPS
		/// </summary>
		private ImageButton gpsOnButton;
		/// <summary>
		/// Кнопка выключения GPS
		/// </summary>
		private ImageButton gpsOffButton;
		#endregion

		#region Labels
		/// <summary>
		/// Ярлык "Спутники Используемые"
		/// </summary>
		private Label lbSatCount;
		/// <summary>
		/// Ярлык "Спутники в поле зрения"
		/// </summary>
		private Label lbSatInViewCount;
		/// <summary>
		/// Ярлык "Широта"
		/// </summary>
		private Label lbLat;
		/// <summary>
		/// Ярлык "Долгота"
		/// </summary>
		private Label lbLon;
		/// <summary>
		/// Ярлык "Высота"
		/// </summary>
		private Label lbAlt;
		/// <summary>
		/// Ярлык "Направление"
		/// </summary>
		private Label lbHeading;
		/// <summary>
		/// Ярлык "Время"
		/// </summary>
		private Label lbTime;
		/// <summary>
		/// Ярлык "Позиционный DOP"
		/// </summary>
		private Label lbPositionDilution;
		/// <summary>
		/// Ярлык "Горизонтальный DOP"
		/// </summary>
		private Label lbHorizontalDilution;
		/// <summary>
		/// Ярлык "Вертикальный DOP"
		/// </summary>
		private Label lbVerticalDilution;
		/// <summary>
		/// Ярлык "Качество GPS-fix"
		/// </summary>
		private Label lbGpsFixQuality;
		/// <summary>
		/// Ярлык "Тип GPS-fix"
		/// </summary>
		private Label lbGpsFixType;
		/// <summary>
		/// Ярлык "Выбор GPS-fix"
		/// </summary>
		private Label lbGpsFixSelection;
		#endregion

		#region Panels
		/// <summary>
		/// Панель с данными о спутниках справа
		/// </summary>
		private Panel rightPanel;
		/// <summary>
		/// Центральная панель с данными DOP и GPS-fix
		/// </summary>
		private Panel centerPanel;
		/// <summary>
		/// Нижняя панель с кнопками
		/// </summary>
		private Panel bottomPanel;
		#endregion

		#region Constructor
		/// <summary>
		/// Конструктор формы просмотра данных о спутниках
		/// </summary>
		/// <param name="parentForm">Родительская форма</param>
		public SatelliteDataForm(MainForm parentForm)
		{
			#region Labels
			// Спутники
			lbTop = new AlignLabel();
			satDataView = new Controls.SatCtrl();
			// Спутники справа
			lbSatCount = new Label();
			lbSatInViewCount = new Label();
			lbLat = new Label();
			lbLon = new Label();
			lbAlt = new Label();
			lbHeading = new Label();
			lbTime = new Label();
			// Данные в центре
			lbPositionDilution = new Label();
			lbHorizontalDilution = new Label();
			lbVerticalDilution = new Label();
			lbGpsFixQuality = new Label();
			lbGpsFixType = new Label();
			lbGpsFixSelection = new Label();
			
			// Панели
			rightPanel = new Panel();
			centerPanel = new Panel();
			bottomPanel = new Panel();

			// Кнопки
			gpsOnButton = new ImageButton();
			gpsOffButton = new ImageButton();
			
			// Получить шрифт ярлыков данных
			font = PaintResources.SatelliteDataFont;
			#endregion

			#region Form Properties
			// This form has no border and no control box. Taps on the form, the top label, the sky
			// view and the panels hide it instead.
			BackColor = PaintResources.FormBackColor;
			ForeColor = Color.White;
			ControlBox = false;
			FormBorderStyle = FormBorderStyle.None;
			Text = Classes.Program.ProgramTitle;
			#endregion

			#region Add controls
			Controls.Add(lbTop);
			Controls.Add(satDataView);
			Controls.Add(rightPanel);
			Controls.Add(centerPanel);
			Controls.Add(bottomPanel);
			#endregion

			#region Top controls
			// Спутники
			lbTop.BackColor = PaintResources.BackColor;
			lbTop.ForeColor = Color.White;
			lbTop.Text = Classes.Strings.Satellite_Info;
			lbTop.HorizontalTextAlign = HorizontalContentAlignment.Middle;
			lbTop.VerticalTextAlign = VerticalContentAlignment.Center;
			lbTop.Font = PaintResources.MessageBoxBoldFont;
			// Every passive area gets the same hide handler, because a tap on a child control does
			// not reach the form's OnMouseDown.
			lbTop.Click += new EventHandler(SatDataForm_Click);
			satDataView.BackColor = PaintResources.BackColor;
			satDataView.ForeColor = Color.White;
			satDataView.Click += new EventHandler(SatDataForm_Click);
			// Панели
			rightPanel.BackColor = PaintResources.BackColor;
			rightPanel.Click += new EventHandler(SatDataForm_Click);
			centerPanel.BackColor = PaintResources.BackColor;
			centerPanel.Click += new EventHandler(SatDataForm_Click);
			bottomPanel.BackColor = PaintResources.BackColor;
			bottomPanel.Click += new EventHandler(SatDataForm_Click);
			#endregion

			#region Right controls
			// Right panel
			rightPanel.Controls.Add(lbSatCount);
			lbSatCount.ForeColor = Color.White;
			lbSatCount.BackColor = PaintResources.BackColor;
			lbSatCount.Text = "";
			lbSatCount.Font = font;
			rightPanel.Controls.Add(lbSatInViewCount);
			lbSatInViewCount.ForeColor = Color.White;
			lbSatInViewCount.BackColor = PaintResources.BackColor;
			lbSatInViewCount.Text = "";
			lbSatInViewCount.Font = font;
			rightPanel.Controls.Add(lbLat);
			lbLat.ForeColor = Color.White;
			lbLat.BackColor = PaintResources.BackColor;
			lbLat.Text = "";
			lbLat.Font = font;
			rightPanel.Controls.Add(lbLon);
			lbLon.ForeColor = Color.White;
			lbLon.BackColor = PaintResources.BackColor;
			lbLon.Text = "";
			lbLon.Font = font;
			rightPanel.Controls.Add(lbAlt);
			lbAlt.ForeColor = Color.White;
			lbAlt.BackColor = PaintResources.BackColor;
			lbAlt.Text = "";
			lbAlt.Font = font;
			rightPanel.Controls.Add(lbHeading);
			lbHeading.ForeColor = Color.White;
			lbHeading.BackColor = PaintResources.BackColor;
			lbHeading.Text = "";
			lbHeading.Font = font;
			rightPanel.Controls.Add(lbTime);
			lbTime.ForeColor = Color.White;
			lbTime.BackColor = PaintResources.BackColor;
			lbTime.Text = "";
			lbTime.Font = font;
			#endregion

			#region Center controls
			// Center panel
			centerPanel.Controls.Add(lbPositionDilution);
			lbPositionDilution.ForeColor = Color.White;
			lbPositionDilution.BackColor = PaintResources.BackColor;
			lbPositionDilution.Text = "";
			lbPositionDilution.Font = font;
			// Controls are added in a different order from their vertical stacking. Position comes
			// only from OnResize, so this order does not affect layout.
			centerPanel.Controls.Add(lbVerticalDilution);
			lbVerticalDilution.ForeColor = Color.White;
			lbVerticalDilution.BackColor = PaintResources.BackColor;
			lbVerticalDilution.Text = "";
			lbVerticalDilution.Font = font;
			centerPanel.Controls.Add(lbHorizontalDilution);
			lbHorizontalDilution.ForeColor = Color.White;
			lbHorizontalDilution.BackColor = PaintResources.BackColor;
			lbHorizontalDilution.Text = "";
			lbHorizontalDilution.Font = font;
			centerPanel.Controls.Add(lbGpsFixQuality);
			lbGpsFixQuality.ForeColor = Color.White;
			lbGpsFixQuality.BackColor = PaintResources.BackColor;
			lbGpsFixQuality.Text = "";
			lbGpsFixQuality.Font = font;
			centerPanel.Controls.Add(lbGpsFixSelection);
			lbGpsFixSelection.ForeColor = Color.White;
			lbGpsFixSelection.BackColor = PaintResources.BackColor;
			lbGpsFixSelection.Text = "";
			lbGpsFixSelection.Font = font;
			centerPanel.Controls.Add(lbGpsFixType);
			lbGpsFixType.ForeColor = Color.White;
			lbGpsFixType.BackColor = PaintResources.BackColor;
			lbGpsFixType.Text = "";
			lbGpsFixType.Font = font;
			#endregion

			#region Bottom controls
			// Bottom panel
			gpsOnButton.NormalImage = Properties.Resources.Button_Normal_140x60;
			gpsOnButton.PressedImage = Properties.Resources.Button_Pressed_140x60;
			gpsOnButton.DisabledImage = Properties.Resources.Button_Disabled_140x60;
			gpsOnButton.Text = "GPS ON";
			gpsOnButton.Font = PaintResources.ButtonFont;
			gpsOnButton.BackColor = PaintResources.BackColor;
			gpsOnButton.ForeColor = Color.White;
			gpsOnButton.DisabledColor = Color.FromArgb(192, 192, 192);
			gpsOnButton.KeyColor = PaintResources.KeyColor;
			gpsOnButton.Click += new EventHandler(gpsOnButton_Click);
			bottomPanel.Controls.Add(gpsOnButton);
			gpsOffButton.NormalImage = Properties.Resources.Button_Normal_140x60;
			gpsOffButton.PressedImage = Properties.Resources.Button_Pressed_140x60;
			gpsOffButton.DisabledImage = Properties.Resources.Button_Disabled_140x60;
			gpsOffButton.Text = "GPS OFF";
			gpsOffButton.Font = PaintResources.ButtonFont;
			gpsOffButton.BackColor = PaintResources.BackColor;
			gpsOffButton.ForeColor = Color.White;
			gpsOffButton.DisabledColor = Color.FromArgb(192, 192, 192);
			gpsOffButton.KeyColor = PaintResources.KeyColor;
			gpsOffButton.Click += new EventHandler(gpsOffButton_Click);
			bottomPanel.Controls.Add(gpsOffButton);
			#endregion

			// This stores the parent form for OnLoad, which reads its Top to place this form.
			this.parentForm = parentForm;
		}
		#endregion

		#region Button events functions
		/// <summary>
		/// Обработчик события кнопки - выключения GPS
		/// </summary>
		/// <param name="sender">Отправитель</param>
		/// <param name="e">Аргумент</param>
		void gpsOffButton_Click(object sender, EventArgs e)
		{
			// The on and off buttons are swapped after closing, so a second close cannot be
			// requested from this screen.
			DataManager.CloseGps(); // Закрыть приемник GPS
			
			gpsOnButton.Enabled = true; // Включить кнопку инициализации GPS
			gpsOffButton.Enabled = false; // Выключить кнопку закрытия GPS
		}
		/// <summary>
		/// Обработчик события кнопки - инициализации и включения GPS
		/// </summary>
		/// <param name="sender">Отправитель</param>
		/// <param name="e">Аргумент</param>
		void gpsOnButton_Click(object sender, EventArgs e)
		{
			// The buttons are flipped without checking whether opening succeeded. If OpenGps
			// fails, the buttons no longer match the receiver state until the next load.
			DataManager.OpenGps(); // Открыть приемник GPS

			gpsOnButton.Enabled = false; // Выключить кнопку инициализации GPS
			gpsOffButton.Enabled = true; // Включить кнопку закрытия GPS
		}
		#endregion

		#region PositionUpdated
		/// <summary>
		/// Обработчик события смены координат
		/// </summary>
		public void PositionUpdated()
		{
			// Сменились данные о спутниках
			SatelliteCount = DataManager.SatelliteCount;
			SatelliteInViewCount = DataManager.SatelliteInViewCount;

			Latitude = DataManager.LatitudeNative;
			Longitude = DataManager.LongitudeNative;

			this.Altitude = DataManager.AltitudeNative;

			Heading = DataManager.Heading;

			Time = DataManager.SatelliteTime;

			PositionDilution = DataManager.PositionDilutionOfPrecision;
			VerticalDilution = DataManager.VerticalDilutionOfPrecision;
			HorizontalDilution = DataManager.HorizontalDilutionOfPrecision;

			GpsFixQuality = DataManager.GpsFixQuality;

			GpsFixSelection = DataManager.GpsFixSelection;

			GpsFixType = DataManager.GpsFixType;

			// The azimuth and signal data are passed in before calling PositionUpdated, so that
			// the sky view redraws from the new arrays and not the previous ones.
			satDataView.SatelliteAzimuth = DataManager.SatelliteAzimuth;
			satDataView.SatelliteSignalStrength = DataManager.SatelliteSignalStrength;
			satDataView.PositionUpdated();
		}
		#endregion

		#region Properties
		/// <summary>
		/// Данные спутниковой информации
		/// </summary>
		public DataManager DataManager { get; set; }

		/// <summary>
		/// Количество спутников
		/// </summary>
		public int? SatelliteCount
		{
			set
			{
				// Если включен GPS?
				if (Settings.Gps == false)
					lbSatCount.Text = string.Empty;
				// Данные о спутниках существуют
				else if (value != null)
					// Вывести данные
					lbSatCount.Text = string.Format("{0}: {1}", Strings.Sat_Count, value.Value);
				// Для данных никаких сведений
				else
					// Формат данных "неизвестно"
					lbSatCount.Text = string.Format("{0}: -", Strings.Sat_Count);
			}
		}
		/// <summary>
		/// Количество видимых спутников
		/// </summary>
		public int? SatelliteInViewCount
		{
			set
			{
				// Если включен GPS?
				if (Settings.Gps == false)
					lbSatInViewCount.Text = string.Empty;
				// Данные о спутниках существуют
				else if (value != null)
					// Вывести данные
					lbSatInViewCount.Text = string.Format("{0}: {1}", Strings.Sat_In_View_Count, value.Value);
				// Для данных никаких сведений
				else
					// Формат данных "неизвестно"
					lbSatInViewCount.Text = string.Format("{0}: -", Strings.Sat_In_View_Count);
			}
		}
		/// <summary>
		/// Широта
		/// </summary>
		public double? Latitude
		{
			set
			{
				// Если включен GPS?
				if (Settings.Gps == false)
					lbLat.Text = string.Empty;
				// Данные о широте существуют
				else if (value != null)
				{
					// Изменить цвет ярлыка данных для сигнализации о неактивности данных
					lbLat.ForeColor = (this.DataManager.CoordinateValid == true) ? Color.White : Color.Red;
					// Получить букву сектора
					string strLat = (value.Value >= 0) ? "N" : "S";
					// Вывести данные
					lbLat.Text = string.Format("{0}: {1} {2:F6}°", ST.SYMETRO.Classes.Strings.Lat, strLat, Math.Abs(value.Value));
				}
				// Для данных никаких сведений
				else
					// Формат данных "неизвестно"
					lbLat.Text = string.Format("{0}: -.-", ST.SYMETRO.Classes.Strings.Lat);
			}
		}
		/// <summary>
		/// Долгота
		/// </summary>
		public double? Longitude
		{
			set
			{
				// Если включен GPS?
				if (Settings.Gps == false)
					lbLon.Text = string.Empty;
				// Данные о долготе существуют
				else if (value != null)
				{
					// Изменить цвет ярлыка данных для сигнализации о неактивности данных
					lbLon.ForeColor = (this.DataManager.CoordinateValid == true) ? Color.White : Color.Red;
					// Получить букву сектора
					string strLon = (value.Value >= 0) ? "E" : "W";
					// Вывести данные
					lbLon.Text = string.Format("{0}: {1} {2:F6}°", ST.SYMETRO.Classes.Strings.Lon, strLon, Math.Abs(value.Value));
				}
				// Для данных никаких сведений
				else
					// Формат данных "неизвестно"
					lbLon.Text = string.Format("{0}: -.-", ST.SYMETRO.Classes.Strings.Lon);
			}
		}
		/// <summary>
		/// Высота
		/// </summary>
		public double? Altitude
		{
			set
			{
				// Если включен GPS?
				if (Settings.Gps == false)
					lbAlt.Text = string.Empty;
				// Данные об высоте существуют
				else if (value != null)
				{
					// Изменить цвет ярлыка данных для сигнализации о неактивности данных
					lbAlt.ForeColor = (this.DataManager.AltitudeValid == true) ? Color.White : Color.Red;
					// Вывести данные в выбранной системе отсчёта
					switch (Classes.Settings.Units)
					{
						case ST.SYMETRO.Classes.Program.Units.Metric:
							lbAlt.Text = string.Format("{0}: {1:F0} {2}", ST.SYMETRO.Classes.Strings.Alt, value.Value, ST.SYMETRO.Classes.Strings.M);
							break;
						case ST.SYMETRO.Classes.Program.Units.Imperial:
							// Values are rounded to whole units. The conversion from meters is
							// done only for display, and the stored value stays in meters.
							lbAlt.Text = string.Format("{0}: {1:F0} {2}", ST.SYMETRO.Classes.Strings.Alt, ST.SYMETRO.Classes.ConvertUnits.Meters2Feet(value.Value), ST.SYMETRO.Classes.Strings.Ft);
							break;
					}
				}
				// Для данных никаких сведений
				else
					// Формат данных "неизвестно"
					lbAlt.Text = string.Format("{0}: -", ST.SYMETRO.Classes.Strings.Alt);
			}
		}
		/// <summary>
		/// Направление
		/// </summary>
		public double? Heading
		{
			set
			{
				// Если включен GPS?
				if (Settings.Gps == false)
					lbHeading.Text = string.Empty;
				// Данные существуют
				else if (value != null)
				{
					// Изменить цвет ярлыка данных для сигнализации о неактивности данных
					lbHeading.ForeColor = (this.DataManager.CoordinateValid == true) ? Color.White : Color.Red;
					// Вывести данные
					lbHeading.Text = string.Format("{0}: {1:F1}°", ST.SYMETRO.Classes.Strings.Heading, value.Value);
				}
				// Для данных никаких сведений
				else
					// Формат данных "неизвестно"
					lbHeading.Text = string.Format("{0}: -.-", ST.SYMETRO.Classes.Strings.Heading);
			}
		}
		/// <summary>
		/// Время
		/// </summary>
		public DateTime? Time
		{
			set
			{
				// Если включен GPS?
				if (Settings.Gps == false)
					lbTime.Text = string.Empty;
				// Данные существуют
				else if (value != null)
				{
					// Изменить цвет ярлыка данных для сигнализации о неактивности данных
					lbTime.ForeColor = (this.DataManager.CoordinateValid == true) ? Color.White : Color.Red;
					// Вывести данные
					lbTime.Text = string.Format("{0}: {1}", ST.SYMETRO.Classes.Strings.Time, value.Value.ToString("T", System.Globalization.CultureInfo.CurrentCulture));
				}
				// Для данных никаких сведений
				else
					// Формат данных "неизвестно"
					lbTime.Text = string.Format("{0}: -", ST.SYMETRO.Classes.Strings.Time);
			}
		}
		/// <summary>
		/// Позиционный DOP
		/// </summary>
		public double? PositionDilution
		{
			set
			{
				// Если включен GPS?
				if (Settings.Gps == false)
					lbPositionDilution.Text = string.Empty;
				// Данные существуют
				else if (value != null)
					// Вывести данные
					lbPositionDilution.Text = string.Format("{0}: {1:F1}", ST.SYMETRO.Classes.Strings.Pos_DOP, value.Value);
				// Для данных никаких сведений
				else
					// Формат данных "неизвестно"
					lbPositionDilution.Text = string.Format("{0}: -.-", ST.SYMETRO.Classes.Strings.Pos_DOP);
			}
		}
		/// <summary>
		/// Вертикальный DOP
		/// </summary>
		public double? VerticalDilution
		{
			set
			{
				// Если включен GPS?
				if (Settings.Gps == false)
					lbVerticalDilution.Text = string.Empty;
				// Данные существуют
				else if (value != null)
					// Вывести данные
					lbVerticalDilution.Text = string.Format("{0}: {1:F1}", ST.SYMETRO.Classes.Strings.Ver_DOP, value.Value);
				// Для данных никаких сведений
				else
					// Формат данных "неизвестно"
					lbVerticalDilution.Text = string.Format("{0}: -.-", ST.SYMETRO.Classes.Strings.Ver_DOP);
			}
		}
		/// <summary>
		/// Горизонтальный DOP
		/// </summary>
		public double? HorizontalDilution
		{
			set
			{
				// Если включен GPS?
				if (Settings.Gps == false)
					lbHorizontalDilution.Text = string.Empty;
				// Данные существуют
				else if (value != null)
					// Вывести данные
					lbHorizontalDilution.Text = string.Format("{0}: {1:F1}", ST.SYMETRO.Classes.Strings.Hor_DOP, value.Value);
				// Для данных никаких сведений
				else
					// Формат данных "неизвестно"
					lbHorizontalDilution.Text = string.Format("{0}: -.-", ST.SYMETRO.Classes.Strings.Hor_DOP);
			}
		}
		/// <summary>
		/// Качество GPS-фиксации
		/// </summary>
		public GpsFixQuality GpsFixQuality
		{
			set
			{
				if (Settings.Gps == false)
					lbGpsFixQuality.Text = string.Empty;
				else
				{
					// Enum values not listed here leave the previous text in place.
					switch (value)
					{
						case GpsFixQuality.Unknown:
							lbGpsFixQuality.Text = "GPS Fix Quality: -";
							break;
						case GpsFixQuality.GPS:
							lbGpsFixQuality.Text = "GPS Fix Quality: GPS";
							break;
						case GpsFixQuality.DGPS:
							lbGpsFixQuality.Text = "GPS Fix Quality: DGPS";
							break;
					}
				}
			}
		}
		/// <summary>
		/// Выбор GPS-фиксации
		/// </summary>
		public GpsFixSelection GpsFixSelection
		{
			set
			{
				if (Settings.Gps == false)
					lbGpsFixSelection.Text = string.Empty;
				else
				{
					switch (value)
					{
						case GpsFixSelection.Unknown:
							lbGpsFixSelection.Text = "GPS Fix Selection: -";
							break;
						case GpsFixSelection.Auto:
							lbGpsFixSelection.Text = "GPS Fix Selection: Auto";
							break;
						case GpsFixSelection.Manual:
							lbGpsFixSelection.Text = "GPS Fix Selection: Manual";
							break;
					}
				}
			}
		}
		/// <summary>
		/// Тип GPS-фиксации
		/// </summary>
		public GpsFixType GpsFixType
		{
			set
			{
				if (Settings.Gps == false)
					lbGpsFixType.Text = string.Empty;
				else
				{
					switch (value)
					{
						case GpsFixType.Unknown:
							lbGpsFixType.Text = "GPS Fix Type: -";
							break;
						case GpsFixType.TwoDimensional:
							lbGpsFixType.Text = "GPS Fix Type: 2D";
							break;
						case GpsFixType.ThreeDimensional:
							lbGpsFixType.Text = "GPS Fix Type: 3D";
							break;
					}
				}
			}
		}
		#endregion

		#region Form functions
		/// <summary>
		/// Обработчик события клика по форме
		/// </summary>
		/// <param name="sender">Отправитель</param>
		/// <param name="e">Аргумент</param>
		void SatDataForm_Click(object sender, EventArgs e)
		{
			// Скрыть форму при клике по ней
			this.Hide();
		}
		#endregion

		#region Form overrides
		/// <summary>
		/// Обработчик события загрузки формы
		/// </summary>
		/// <param name="e">Аргумент</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Установить месторасположение
			Location = new Point(0, parentForm.Top);
			// Выбрать разрешение экрана по форм-фактору
			if (Program.FormFactor == ST.SYMETRO.Classes.Program.DeviceFormFactor.QVGA)
			{
				// Если экран квадратный
				if (Program.ScreenProportion == ST.SYMETRO.Classes.Program.DeviceScreenProportion.Square)
					// Указать размер формы
					this.Size = new Size(Program.ScreenResolution.Width, 300);
				// Иначе - cтандартный размер
				else
					// Указать размер формы
					this.Size = new Size(Program.ScreenResolution.Width, 240);
			}
			else
				// Указать размер формы
				this.Size = new Size(Program.ScreenResolution.Width, 480);

			// Установить доступность кнопок
			gpsOnButton.Enabled = !ST.SYMETRO.Classes.Settings.Gps; // Кнопка инициализации GPS
			gpsOffButton.Enabled = ST.SYMETRO.Classes.Settings.Gps; // Кнопка закрытия GPS
		}
		/// <summary>
		/// Обработчик события изменения размера формы
		/// </summary>
		/// <param name="e">Аргумент</param>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			// Высота ярлыков
			int height = 30;
			// Высота ярлыков для QVGA-устройств
			if (Program.FormFactor == ST.SYMETRO.Classes.Program.DeviceFormFactor.QVGA)
				height = 14;

			// Если экран QVGA
			if (Program.FormFactor == ST.SYMETRO.Classes.Program.DeviceFormFactor.QVGA)
			{
				// Ярлык "Информация о спутниках"
				lbTop.Location = new Point(0, 0);
				lbTop.Size = new Size(ClientSize.Width, 20);
			}
			else
			{
				// Ярлык "Информация о спутниках"
				lbTop.Location = new Point(0, 0);
				lbTop.Size = new Size(ClientSize.Width, 40);
			}

			// The sky view is made square with a side of half the client width. At width 480 it is
			// 240 by 240. This is why the rows below it, and the form heights set in OnLoad,
			// depend on the screen width.
			int width = (ClientSize.Width / 2);

			// Вывод спутников
			satDataView.Location = new Point(0, lbTop.Bottom + 1);
			satDataView.Size = new Size(width, width);

			// Панель справа
			rightPanel.Location = new Point(satDataView.Right + 1, lbTop.Bottom + 1);
			// The right panel takes the rest of the width after the sky view and its 1-pixel gap.
			// This depends on satDataView being placed first, because its Right edge is read here.
			rightPanel.Size = new Size(ClientSize.Width - rightPanel.Left, width);

			// Если экран QVGA
			if (Program.FormFactor == ST.SYMETRO.Classes.Program.DeviceFormFactor.QVGA)
			{
				// Панель в центре
				centerPanel.Location = new Point(0, rightPanel.Bottom + 1);
				centerPanel.Size = new Size(ClientSize.Width, 50);
			}
			else
			{
				// Панель в центре
				centerPanel.Location = new Point(0, rightPanel.Bottom + 1);
				centerPanel.Size = new Size(ClientSize.Width, 100);
			}

			// Нижняя панель
			bottomPanel.Location = new Point(0, centerPanel.Bottom + 1);
			// The bottom panel takes whatever height is left after the top label, sky view and
			// center panel. On a 240-tall QVGA form at width 240, that is 240 - (21 + 120 + 1 + 50
			// + 1) - 1 = 46. On small screens it can shrink to zero or go negative.
			bottomPanel.Size = new Size(ClientSize.Width, ClientRectangle.Bottom - bottomPanel.Top - 1);

			// Данные в правой колонке
			lbSatCount.Location = new Point(1, 5);
			lbSatCount.Size = new Size(rightPanel.Width - 1, height);
			lbSatInViewCount.Location = new Point(1, lbSatCount.Bottom);
			lbSatInViewCount.Size = new Size(rightPanel.Width - 1, height);

			lbLat.Location = new Point(1, lbSatInViewCount.Bottom);
			lbLat.Size = new Size(rightPanel.Width - 1, height);
			lbLon.Location = new Point(1, lbLat.Bottom);
			lbLon.Size = new Size(rightPanel.Width - 1, height);
			lbAlt.Location = new Point(1, lbLon.Bottom);
			lbAlt.Size = new Size(rightPanel.Width - 1, height);
			lbHeading.Location = new Point(1, lbAlt.Bottom);
			lbHeading.Size = new Size(rightPanel.Width - 1, height);
			lbTime.Location = new Point(1, lbHeading.Bottom);
			lbTime.Size = new Size(rightPanel.Width - 1, height);

			// DOP в центральной панели слева
			width = (ClientSize.Width / 2) - 30;
			lbPositionDilution.Location = new Point(1, 5);
			lbPositionDilution.Size = new Size(width, height);
			lbHorizontalDilution.Location = new Point(1, lbPositionDilution.Bottom);
			lbHorizontalDilution.Size = new Size(width, height);
			lbVerticalDilution.Location = new Point(1, lbHorizontalDilution.Bottom);
			lbVerticalDilution.Size = new Size(width, height);

			// Данные GPS-fix в центральной панели справа
			int left;
			if (Program.FormFactor == ST.SYMETRO.Classes.Program.DeviceFormFactor.QVGA)
				left = ClientSize.Width / 2 - 20;
			else
				left = ClientSize.Width / 2 - 30;
			width = ClientSize.Width - left - 10;

			lbGpsFixType.Location = new Point(left, 5);
			lbGpsFixType.Size = new Size(width, height);
			lbGpsFixSelection.Location = new Point(left, lbGpsFixType.Bottom);
			lbGpsFixSelection.Size = new Size(width, height);
			lbGpsFixQuality.Location = new Point(left, lbGpsFixSelection.Bottom);
			lbGpsFixQuality.Size = new Size(width, height);

			// Если экран QVGA
			if (Program.FormFactor == ST.SYMETRO.Classes.Program.DeviceFormFactor.QVGA)
			{
				// With the minimum QVGA width of 240, this centers two 70-wide buttons with a 5
				// gap: (240 - 145) / 2 = 47, so the buttons sit at 47 and 122. If the client width
				// is under 145, the left offset goes negative and the buttons are clipped.
				int buttonsX = (ClientSize.Width - 70 - 70 - 5) / 2;
				// This centers the button vertically in whatever height the bottom panel got. If
				// the panel is shorter than the button, the offset becomes negative.
				int buttonsY = (bottomPanel.Height - 30) / 2;

				gpsOnButton.Location = new Point(buttonsX, buttonsY);
				gpsOnButton.Size = new Size((70), 30);
				gpsOffButton.Location = new Point(gpsOnButton.Right + 5, buttonsY);
				gpsOffButton.Size = new Size((70), 30);
			}
			else
			{
				// This centers two 140-wide buttons with a 10 gap. At width 480 the offset is (480
				// - 290) / 2 = 95. Changing either button size or the gap means changing the
				// constant here and the Right + gap offset below it.
				int buttonsX = (ClientSize.Width - 140 - 140 - 10) / 2;
				// This uses the same vertical centering as the QVGA branch, but for a 60-tall
				// button.
				int buttonsY = (bottomPanel.Height - 60) / 2;

				gpsOnButton.Location = new Point(buttonsX, buttonsY);
				gpsOnButton.Size = new Size((140), 60);
				gpsOffButton.Location = new Point(gpsOnButton.Right + 10, buttonsY);
				gpsOffButton.Size = new Size((140), 60);
			}
		}
		/// <summary>
		/// Обработчик события клика кнопкой мыши по форме
		/// </summary>
		/// <param name="e">Аргумент</param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			// Скрыть форму при клике по ней
			this.Hide();
		}
		#endregion
	}
}

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using ST.Common.Helpers;
using ST.SYMETRO.Classes;

namespace ST.SYMETRO.Forms
{
	///<summary>
	///Базовый диалоговый класс формы</summary>
	internal class DialogFormBase : Form
	{
		///<summary>
		///Родительская форма</summary>
		protected Form parentForm;

		///<summary>
		///Высота заголовка</summary>
		protected int headerHeight = 0;

		///<summary>
		///Хэлпер для вывода без мерцания</summary>
		protected DoubleBufferingHelper dbh = new DoubleBufferingHelper();

		/// <summary>
		/// Header background stretched across the full width, with headerHeight rows, on each
		/// paint.
		/// </summary>
		protected Image headerImage = Properties.Resources.TopPanelBackground;
		/// <summary>
		/// Draws the one-pixel frame around the borderless form.
		/// </summary>
		protected Pen pen = new Pen(PaintResources.FormBackColor, 1);

		///<summary>
		///Конструктор класса</summary>
		///<param name="parentForm">
		///Родительская форма</param>
		public DialogFormBase(MainForm parentForm)
		{
			this.parentForm = parentForm;
			this.BackColor = Color.White;
			this.ForeColor = Color.Black;
			// With no border or control box, the frame and header come from OnPaint, and callers
			// must close the form themselves.
			this.ControlBox = false;
			this.MinimizeBox = false;
			this.Text = Program.ProgramTitle;
			this.FormBorderStyle = FormBorderStyle.None;
		}

		///<summary>
		///Вызывается при загрузке формы</summary>
		///<param name="e">
		///Параметры события</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			switch (Program.FormFactor)
			{
				case Program.DeviceFormFactor.QVGA:
					// headerHeight is set only on load, so a paint before OnLoad draws the header
					// at zero height.
					this.headerHeight = 20;
					break;
				default:
					this.headerHeight = 40;
					break;
			}
		}


		///<summary>
		///Вызывается при активации формы</summary>
		///<param name="e">
		///Параметры события</param>
		protected override void OnActivated(EventArgs e)
		{
			Cursor.Current = Cursors.Default;
			base.OnActivated(e);
		}


		///<summary>
		///Вызывается при изменении размера формы</summary>
		///<param name="e">
		///Параметры события</param>
		protected override void OnResize(EventArgs e)
		{
			// The off-screen buffer is resized before the base handler, so layout code that runs
			// from base sees a buffer matching the new size.
			this.dbh.ProcessResize(this);
			base.OnResize(e);
		}


		///<summary>
		///Не выполнять стандартной операции закрашивания фона</summary>
		///<param name="e">
		///Параметры события</param>
		protected override void OnPaintBackground(PaintEventArgs e){}


		///<summary>
		///Вызывается при перерисовки формы</summary>
		///<param name="e">
		///Параметры события</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			dbh.Graphics.Clear(this.BackColor);

			switch (Program.FormFactor)
			{
				case Program.DeviceFormFactor.QVGA:
					dbh.Graphics.DrawImage(
						headerImage,
						new Rectangle(0, 0, this.ClientSize.Width, headerHeight),
						new Rectangle(0, 0, headerImage.Width, headerImage.Height), GraphicsUnit.Pixel);
					break;
				default:
					dbh.Graphics.DrawImage(
						headerImage,
						new Rectangle(0, 0, this.ClientSize.Width, headerHeight),
						new Rectangle(0, 0, headerImage.Width, headerImage.Height), GraphicsUnit.Pixel);
					break;
			}

			List<Point> points = new List<Point>();
			points.Add(new Point(0, 0));
			// Width - 1 and Height - 1 keep the right and bottom edges inside the client area;
			// using the full size would draw them off-screen.
			points.Add(new Point(this.ClientSize.Width - 1, 0));
			points.Add(new Point(this.ClientSize.Width - 1, this.ClientSize.Height - 1));
			points.Add(new Point(0, this.ClientSize.Height - 1));
			points.Add(new Point(0, 0));
			dbh.Graphics.DrawPolygon(pen, points.ToArray());

			// The frame is composed in the buffer and copied to the screen in one step.
			dbh.Render(e.Graphics);
			base.OnPaint(e);
		}
	}
}

/*
 * Draws a panel from a background and a foreground image, and treats rectangular regions of it as
 * buttons. A mouse press records the button under the pointer, and the release raises Click with
 * that button's index. Each paint builds the frame in a double-buffer helper: either the parent's
 * image or this control's own background, then dark fills for checked buttons, a light fill for
 * the held button, and the foreground last, before copying the frame to the screen.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing;
using ST.Common.Helpers;

namespace ST.Common.Controls
{
	public class ButtonsPanel : Control
	{
		private Image backgroundImage;
		private Image foregroundImage;
		/// <summary>
		/// Pixels of exactly this color are left out when either image is drawn.
		/// </summary>
		private Color keyColor;

		public event EventHandler<ButtonsPanelClickEventArgs> Click;

		public Image BackgroundImage
		{
			get { return backgroundImage; }
			set { backgroundImage = value; Invalidate(); }
		}
		public Image ForegroundImage
		{
			get { return foregroundImage; }
			set { foregroundImage = value; Invalidate(); }
		}
		public Color KeyColor
		{
			get { return keyColor; }
			set { keyColor = value; Invalidate(); }
		}

		ButtonsPanelButtons buttons = new ButtonsPanelButtons();

		public ButtonsPanelButtons Buttons
		{
			get { return buttons; }
		}

		Rectangle pushedRect = Rectangle.Empty;
		/// <summary>
		/// -1 and an empty rectangle mean no button is held.
		/// </summary>
		int pushedIndex = -1;

		Brush selectedBrush = new SolidBrush(Color.LightBlue);
		Brush checkedBrush = new SolidBrush(Color.FromArgb(96, 96, 96));

		public void SetCheck(int index, bool check)
		{
			// Out-of-range indexes are ignored, and GetCheck returns false for them.
			if (index < 0 || index >= buttons.Count) { return; }
			buttons[index].Checked = check;
			Invalidate();
		}

		public bool GetCheck(int index)
		{
			if (index < 0 || index >= buttons.Count) { return false; }
			return buttons[index].Checked;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			Point point = new Point(e.X, e.Y);

			pushedRect = Rectangle.Empty;
			pushedIndex = -1;
			// There is no break, so where rectangles overlap the last matching button in list
			// order wins.
			for (int i = 0; i < buttons.Count; i++)
			{
				if (buttons[i].Rectangle.Contains(point))
				{
					pushedRect = buttons[i].Rectangle;
					pushedIndex = i;
				}
			}

			mouseDown = true;

			Invalidate();
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			mouseDown = false;
			Invalidate();

			// Only the press position counts; the release point is not checked.
			if (pushedRect != Rectangle.Empty && pushedIndex != -1 && Click != null)
			{
				ButtonsPanelClickEventArgs args = new ButtonsPanelClickEventArgs();
				args.Index = pushedIndex;
				Click(this, args);
			}

			pushedRect = Rectangle.Empty;
			pushedIndex = -1;

			base.OnMouseUp(e);
		}

		bool mouseDown = false;

		DoubleBufferingHelper dbh = new DoubleBufferingHelper();

		protected override void OnResize(EventArgs e)
		{
			dbh.ProcessResize(this);
			base.OnResize(e);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			ITransparentControlBackground tcb = Parent as ITransparentControlBackground;
			if (tcb != null && tcb.BackgroundImage != null)
			{
				// Copies the part of the parent's image that lies under this control's Bounds to
				// the buffer origin, so the control looks see-through. The base is not called, so
				// no default fill happens.
				dbh.Graphics.DrawImage(tcb.BackgroundImage, 0, 0, Bounds, GraphicsUnit.Pixel);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			ImageAttributes attrs = new ImageAttributes();
			attrs.SetColorKey(keyColor, keyColor);

			ITransparentControlBackground tcb = Parent as ITransparentControlBackground;
			// Clearing and the control's own background are skipped when OnPaintBackground has
			// already drawn the parent image.
			if (tcb == null || tcb.BackgroundImage == null)
			{
				dbh.Graphics.Clear(BackColor);
				if (backgroundImage != null)
				{
					dbh.Graphics.DrawImage(backgroundImage, ClientRectangle, 0, 0, backgroundImage.Width, backgroundImage.Height, GraphicsUnit.Pixel, attrs);
				}
			}
			foreach (var btn in buttons)
			{
				if (btn.Checked)
				{
					dbh.Graphics.FillRectangle(checkedBrush, btn.Rectangle);
				}
			}

			if (mouseDown && pushedRect != Rectangle.Empty)
			{
				dbh.Graphics.FillRectangle(selectedBrush, pushedRect);
			}

			// This is drawn after the fills, so the overlays show only where foreground pixels are
			// keyed out or transparent.
			if (foregroundImage != null)
			{
				dbh.Graphics.DrawImage(foregroundImage, ClientRectangle, 0, 0, foregroundImage.Width, foregroundImage.Height, GraphicsUnit.Pixel, attrs);
			}


			dbh.Render(e.Graphics);
			base.OnPaint(e);
		}		  

	}

	public class ButtonsPanelButtons : List<ButtonsPanelButton>
    {
	}

	public class ButtonsPanelButton
	{
		public Rectangle Rectangle { get; set; }
		public bool Checked { get; set; }

		public ButtonsPanelButton()
		{
			// An empty rectangle contains no point, so this button can't be pressed until a
			// rectangle is set.
			Rectangle = Rectangle.Empty;
		}

		public ButtonsPanelButton(Rectangle rect)
		{
			Rectangle = rect;
		}
	}

	public class ButtonsPanelClickEventArgs : EventArgs
	{
		public int Index { get; set; }
	}
}

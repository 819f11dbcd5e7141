/*
 * Builds a ButtonBar with four image buttons and lays them out again whenever the control is
 * resized. Each button gets a normal and a highlighted image from Resources; the constructor adds
 * them in the order map, diagram, compass, list. OnResize reaches the buttons as Buttons[0]
 * through Buttons[3], so it depends on that order and on all four being present. The client width
 * is split into four equal slots, and each slot holds a centered square button: 24 px on QVGA, 48
 * px on other form factors.
 */
using System;
using System.Drawing;
using ST.SYMETRO.Properties;
using ST.SYMETRO.Classes;
using ST.Common.Controls;

namespace ST.SYMETRO.Controls
{
	public class MapViewButtonBar : ButtonBar
	{
		/// <summary>
		/// The images are loaded when the instance is created, before the constructor body runs, so
		/// they are ready when the buttons are built.
		/// </summary>
		private Image mapNormalImage = Resources.Map_Normal;
		private Image mapHighlightedImage = Resources.Map_HighLight;
		private Image diagramNormalImage = Resources.Diagram_Normal;
		private Image diagramHighlightedImage = Resources.Diagram_Highlight;
		private Image compassNormalImage = Resources.compass_normal;
		private Image compassHighlightedImage = Resources.compass_highlight;
		private Image listNormalImage = Resources.List_Normal;
		private Image listHighlightedImage = Resources.List_Highlight;
		
		public MapViewButtonBar()
		{
			ButtonBarButton btn1 = new ButtonBarButton();
			btn1.NormalImage = mapNormalImage;
			btn1.HighlightedImage = mapHighlightedImage;
			
			ButtonBarButton btn2 = new ButtonBarButton();
			btn2.NormalImage = diagramNormalImage;
			btn2.HighlightedImage = diagramHighlightedImage;
			
			ButtonBarButton btn3 = new ButtonBarButton();
			btn3.NormalImage = compassNormalImage;
			btn3.HighlightedImage = compassHighlightedImage;
			
			ButtonBarButton btn4 = new ButtonBarButton();
			btn4.NormalImage = listNormalImage;
			btn4.HighlightedImage = listHighlightedImage;
			
			// The bar's background comes from the shared PaintResources color instead of a
			// per-control value.
			this.BackColor = PaintResources.BackColor;
			
			// Insertion order fixes the left-to-right position and the index that OnResize uses
			// for each button.
			Buttons.Add(btn1);
			Buttons.Add(btn2);
			Buttons.Add(btn3);
			Buttons.Add(btn4);
		}
		
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			
			int partWidth, left, top;
			
			if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
			{	
				// Integer division truncates. For example, a 240x30 client gives partWidth 60, top
				// (30-24)/2 = 3 and left (60-24)/2 = 18, so the buttons sit at x = 18, 78, 138 and
				// 198. If a slot is narrower than the button, left becomes negative.
				partWidth = base.ClientSize.Width / 4;
				top = (base.ClientSize.Height - 24) / 2;
				left = (partWidth - 24) / 2;
				
				Buttons[0].Rectangle = new Rectangle(left, top, 24, 24);
				Buttons[1].Rectangle = new Rectangle(left + partWidth, top, 24, 24);
				Buttons[2].Rectangle = new Rectangle(left + partWidth * 2, top, 24, 24);
				Buttons[3].Rectangle = new Rectangle(left + partWidth * 3, top, 24, 24);
			}
			else
			{
				// Same layout with 48 px buttons. For example, a 480x60 client gives partWidth
				// 120, top 6 and left 36, so the buttons sit at x = 36, 156, 276 and 396.
				partWidth = base.ClientSize.Width / 4;
				top = (base.ClientSize.Height - 48) / 2;
				left = (partWidth - 48) / 2;
				
				Buttons[0].Rectangle = new Rectangle(left, top, 48, 48);
				Buttons[1].Rectangle = new Rectangle(left + partWidth, top, 48, 48);
				Buttons[2].Rectangle = new Rectangle(left + partWidth * 2, top, 48, 48);
				Buttons[3].Rectangle = new Rectangle(left + partWidth * 3, top, 48, 48);
			}
		}
	}
}

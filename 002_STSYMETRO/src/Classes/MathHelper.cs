using System;
using System.Drawing;

namespace ST.SYMETRO.Classes
{
    class MathHelper
    {
        /// <summary>
        /// Calculate y based on two points (x1,fx1) and (x2,fx2)
        /// f(x) = (x-x2)*((fx1-fx2)/(x1-x2))+fx2
        /// All calculations are integer calculations
        /// </summary>
        public static int CalculateLinearProportion(int x1, int x2, int fx1, int fx2, int x)
        {
            // When both x values are equal, the line is undefined, so fx1 is returned instead of
            // dividing by zero.
            if (x1 == x2)
            {
                return fx1;
            }
            return (x - x2) * (fx1 - fx2) / (x1 - x2) + fx2;
        }

        /// <summary>
        /// Calculate y based on two points (x1,fx1) and (x2,fx2)
        /// f(x) = (x-x2)*((fx1-fx2)/(x1-x2))+fx2
        /// </summary>
        public static double CalculateLinearProportion(double x1, double x2, double fx1, double fx2, double x)
        {
            if (x1 == x2)
            {
                return fx1;
            }
            return (x - x2)*(fx1 - fx2) / (x1 - x2) + fx2;
        }

        /// <summary>
        /// Rotate the vector around an arbitrary point
        /// │x │ =  │cos(a)  -sin(a)│x'- x0  + x 
        /// │y │    │sin(a)   cos(a)│y'- y0    y 
        /// 
        /// </summary>
        /// <param name="pt">Point to rotate</param>
        /// <param name="ptCenter">Center of rotation (x,y)</param>
        /// <param name="alpha">Angle (in radians)</param>
        /// <returns>Rotated point</returns>
        public static Point Rotate(Point pt, Point ptCenter, double alpha)
        {
            // On screen, where Y points down, a positive alpha turns the point clockwise. For
            // example, (10,0) around (0,0) by π/2 becomes (0,10).
            double newx = ptCenter.X + (Math.Cos(alpha) * (pt.X - ptCenter.X) - Math.Sin(alpha) * (pt.Y - ptCenter.Y));
            double newy = ptCenter.Y + (Math.Sin(alpha) * (pt.X - ptCenter.X) + Math.Cos(alpha) * (pt.Y - ptCenter.Y));
            // Rounding, instead of truncating, keeps the results like 9.9999 that come from cos
            // and sin on the exact pixel.
            return new Point((int)Math.Round(newx, 0), (int)Math.Round(newy, 0));
        }
    }
}

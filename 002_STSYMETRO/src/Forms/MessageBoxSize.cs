/*
 * Two message box size options; Normal is the default value zero.
 */
using System;

namespace ST.SYMETRO.Forms
{
    internal enum MessageBoxSize
    {
        Normal,
        Double
    }
}

/*
 * Drives a VT100/ANSI terminal by writing escape sequences, built from the constants below, as
 * ASCII bytes to a stream. Every method ends in PutString, so sequences reach the stream in call
 * order with no buffering of their own; the format constants get their numbers through
 * String.Format.
 */
using System;
using System.IO;
using System.Text;

namespace Zennotia.Common
{
    public class VT100
    {
        // Escape code Strings VT 100
        public const String ATTRIBUTE_SAVE = "\x1b" + "7";
        /// <summary>
        /// ESC 7 (ATTRIBUTE_SAVE) and ESC 8 save and restore the cursor position along with its
        /// attributes, while the ESC[s and ESC[u pair handles the position alone.
        /// </summary>
        public const String ATTRIBUTE_RESTORE = "\x1b" + "8";
        public const String NEXT_LINE = "\x1b" + "E";
        public const String CURSOR_SAVE = "\x1b" + "[s";
        public const String CLEAR_SCREEN = "\x1b" + "[2J";
        public const String CURSOR_RESTORE = "\x1b" + "[u";
        public const String CURSOR_HIDE = "\x1b" + "[?25l";
        public const String CURSOR_SHOW = "\x1b" + "[?25h";
        public const String CURSOR_HOME = "\x1b" + "[H";
        /// <summary>
        /// Placeholders {0} and {1} are row and column, which terminals count from 1.
        /// </summary>
        public const String CURSOR_POS_FORMAT = "\x1b" + "[{0};{1}H";
        public const String CURSOR_COL_FORMAT = "\x1b" + "[{0}G";
        public const String RESET = "\x1b"+ "c";
        public const String WRAP_ON = "\x1b" + "[?7h";
        public const String WRAP_OFF = "\x1b" + "[?7l";
        public const String FONT_RESET = "\x1b" + "[0m";
        public const String FONT_BOLD = "\x1b"+ "[1m";
        public const String FONT_DIM = "\x1b" + "[2m";
        public const String FONT_UNDERLINE = "\x1b" + "[4m";
        public const String FONT_INVERT = "\x1b" + "[7m";
        public const String FONT_INVISIBLE = "\x1b" + "[8m";
        /// <summary>
        /// The color number follows the 4 or the 3, e.g. Red (1) gives ESC[41m for background and
        /// ESC[31m for foreground.
        /// </summary>
        public const String BACKROUND_COLOR_FORMAT = "\x1b" + "[4{0}m";
        public const String FOREROUND_COLOR_FORMAT = "\x1b" + "[3{0}m";
    
        public Stream OutputStream;
        public VT100(Stream outputStream)
        {
            OutputStream = outputStream;
        }

        /// <summary>Prints a string to the output stream</summary>
        public void PutString(String str)
        {
            // Encoding.ASCII turns any character outside ASCII into '?'.
            byte[] bufferChar = Encoding.ASCII.GetBytes(str);
            OutputStream.Write(bufferChar, 0, bufferChar.Length);
        }

        public void PutString(String str, int row, int col)
        {
            MoveCursor(row, col);
            PutString(str);
        }

        public void MoveCursor(int row, int col)
        {
            // Example: MoveCursor(3, 10) writes ESC[3;10H.
            String moveCursor = String.Format(CURSOR_POS_FORMAT, row, col);
            PutString(moveCursor);
        }

        public void MoveCursorCol(int col)
        {
            // Moves within the current row only, e.g. column 5 gives ESC[5G.
            String moveCursor = String.Format(CURSOR_COL_FORMAT, col);
            PutString(moveCursor);
        }

        public void ClearScreen()
        {
            PutString( CLEAR_SCREEN );
        }

        public void NextLine()
        {
            PutString(NEXT_LINE);
        }

        public void SetFont(FontAttribute fontAttr )
        {
            // Reset alone writes ESC[0m; combined flags write one sequence per set flag, Bold |
            // Underline giving ESC[1m then ESC[4m, without clearing attributes already on.
            if (fontAttr == FontAttribute.Reset)
            {
                PutString(FONT_RESET);
                return;
            }

            if ((fontAttr & FontAttribute.Bold) == FontAttribute.Bold)
            {
                PutString(FONT_BOLD);
            }

            if ((fontAttr & FontAttribute.Dim) == FontAttribute.Dim)
            {
                PutString(FONT_DIM);
            }

            if ((fontAttr & FontAttribute.Underline) == FontAttribute.Underline)
            {
                PutString(FONT_UNDERLINE);
            }

            if ((fontAttr & FontAttribute.Invert) == FontAttribute.Invert)
            {
                PutString(FONT_INVERT);
            }

            if ((fontAttr & FontAttribute.Invisible) == FontAttribute.Invisible)
            {
                PutString(FONT_INVISIBLE);
            }
        }

        public void SetForegroundColor(ColorSet color)
        {       
            // Default (9) gives ESC[39m, the terminal's default foreground.
            String colorSetString = String.Format(FOREROUND_COLOR_FORMAT, (Int32)color );
            PutString(colorSetString);
        }

        public void SetBackgroundColor(ColorSet color)
        {
            String colorSetString = String.Format(BACKROUND_COLOR_FORMAT, (Int32)color);
            PutString(colorSetString);
        }

        public void SaveAttribute()
        {
            PutString(ATTRIBUTE_SAVE);
        }

        public void RestoreAttribute()
        {
            PutString(ATTRIBUTE_RESTORE);
        }

        public void SaveCursor()
        {
            PutString(CURSOR_SAVE);
        }

        public void RestoreCursor()
        {
            PutString(CURSOR_RESTORE);
        }

        public void HideCursor()
        {
            PutString( CURSOR_HIDE );
        }

        public void ShowCursor()
        {
            PutString( CURSOR_SHOW );
        }

        public void ResetDevice()
        {
            // ESC c is a full device reset, clearing the screen and the modes.
            PutString( RESET );
        }

        public void CursorHome()
        {
            PutString( CURSOR_HOME );
        }

        /// <summary>
        /// Bit flags combined with |; Reset is 0, the empty set, which SetFont treats as a case of
        /// its own.
        /// </summary>
        [Flags]
        public enum FontAttribute
        {
            Reset = 0,
            Bold = 1,
            Dim = 2,
            Underline = 4,
            Invert = 8,
            Invisible = 16,
        }

        /// <summary>
        /// Each value is the digit put into the color formats; 8 is not among them.
        /// </summary>
        public enum ColorSet
        {
            Black = 0,
            Red = 1,
            Green = 2,
            Yellow = 3,
            Blue = 4,
            Magenta = 5,
            Cyan = 6,
            White = 7,
            Default = 9
        }
    }
}

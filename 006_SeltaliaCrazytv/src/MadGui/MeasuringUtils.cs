using Miyagi.Controls;
using Miyagi.Core;
using System.Linq;
using System;
using System.Text;

namespace Seltalia.Crazytv.MadGui
{
	/// <summary>
	/// Provides functions for measuring texts width/height and wordwrapping.
	/// </summary>
	public static class MeasuringUtils
	{
		public const string CUTOFF = "...";
		
		public static string ParseOneLineString(string fontname, string text, int width)
		{
			TextScheme ts = GuiManager.Singleton.TextSchemes[fontname];
			int height;

			return ParseString(ts, text, width, true, out height);
		}
		
		public static string ParseDescriptionString(string fontname, string text, int max_width, out int height)
		{
			TextScheme ts = GuiManager.Singleton.TextSchemes[fontname];
			return ParseString(ts, text, max_width, false, out height);
		}

		public static string ParseString(TextScheme ts, string text, int max_width, bool fitInOneLine, out int height)
		{
			if (string.IsNullOrEmpty(text))
			{
				height = 0;
				return text;
			}
			
			string[] words = text.Split(new []{' '}, StringSplitOptions.RemoveEmptyEntries);

			StringBuilder sb = new StringBuilder();
			//make sure the CUTOFF fits in
			int currentWidth = fitInOneLine ? Label.GetTextRect(ts, CUTOFF).Width : 0;
			int spaceWidth = (int)Math.Ceiling(ts.GetCharWidth(' '));
			height = ts.CharHeight;

			for (int i = 0; i < words.Length; i++)
			{
				var word = words[i];
				// Stops at the first word that does not fit in one-line mode; the rest of the text
				// is discarded.
				if(!AppendWord(word, sb, ts, ref currentWidth, max_width, spaceWidth , ref height, i==0, fitInOneLine))
					break;
			}

			return sb.ToString();
		}

        /// <summary>
        /// Append a word to the output string builder. If the word doesn't fit within the current line, a line break is inserted.
        /// </summary>
        /// <param name="word">The word to append to the string builder. If fitInOneLine is set and the word doesn't fit, the cutoff is appended instead.</param>
        /// <param name="sb">the output stringbuilder</param>
        /// <param name="ts">the text schema to keep track of the text parameters</param>
        /// <param name="currentLineWidth">the current width of the line. After appending the word, the value is incremented by the word's width. If a line break is inserted, it is reset before the word is added.</param>
        /// <param name="maxWidth">the maximum width, the string is allowed to stretch into.</param>
        /// <param name="spaceWidth">the width of a space in the respective font. we require that these widths are fix.</param>
        /// <param name="height">the current height of the whole string. This variable will be incremented by the height of each inserted line.</param>
        /// <param name="firstWord">True, if this is the first word of the line</param>
        /// <param name="fitInOneLine"> if set true, no line breaks will be tolerated: if a word doesn't fit into one line, the appending process is dismissed by returning false.</param>
        private static bool AppendWord(string word, StringBuilder sb, TextScheme ts, ref int currentLineWidth, int maxWidth, 
            int spaceWidth, ref int height, bool firstWord, bool fitInOneLine)
        {
            int currWordWidth = Label.GetTextRect(ts, word).Width;
            // The first word of a line adds no leading space.
            int totalWidth = firstWord ? currWordWidth : currentLineWidth + spaceWidth + currWordWidth;
            
            if (word.Contains("\n") || word.Contains("\r"))
            {
                // Splits at the first line break only; the part after it is appended as the first
                // word of a new line.
                var spl = word.Split(new []{'\n','\r'}, 2, StringSplitOptions.RemoveEmptyEntries);
                int splIndex = 0;
                
                if (!word.StartsWith("\n") && !word.StartsWith("\r"))
                {
                    AppendWord(spl[splIndex++], sb, ts, ref currentLineWidth, maxWidth, spaceWidth, ref height, firstWord,
                        fitInOneLine);
                }
                else if (word.StartsWith("\n\n") || word.StartsWith("\n\r\n"))
                {
                    // A blank-line break appends a single space with zero max width, which forces
                    // a line break and leaves an empty line.
                    AppendWord(" ", sb, ts, ref currentLineWidth, 0, 1, ref height, firstWord, fitInOneLine);
                }
                
                // One-line text is cut at any embedded line break.
                if (fitInOneLine)
                {
                    sb.Append(CUTOFF);
                    return false;                    
                }

                if (splIndex < spl.Length)
                {
                    if (word.Contains("\n\n") || word.Contains("\n\r\n"))
                    {
                        AppendWord(" ", sb, ts, ref currentLineWidth, 0, 1, ref height, firstWord, fitInOneLine);
                    }
                    AppendWord(spl[splIndex++], sb, ts, ref currentLineWidth, 0, spaceWidth, ref height, true, fitInOneLine);
                }

                return true;
            }

            // A word wider than the whole line is still placed on its own line and may overflow.
            if (totalWidth > maxWidth)
            {
                if (fitInOneLine)
                {
                    sb.Append(CUTOFF);
                    return false;
                }
                
                sb.Append('\n');
                currentLineWidth = 0;
                height += ts.CharHeight;
            }
            else if (!firstWord)
            {
                sb.Append(' ');
                currentLineWidth += spaceWidth;
            }
            
            sb.Append(word);
            currentLineWidth += currWordWidth;

            return true;
        }
	}
}

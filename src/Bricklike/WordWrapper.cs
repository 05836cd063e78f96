/*
 * Wraps text into lines that fit a pixel width in a SpriteFont, reusing StringBuilders from a
 * static ring of 5000 preallocated builders rather than allocating per line. GetWrappedLinesSB
 * pulls words from SplitEnumerator and returns pooled builders, while GetWrappedLines splits with
 * string.Split and returns strings. Both measure the line with the next word appended, trim it
 * back, then keep the word on that line or start a new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bricklike {

    public class WordWrapper {

        private const int MaxStrings = 5000;
        private static List<StringBuilder> mStringPool;
        private static int mCurrString;
        private static char[] mDefaultSplitChar = new char[] { ' ', '\t' };

        static WordWrapper() {
            mStringPool = new List<StringBuilder>(MaxStrings);
            mCurrString = 0;

            for ( int i = 0; i < MaxStrings; i++ ) {
                mStringPool.Add( new StringBuilder(200) );
            }
        }

        /// <summary>
        /// Advances the ring index and clears that builder, so the first call hands out index 1. A
        /// builder stays intact only until 5000 more are requested, when it is cleared and handed
        /// out again.
        /// </summary>
        private static StringBuilder GetNewStringBuilder() {
            mCurrString = ( mCurrString + 1 ) % MaxStrings;
            mStringPool[mCurrString].Length = 0;
            return mStringPool[mCurrString];
        }

        public static List<StringBuilder> GetWrappedLinesSB(string text, SpriteFont font, int width) {

            List<StringBuilder> lines = new List<StringBuilder>(15);

            StringBuilder currLineSB = GetNewStringBuilder();
            bool firstPass = true;
            foreach ( StringBuilder wordSB in SplitEnumerator(text, mDefaultSplitChar) ) {
                if ( firstPass ) {
                    currLineSB.Append( wordSB );
                    firstPass = false;
                } else {
                    currLineSB.Append(" ");
                    currLineSB.Append(wordSB);

                    Vector2 stringSize = font.MeasureString(currLineSB);

                    // Removes the trial space and word, so the builder again holds the line as it
                    // was before measuring; line "a b" with word "cat" measures "a b cat" and then
                    // returns to "a b".
                    currLineSB.Length -= wordSB.Length + 1;

                    // A word that would overflow starts a fresh line, so a word wider than width
                    // on its own still becomes its own line.
                    if (stringSize.X >= width) {
                        lines.Add(currLineSB);
                        currLineSB = GetNewStringBuilder();
                        currLineSB.Append(wordSB);
                    } else {
                        currLineSB.Append(" ");
                        currLineSB.Append(wordSB);
                    }

                }
            }

            if ( currLineSB.Length != 0 ) {
                lines.Add(currLineSB);
            }

            return lines;
        }

		/// <summary>
		/// Yields each run of non-separator characters as a pooled builder, treating a run of
		/// separators as one break. A string that starts with a separator yields an empty builder
		/// first, while trailing separators yield nothing extra.
		/// </summary>
		public static System.Collections.Generic.IEnumerable<System.Text.StringBuilder> SplitEnumerator(string str, char[] splitTokens) {
		        StringBuilder builder = GetNewStringBuilder();
		        int currIndex = 0;
		        while (currIndex < str.Length) {
		            char c = str[currIndex];

		            if ( !splitTokens.Contains(c) ) {
		                builder.Append(c);
		                ++currIndex;
		                continue;
		            }

		            while(currIndex < str.Length && splitTokens.Contains(str[currIndex]) ) {
		                ++currIndex;
		            }

		            StringBuilder retSB = builder;
		            builder = GetNewStringBuilder();
		            yield return retSB;
		        }

		        if ( builder.Length > 0 ) {
		            yield return builder;
		        }
	    }


		public static List<string> GetWrappedLines(string text, SpriteFont font, int width) {

			List<string> lines = new List<string>(15);

			// string.Split keeps empty entries, so doubled spaces add empty words, each of which
			// appends an extra space to the line.
			string[] words = text.Split(mDefaultSplitChar);
			StringBuilder currLineSB = GetNewStringBuilder();
			currLineSB.Append(words[0]);

			bool firstPass = true;
			foreach ( string word in words ) {

				if ( firstPass ) {
					firstPass = false;
					continue;
				}


				currLineSB.Append(" ");
				currLineSB.Append(word);

				Vector2 stringSize = font.MeasureString(currLineSB);

				currLineSB.Length -= word.Length + 1;

				if (stringSize.X >= width) {
					lines.Add(currLineSB.ToString());
					currLineSB = GetNewStringBuilder();
					currLineSB.Append(word);
				} else {
					currLineSB.Append(" ");
					currLineSB.Append(word);
				}


			}

			if ( currLineSB.Length != 0 ) {
				lines.Add(currLineSB.ToString());
			}

			return lines;
		}
	}

}

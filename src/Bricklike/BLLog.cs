/*
 * Keeps one shared message log that echoes each line to the console and holds the most recent
 * lines for display.
 */
using System;
using System.Collections.Generic;

namespace Bricklike
{
    public class BLLog
    {
        private static BLLog mInstance;

        public List<string> Lines = new List<string>();
        public int MaxLines = 6;

        public static BLLog Get()
        {
            if (mInstance == null)
            {
                mInstance = new BLLog();
            }
            return mInstance;
        }

        public void Log(string text)
        {
            Console.Out.WriteLine(text);

            Lines.Add(text);
            // Only one line is dropped per call, trimming the oldest once there are seven.
            if (Lines.Count > MaxLines)
            {
                Lines.RemoveAt(0);
            }
        }
    }
}

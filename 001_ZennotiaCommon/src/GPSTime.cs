/*
 * Converts between UTC DateTime values and GPS time, which is held as a single count of whole
 * seconds since the GPS epoch. A static table of UTC leap-second instants is built once, along
 * with a parallel table of the same instants on the GPS scale. GetLeapSecondsCount searches
 * whichever table matches its input, and GPSToUtc and UtcToGPS subtract or add that count. Week
 * number and time-of-week are not stored; they are derived from the seconds count by division and
 * remainder, and setting either one rebuilds the count through SetTime.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Zennotia.Common
{
    /// <summary>
    /// Representing a time prior since the begining of GPS global time scale.
    /// </summary>
    [Serializable]
    public class GPSTime
    {
        /// <summary>
        /// Seconds in one week (7 × 24 × 3600), the divisor that splits the seconds count into week
        /// number and time-of-week.
        /// </summary>
        [XmlIgnoreAttribute]
        public const int SECONDS_PER_WEEK = 604800;

        [XmlIgnoreAttribute]
        public readonly static DateTime GPS_EPOCH = new DateTime(1980, 1, 6, 0, 0, 0, 0);

        /// <summary>
        /// The last second before each inserted leap second, oldest first; the backwards search in
        /// GetLeapSecondsCount relies on this ascending order.
        /// </summary>
        [XmlIgnoreAttribute]
        private static List<DateTime> leapSecondsUTC;
        /// <summary>
        /// The same instants as leapSecondsUTC, index for index, expressed as GPS seconds.
        /// </summary>
        [XmlIgnoreAttribute]
        private static List<UInt32> leapSecondsGPS;

        /// <summary>
        /// The only stored state; every other property is computed from it on each read.
        /// </summary>
        private UInt32 gpsSeconds;

        /// <summary>
        /// The UTC time represented by this instance.
        /// </summary>
        public DateTime TimeUTC
        {
            // Converts on every read, and UtcToGPS drops any fraction, so a value set here comes
            // back in whole seconds.
            get { return GPSToUtc(this.gpsSeconds); }
            set { this.gpsSeconds = UtcToGPS(value); }
        }

        public UInt32 GPSSeconds
        {
            get { return this.gpsSeconds; }
            set { this.gpsSeconds = value; }
        }

        public int GPSWeeks
        {
            get { return GetGPSWeeks(this.gpsSeconds); }
            // Keeps the current time-of-week and replaces only the week.
            set { this.SetTime(value, this.TOWSec); }
        }

        /// <summary>
        /// Time offset to the top of week in seconds.
        /// </summary>
        public int TOWSec
        {
            get { return GetTOWSeconds(this.gpsSeconds); }
            // Keeps the current week, but SetTime simply adds the two parts, so a value of 604801
            // with week 2 lands in week 3 with 1 second of time-of-week.
            set { this.SetTime(this.GPSWeeks, value); }
        }

        /// <summary>
        /// Initialize common and private static data members.
        /// </summary>
        static GPSTime()
        {
            leapSecondsUTC = new List<DateTime>();
            leapSecondsUTC.Add(new DateTime(1981, 6, 30, 23, 59, 59, 0, DateTimeKind.Utc));
            leapSecondsUTC.Add(new DateTime(1982, 6, 30, 23, 59, 59, 0, DateTimeKind.Utc));
            leapSecondsUTC.Add(new DateTime(1983, 6, 30, 23, 59, 59, 0, DateTimeKind.Utc));
            leapSecondsUTC.Add(new DateTime(1985, 6, 30, 23, 59, 59, 0, DateTimeKind.Utc));
            leapSecondsUTC.Add(new DateTime(1987, 12, 31, 23, 59, 59, 0, DateTimeKind.Utc));
            leapSecondsUTC.Add(new DateTime(1989, 12, 31, 23, 59, 59, 0, DateTimeKind.Utc));
            leapSecondsUTC.Add(new DateTime(1990, 12, 31, 23, 59, 59, 0, DateTimeKind.Utc));
            leapSecondsUTC.Add(new DateTime(1992, 6, 30, 23, 59, 59, 0, DateTimeKind.Utc));
            leapSecondsUTC.Add(new DateTime(1993, 6, 30, 23, 59, 59, 0, DateTimeKind.Utc));
            leapSecondsUTC.Add(new DateTime(1994, 6, 30, 23, 59, 59, 0, DateTimeKind.Utc));
            leapSecondsUTC.Add(new DateTime(1995, 12, 31, 23, 59, 59, 0, DateTimeKind.Utc));
            leapSecondsUTC.Add(new DateTime(1997, 6, 30, 23, 59, 59, 0, DateTimeKind.Utc));
            leapSecondsUTC.Add(new DateTime(1998, 12, 31, 23, 59, 59, 0, DateTimeKind.Utc));
            leapSecondsUTC.Add(new DateTime(2005, 12, 31, 23, 59, 59, 0, DateTimeKind.Utc));
            leapSecondsUTC.Add(new DateTime(2008, 12, 31, 23, 59, 59, 0, DateTimeKind.Utc));
            leapSecondsUTC.Add(new DateTime(2012, 6, 30, 23, 59, 59, 0, DateTimeKind.Utc));
            leapSecondsUTC.Add(new DateTime(2015, 6, 30, 23, 59, 59, 0, DateTimeKind.Utc));
            leapSecondsUTC.Add(new DateTime(2016, 12, 31, 23, 59, 59, 0, DateTimeKind.Utc));

            leapSecondsGPS = new List<UInt32>();
            for (int i = 0; i < leapSecondsUTC.Count; i++)
            {
                TimeSpan span = leapSecondsUTC[i] - GPS_EPOCH;
                // Entry i is the elapsed UTC seconds plus i, because the i earlier leap seconds
                // have already put the GPS scale i seconds ahead; the first entry gets no offset,
                // the second gets 1.
                leapSecondsGPS.Add(Convert.ToUInt32(span.TotalSeconds) + (UInt32)i);
            }
        }
        
        /// <summary>
        /// Xml Serialization constructor
        /// </summary>
        public GPSTime() { }

        public GPSTime(DateTime utcTime)
        {
            this.TimeUTC = utcTime;
        }

        public GPSTime(UInt32 gpsSeconds)
        {
            this.gpsSeconds = gpsSeconds;
        }

        public GPSTime(int gpsWeek, int towSeconds)
        {
            this.SetTime(gpsWeek, towSeconds);
        }

        public void SetTime(int gpsWeek, int towSeconds)
        {
            // Example: week 1 with tow 10 gives 604810. The product is computed in int before the
            // cast, so weeks above 3550 exceed the int range.
            this.gpsSeconds = (UInt32)(gpsWeek * SECONDS_PER_WEEK + towSeconds);
        }

        public static int GetLeapSecondsCount(DateTime utcTime)
        {
            //assure GPS Epoch, when leapSecondsCount = 0 because GPS because GPS time scale is
            // a continuous time scale.
            if (utcTime < GPS_EPOCH)
            {
                throw new ArgumentException("Calculation of leap seconds before GPS Epoch is not implemented.", "utcTime");
            }

            int leapSecondsCount = leapSecondsUTC.Count;
            // Walks down from the newest entry and returns how many entries lie strictly before
            // utcTime. A time in January 1982 passes only the 1981 entry and yields 1. A time
            // equal to an entry does not count that entry, and anything before the first entry
            // yields 0.
            for (int i = leapSecondsUTC.Count - 1; i >= 0; i--)
            {
                if (utcTime > leapSecondsUTC[i])
                {
                    return leapSecondsCount;
                }
                leapSecondsCount--;
            }

            return 0;
        }

        public static int GetLeapSecondsCount(UInt32 gpsTime)
        {
            //assure GPS Epoch, when leapSecondsCount = 0 because GPS because GPS time scale is
            // a continuous time scale.
            if (gpsTime < 0)
            {
                throw new ArgumentException("Calculation of leap seconds before GPS Epoch is not implemented.", "gpsTime");
            }

            int leapSecondsCount = leapSecondsGPS.Count;
            // Same search as the DateTime overload, run against the GPS-scale table.
            for (int i = leapSecondsGPS.Count - 1; i >= 0; i--)
            {
                if (gpsTime > leapSecondsGPS[i])
                {
                    return leapSecondsCount;
                }
                leapSecondsCount--;
            }

            return 0;
        }
        
        public static DateTime GPSToUtc(UInt32 gpsTime)
        {
            int leapSecondsCount = GetLeapSecondsCount(gpsTime);

            // A GPS time after the last listed entry subtracts every listed leap second.
            return GPS_EPOCH.AddSeconds(gpsTime - leapSecondsCount);
        }

        public static UInt32 UtcToGPS(DateTime utcTime)
        {
            int leapSecondsCount = GetLeapSecondsCount(utcTime);

            // TotalSeconds is a double, so the cast to UInt32 truncates any fractional second;
            // times before the epoch throw in GetLeapSecondsCount first.
            return (UInt32)(utcTime.Subtract(GPS_EPOCH).TotalSeconds + leapSecondsCount);
        }

        public static int GetGPSWeeks(UInt32 gpsSeconds)
        {
            // Integer division; for example, 1209700 seconds gives week 2.
            return Convert.ToInt32(gpsSeconds / SECONDS_PER_WEEK);
        }

        public static int GetTOWSeconds(UInt32 gpsSeconds)
        {
            // The remainder after whole weeks; 1209700 seconds gives 100 (1209700 − 2 × 604800).
            return Convert.ToInt32(gpsSeconds % SECONDS_PER_WEEK);
        }
    }
}

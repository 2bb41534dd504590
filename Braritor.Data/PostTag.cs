/*
 * Holds a latitude, longitude and altitude triple, built from three consecutive 8-byte doubles,
 * from a dynamic object whose lat, lng and alt members are parsed as strings, or as an all-zero
 * instance. ToJson writes the values back as quoted strings, the same shape the dynamic
 * constructor parses.
 */
using System;

namespace Braritor.Data
{
    public class PostTag
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public double Altitude { get; set; }

        private PostTag() { }

        public PostTag(byte[] data)
            : this()
        {
            // Reads offsets 0, 8 and 16, so data needs at least 24 bytes. A shorter array makes
            // BitConverter throw, and a null one does too.
            Latitude = BitConverter.ToDouble(data, 0);
            Longitude = BitConverter.ToDouble(data, 8);
            Altitude = BitConverter.ToDouble(data, 16);
        }

        public PostTag(dynamic data, int depth)
            : this()
        {
            try
            {
                // When depth is 3 or more, or data is null, all three values stay 0.
                if (data != null && depth < 3)
                {
                    // Any failure is swallowed by the empty catch, leaving earlier assignments in
                    // place. For example, if lat parses but lng fails, Latitude is set and
                    // Longitude and Altitude stay 0.
                    Latitude = double.Parse(data.lat);
                    Longitude = double.Parse(data.lng);
                    Altitude = double.Parse(data.alt);
                }
            }
            catch { }
        }

        public PostTag CopyFrom()
        {
            return new PostTag()
            {
                Latitude = this.Latitude,
                Longitude = this.Longitude,
                Altitude = this.Altitude
            };
        }

        public string ToJson()
        {
            // The JSON is built with single quotes, which are then swapped for double quotes. The
            // numbers are formatted through string concatenation, so the current culture applies.
            return ("{'lat':'" + Latitude + "','lng':'" + Longitude + "','alt':'" + Altitude + "'}").Replace("'", "\"");
        }

        public override string ToString()
        {
            return ToJson();
        }

        public static PostTag Empty
        { 
            get
            {
                // Each read returns a new zero-valued instance.
                return new PostTag();
            }
        }
    }
}

/*
 * Extension methods that read the text of an XML element or attribute and convert it to a string,
 * Guid, integer, double or bool. Each public pair hands the node's value to one private parser.
 * Every parser returns the type's default value (zero, false or Guid.Empty) instead of throwing
 * when the node is null or its text does not parse.
 */
using System;
using System.Globalization;
using System.Xml.Linq;

namespace Braritor.Util
{
    public static class ElementParsor
    {
        /// <summary>
        /// Returns null for a missing node rather than throwing, so a chained call such as
        /// Element(...).String() tolerates an absent element.
        /// </summary>
        public static string String(this XElement element)
        {
            return element?.Value;
        }

        public static string String(this XAttribute attribute)
        {
            return attribute?.Value;
        }

        public static Guid Guid(this XElement element)
        {
            return _Guid(element?.Value);
        }

        public static Guid Guid(this XAttribute attribute)
        {
            return _Guid(attribute?.Value);
        }

        private static Guid _Guid(string value)
        {
            // Null or empty text returns Guid.Empty at once, the same value that unparsable text
            // gets from TryParse.
            if (string.IsNullOrEmpty(value))
            {
                return System.Guid.Empty;
            }

            Guid guid;
            return System.Guid.TryParse(value, out guid) ? guid : System.Guid.Empty;
        }


        public static int Int32(this XElement element)
        {
            return _Int32(element?.Value);
        }

        public static int Int32(this XAttribute attribute)
        {
            return _Int32(attribute?.Value);
        }

        private static int _Int32(string value)
        {
            int integer;
            // A null value is replaced by "0", which parses to 0. Text such as "12a", or a number
            // outside the int range, also fails to parse and gives 0.
            return int.TryParse(value ?? "0", out integer) ? integer : 0;
        }


        public static UInt32 UInt32(this XElement element)
        {
            return _UInt32(element?.Value);
        }

        public static UInt32 UInt32(this XAttribute attribute)
        {
            return _UInt32(attribute?.Value);
        }

        private static UInt32 _UInt32(string value)
        {
            UInt32 udata;
            return uint.TryParse(value ?? "0", out udata) ? udata : 0;
        }

        public static UInt64 UInt64(this XElement element)
        {
            return _UInt64(element?.Value);
        }

        public static UInt64 UInt64(this XAttribute attribute)
        {
            return _UInt64(attribute?.Value);
        }

        private static UInt64 _UInt64(string value)
        {
            UInt64 udata;
            return ulong.TryParse(value ?? "0", out udata) ? udata : 0;
        }

        public static double Double(this XElement element)
        {
            return _Double(element?.Value);
        }

        public static double Double(this XAttribute attribute)
        {
            return _Double(attribute?.Value);
        }

        private static double _Double(string value)
        {
            double ddata;
            // Invariant culture with thousands separators allowed means "1,234.5" parses as 1234.5
            // whatever the machine's locale is.
            return double.TryParse(value ?? "0.0", NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out ddata) ? ddata : 0.0;
        }


        public static bool Boolean(this XElement element)
        {
            return _Boolean(element?.Value);
        }

        public static bool Boolean(this XAttribute attribute)
        {
            return _Boolean(attribute?.Value);
        }

        private static bool _Boolean(string value)
        {
            bool flag;
            // bool.TryParse accepts only "True" or "False" in any letter case, so "1" or "yes"
            // give false.
            return bool.TryParse(value ?? "false", out flag) ? flag : false;
        }
    }
}

/*
 * Parses an ampersand-separated key=value string into a dictionary and exposes typed readers for
 * fixed keys, each with a default for when the key is absent. Keys match case-sensitively, and
 * only the date readers undo percent-encoding. The byte constructor and ToBytes both use UTF-16
 * (Encoding.Unicode), so bytes from one decode correctly in the other.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Braritor.Util
{
    public class QueryString
    {
        private Dictionary<string,string> _Queries;
        public Dictionary<string, string> Queries
        {
            get
            {
                // The dictionary is created on first access, so Queries is never null to callers.
                if (_Queries == null)
                {
                    _Queries = new Dictionary<string, string>();
                }
                return _Queries;
            }
        }

        /// <summary>
        /// A value that is present but malformed makes Guid.Parse throw; only an absent key gives
        /// Guid.Empty.
        /// </summary>
        public Guid DeviceCode => (Queries.ContainsKey("devicecode")) ? Guid.Parse(Queries["devicecode"]) : Guid.Empty;
        public Guid UserCode => (Queries.ContainsKey("usercode")) ? Guid.Parse(Queries["usercode"]) : Guid.Empty;
        public Guid ReferCode => (Queries.ContainsKey("refer")) ? Guid.Parse(Queries["refer"]) : Guid.Empty;

        public int Type
        {
            get
            {
                int data = 0;
                if (Queries.ContainsKey("type"))
                {
                    int.TryParse(Queries["type"], out data);
                }
                return data;
            }
        }
        public int Span 
        {
            get
            {
                // Defaults to 3600 when the key is missing or its value is not an integer.
                int value = 3600;
                if (Queries.ContainsKey("span"))
                {
                    value = int.TryParse(Queries["span"], out var span) ? span : value;
                }
                return value;
            }
        }
        public DateTime Begin 
        {
            get
            {
                // An absent or unparseable value falls back to the current local time rather than
                // failing.
                return (Queries.ContainsKey("begindate") && DateTime.TryParse(Uri.UnescapeDataString(Queries["begindate"]), out var begin))
                            ? begin
                            : DateTime.Now;
            }
        }
        public string BeginDate => Begin.ToString("yyyyMMdd");
        public DateTime End 
        {
            get
            {
                return (Queries.ContainsKey("enddate") && DateTime.TryParse(Uri.UnescapeDataString(Queries["enddate"]), out var end))
                            ? end
                            : DateTime.Now;
            }
        }
        public string Date
        {
            get
            {
                return (Queries.ContainsKey("date")) ? Uri.UnescapeDataString(Queries["date"]) : "";        
            }
        }

        public QueryString()
        {
        }

        public QueryString(byte[] data) : this(Encoding.Unicode.GetString(data))
        {
            
        }

        public QueryString(string query) : this()
        {
            Queries.Clear();
            if (!string.IsNullOrEmpty(query))
            {
                var splits = query.Split(new char[] { '&' });
                foreach (var item in splits)
                {
                    // Splits on the first '=' only, so "a=b=c" stores key "a" with value "b=c". A
                    // segment with no '=' maps to itself, and a repeated key keeps its last value.
                    var temp = item.Split(new char[] { '=' }, 2);
                    if (1 < temp.Length)
                        Queries[temp[0].Trim()] = temp[1].Trim();
                    else
                        Queries[temp[0].Trim()] = temp[0].Trim();
                }
            }
        }

        public bool HasKey(string key)
        {
            return Queries?.ContainsKey(key) ?? false;
        }

        public string Get(string key)
        {
            // A missing key reads as an empty string, so callers cannot tell an absent key from an
            // empty value.
            return (HasKey(key)) ? Queries[key] : string.Empty;
        }

        public static byte[] ToBytes(string data)
        {
            return Encoding.Unicode.GetBytes(data);
        }
    }
}

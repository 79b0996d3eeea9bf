using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using BraceUtils;
using System.Globalization;

namespace BraceServerInterface
{
    /// <summary>
    /// Contains a dictionary with the method such as Add or Get for better access
    /// Was created to take away the fiddling with objects
    /// </summary>
    public class MyDictionary
    {
        public Dictionary<string, object> dictionary;
        public MyDictionary()
        {
            dictionary = new Dictionary<string, object>();
        }

        /// <summary>
        /// Since we dont know what to seriliase, just add it
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void Add(string key, object value)
        {
            // Throws on a duplicate or null key. Use the indexer to overwrite.
            dictionary.Add(key, value);
        }

        /// <summary>
        /// Unboxes without a null check: a stored null with a value type T throws, and a value of
        /// another type throws InvalidCastException. A missing key gives default(T).
        /// </summary>
        public T Get<T>(string key)
        {
            object d;
            if (dictionary.TryGetValue(key, out d))
            {
                    return (T)d;
            }
            else
            {
                return default(T);
            }

            
        }

        public void AddDictonary(MyDictionary toAdd)
        {
            // A key already present throws ArgumentException, and entries copied before it stay
            // added.
            foreach (KeyValuePair<string,object> i in toAdd.dictionary)
            {
                dictionary.Add(i.Key, i.Value);
            }
        }

        /// <summary>
        /// Changes a key to a new value, does nothing if key was not found
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void Set(string key, object value)
        {
            if (dictionary.ContainsKey(key))
            {
                dictionary[key] = value;
            }
        }

        public bool Contains(string key)
        {
            return dictionary.ContainsKey(key);
        }

        /// <summary>
        /// A stored null counts as found: it returns true with default(T), so an int read of a null
        /// gives 0. A value of another type still throws on the cast.
        /// </summary>
        public bool TryGetValue<T>(string key, out T value)
        {
            object d;
            if (dictionary.TryGetValue(key, out d))
            {
                if (d == null)
                {
                    value = default(T);
                }
                else
                {
                    value = (T)d;
                }
                return true;
            }
            else
            {
                value = default(T);
                return false;
            }
        }

        public bool TryPopValue<T>(string key, out T value)
        {
            // A found key is removed even when its value was null.
            if(TryGetValue(key, out value))
            {
                dictionary.Remove(key);
                return true;
            }
            return false;
        }

        /// <summary>
        /// returns true if the the key was not found or if it was found and the object of key is 
        /// null or if it is a string it is empty
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool IsNullOrEmpty(string key)
        {
            object o;
            if (TryGetValue(key, out o))
            {
                if (o == null)
                {
                    return true;
                }
                else if (o is string)
                {

                    if (string.IsNullOrEmpty(o as string))
                    {
                        return true;
                    }
                }
                return false;
            }
            return true;
         }


        public bool IsNotDefined(string key)
        {

            DateTime o;
            // Any stored value that is not a DateTime or null throws here. A null reads as new
            // DateTime(), so it counts as not defined, just like a missing key.
            if (TryGetValue(key, out o))
            {
                if (o.Equals(new DateTime()))
                {
                    return true;
                }
                return false;
            }
            return true;
            
        }

        public bool IsNotSelected(string key)
        {
            int o;

            // -1 is the "nothing selected" value. A stored null reads as 0, so IsNullOrEmpty is
            // what makes it count as not selected. A non-int value throws.
            if (TryGetValue(key, out o))
            {
                if (o == -1 || IsNullOrEmpty(key))
                {
                    return true;
                }
                return false;
            }
            return true;
            
        }

        /// <summary>
        /// Dosnt error if it isnt in but it wont do anything either.
        /// </summary>
        /// <param name="key"></param>
        public void Remove(string key)
        {
            if (dictionary.ContainsKey(key))
            {
                dictionary.Remove(key);
            }
        }

        

        /// <summary>
        /// Converts the dictionary to JSon Text
        /// </summary>
        /// <param name="keysToExclude"></param>
        /// <returns></returns>
        public string ToJson(List<string> keysToExclude = null)
        {
            // Special objects like enums must be converted to string.
            // Better to have it in JsonConvert as converter but for diversity reasons (for example lang) 
            // That would involving using reflektion
            Dictionary<string, object> toSerialize = new Dictionary<string, object>();
            if (keysToExclude == null)
            {
                // Each key is checked against this list one by one, so a long list costs a scan
                // per key.
                keysToExclude = new List<string>();

            }
            foreach (string i in dictionary.Keys)
            {
                if (!keysToExclude.Contains(i))
                {
                    object value = dictionary[i];
                    if (value == null)
                    {
                        toSerialize.Add(i, null);
                    }
                    // int here because people may use it to select things it has just need a way to make it a string
                    else if (value is int)
                    {
                        toSerialize.Add(i, ((int)value).ToString());
                    }
                    // double implication
                    else if (value is double)
                    {
                        // Formats with the invariant culture, so 2.5 gives "2.5" under any culture.
                        toSerialize.Add(i, ((double)value).ToString(CultureInfo.InvariantCulture));
                    }
                    // For some reason debug of javascript doesnt like json written bools,javascript does however. strings different
                    else if (value is bool)
                    {
                        // The JSON holds "1" or "0", not true or false.
                        toSerialize.Add(i, ((bool)value) ? "1" : "0");
                    }
                    // DateTime
                    else if (value is DateTime)
                    {
                        DateTimeFormatInfo frm = CultureInfo.GetCultureInfo("en-US").DateTimeFormat;
                        // The pattern writes year-month-day hours:minutes:seconds with a literal
                        // Z. The time is not converted to UTC first.
                        toSerialize.Add(i, ((DateTime)value).ToString(frm.UniversalSortableDateTimePattern));
                    }
                    // For some reason none of these enum convert, the initialsaer is ignored
                    else if (value is Positions)
                    {
                        // Without these branches the enums would reach the ToString fallback and
                        // be written by member name instead of the converter's value.
                        toSerialize.Add(i, PositionsConverter.GetChar((Positions)value));
                    }
                    else if (value is Sex)
                    {
                        toSerialize.Add(i, SexConverter.GetChar((Sex)value));
                    }
                    else if (value is GameTimes)
                    {
                        toSerialize.Add(i, GameTimesConverter.GetChar((GameTimes)value));
                    }
                    else if (value is GoalOn)
                    {
                        toSerialize.Add(i, GoalOnConverter.GetChar((GoalOn)value));
                    }
                    else if (value is PresenceStatus)
                    {
                        toSerialize.Add(i, PresenceStatusConverter.GetChar((PresenceStatus)value));
                    }
                    else if (value is Locations)
                    {
                        toSerialize.Add(i, LocationsConverter.GetChar((Locations)value));
                    }
                    // Lists should be passable to javascript as an array
                    else if (value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
                    {
                        toSerialize.Add(i, value);
                    }
                    // Everything else should just be numbers and strings
                    else
                    {
                        toSerialize.Add(i, value.ToString());
                    }
                }
            }
           
            return JsonConvert.SerializeObject(toSerialize, Newtonsoft.Json.Formatting.Indented);

                
        }

        public object this[string key]
        {
            get { return this.dictionary[key]; }
            // Unlike Set, this adds the key when it is missing. The getter throws
            // KeyNotFoundException for a missing key.
            set { this.dictionary[key] = value; }
        }

    }
}

using System.Collections.Generic;

namespace Combat {
    /// <summary>
    /// Contains all AI variables. Letting an AI set a variable that won't ever be
    /// queried by any other AI or by any UI gets a firing squad.
    /// </summary>
    public class AIVariables {
        public Vars<int> ints;
        public Vars<float> floats;
        public Vars<string> strings;
        public Vars<bool> bools;
        
        public AIVariables() {
            ints = new Vars<int>();
            floats = new Vars<float>();
            strings = new Vars<string>();
            bools = new Vars<bool>();
        }
        
        /// <summary>
        /// One typed store per value kind, so the same key can hold separate int, float, string and
        /// bool values.
        /// </summary>
        public class Vars<T> {
            private Dictionary<string, T> values;

            public Vars() {
                values = new Dictionary<string, T>();
            }

            /// <summary>
            /// Overwrites any earlier value for the key; a null key throws from the dictionary.
            /// </summary>
            public void Set(string key, T value) {
                values[key] = value;
            }

            /// <summary>
            /// Reading a missing key stores the given default, so later reads return that first
            /// default even if a different one is passed.
            /// </summary>
            public T Get(string key, T defaultValue = default) {
                if (!values.ContainsKey(key)) {
                    values[key] = defaultValue;
                    return defaultValue;
                }
                return values[key];
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.IO;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace TalmeLix
{
    /// <summary>
    /// For all saved game data - just so that it's not duplicated across scenes.
    /// </summary>
    public class DataCollector
    {
        private static DataCollector Self;

        [Serializable]
        public struct SaveableData
        {
            public SerializableDictionary<string, int> IntData;
            public SerializableDictionary<string, bool> BoolData;
            public SerializableDictionary<string, string> StringData;

            public SerializableDictionary<string, float> FloatData;
        }

        private SaveableData Data;

        /// <summary>
        /// Sets up the DataCollector for the flow of the game. This will only run once,
        /// at game start, and will preserve persistent values.
        /// </summary>
        private DataCollector()
        {
        }

        public static DataCollector Get()
        {
            if (Self == null)
            {
                Self = new DataCollector();
            }

            return Self;
        }

        public void LoadContent()
        {
	    Data = new SaveableData();

            Data.IntData = new SerializableDictionary<string, int>();
            Data.BoolData = new SerializableDictionary<string, bool>();
            Data.StringData = new SerializableDictionary<string, string>();
            Data.FloatData = new SerializableDictionary<string, float>();

            // Load the game data

            LoadData();
        }

        /// <summary>
        /// Gets an int by name
        /// </summary>
        /// <param name="name">
        /// A <see cref="System.String"/> that acts as an identification
        /// of the int we are trying to look up
        /// </param>
        /// <returns>
        /// A <see cref="System.Int32"/> that is the requested value
        /// If the value doesn't exist we return 0.
        /// </returns>
        public int GetInt(string name)
        {
            try
            {
                return Data.IntData[name];
            }
            catch (KeyNotFoundException)
            {
                return 0;
            }
        }

        public bool GetBool(string name)
        {
            try
            {
                return Data.BoolData[name];
            }
            catch (KeyNotFoundException)
            {
                return false;
            }
        }

        public string GetString(string name)
        {
            try
            {
                return Data.StringData[name];
            }
            catch (KeyNotFoundException)
            {
                return "";
            }
        }

        public float GetFloat(string name)
        {
            try
            {
                return Data.FloatData[name];
            }
            catch (KeyNotFoundException)
            {
                return 0;
            }
        }

        /// <summary>
        /// Gets an int by name, and sets the default value if it
        /// doesn't exist.
        /// </summary>
        /// <param name="name">
        /// A <see cref="System.String"/> that acts as an identification
        /// of the int we are trying to look up
        /// </param>
        /// <param name="defaultValue">
        /// A <see cref="System.Int32"/> that is the default value it
        /// should be set to if it doesn't exist
        /// </param>
        /// <returns>
        /// A <see cref="System.Int32"/> that is the value of the property
        /// </returns>
        public int GetInt(string name, int defaultValue)
        {
            if (Data.IntData.ContainsKey(name))
            {
                return Data.IntData[name];
            }
            else
            {
                SetValue(name, defaultValue);

                return defaultValue;
            }
        }

        public bool GetBool(string name, bool defaultValue)
        {
            if (Data.BoolData.ContainsKey(name))
            {
                return Data.BoolData[name];
            }
            else
            {
                SetValue(name, defaultValue);

                return defaultValue;
            }
        }

        public string GetString(string name, string defaultValue)
        {
            if (Data.StringData.ContainsKey(name))
            {
                return Data.StringData[name];
            }
            else
            {
                SetValue(name, defaultValue);

                return defaultValue;
            }
        }

        public float GetFloat(string name, float defaultValue)
        {
            if (Data.FloatData.ContainsKey(name))
            {
                return Data.FloatData[name];
            }
            else
            {
                SetValue(name, defaultValue);

                return defaultValue;
            }
        }

        /// <summary>
        /// Sets an int value. If that value doesn't exist then it is
        /// created.
        /// </summary>
        /// <param name="name">
        /// A <see cref="System.String"/> that acts as an identification
        /// of the int we are setting or creating.
        /// </param>
        /// <param name="value">
        /// A <see cref="System.Int32"/> that is the value we are setting
        /// it to.
        /// </param>
        public void SetValue(string name, int value)
        {
            Data.IntData[name] = value;
        }

        public void SetValue(string name, bool value)
        {
            Data.BoolData[name] = value;
        }

        public void SetValue(string name, string value)
        {
            Data.StringData[name] = value;
        }

        public void SetValue(string name, float value)
        {
            Data.FloatData[name] = value;
        }

        /// <summary>
        /// Increments an int value by 1. If that value doesn't exist then it is not
        /// created.
        /// </summary>
        /// <param name="name">
        /// A <see cref="System.String"/> that acts as an identification
        /// of the int we are incrementing.
        /// </param>
        public void Increment(string name)
        {
            try
            {
                Data.IntData[name]++;
            }
            catch (KeyNotFoundException)
            { }
        }

        /// <summary>
        /// Deletes the saved data then reloads the savefile
        /// </summary>
        public void ResetData()
        {
            string f = System.IO.Path.Combine(StorageContainer.TitleLocation, "Savegame.xml");

	    if (File.Exists(f))
	    {
	    	File.Delete(f);
	    }   

          LoadContent();
        }

        public bool SaveData()
        {
            string t = System.IO.Path.Combine(StorageContainer.TitleLocation, "Savegame.xml");

            // See if the file exists
            if (File.Exists(t))
            {
                // Delete the previous file.
                try
                {
                    File.Delete(t);
                }
                catch { return false; }
            }
            // Create a new file and save the data to it
            using (FileStream file = File.Open(t, FileMode.OpenOrCreate))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(SaveableData));
                serializer.Serialize(file, Data);
            }

            return true;
        }

        public bool LoadData()
        {
            string t = System.IO.Path.Combine(StorageContainer.TitleLocation, "Savegame.xml");

            // See if the file exists
            if (!File.Exists(t))
            {
                return false;
            }

            using (FileStream file = File.Open(t, FileMode.Open, FileAccess.Read))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(SaveableData));
                Data = (SaveableData)serializer.Deserialize(file);
            }

            return true;
        }
    }
}

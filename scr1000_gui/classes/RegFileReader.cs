using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.IO;
using System.Reflection;

using System.Runtime.Serialization; // Serilizable
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml; // XML data parser

namespace scr1000_gui.classes
{
    /// <summary>
    /// Reads and writes register lists as either XML or binary-serialized files. All public calls
    /// report failure through the return value rather than exceptions.
    /// </summary>
    public static class RegFileReader
    {
        // The register file is serialized in the resource file.
        // It is passed as a file name---either explit or by using 
        // a file opend elsewhere.

        /// <summary>
        /// Load the REGISTER data structure from a data file.
        /// <para>The data file is a serilized; therefore the 
        /// underlying class(es) must be marked as 
        /// "Serilable."</para>
        /// </summary>
        /// <param name="fileName">Full path to the closed target XML file.</param>
        /// <param name="isSerialized">True - the file is in the binary serialized format.</param>
        /// <param name="regs">Return valuen of the registers read.</param>
        /// <returns>True - on success.</returns>
        public static bool Load(string fileName, bool isSerialized, ref List<Register> regs)
        {
            // Serialized format? 
            if (isSerialized)
            {
                // On failure regs may be left untouched, so callers should check the return value
                // before using it.
                return LoadSerialized(fileName, ref regs);
            }
            // Default is XML format
            return LoadXML(fileName, ref regs);
        }

        public static bool Save(string fileName, bool isSerialized, List<Register> regs)
        {
            // Serialized format? 
            if (isSerialized)
            {
                return SaveSerialized(regs, fileName);
            }

            // XML format?
            return SaveXML(regs, fileName);
        }

        /// <summary>
        /// Returns false if the file is missing or any parse fails; a partly read list may already
        /// have been assigned to regs.
        /// </summary>
        private static bool LoadXML(string fileName, ref List<Register> regs)
        {
            bool ret = true;

            // Open the data file, to read in the register data
            // Construct the configuration file path
            string filePath = fileName;

            // See if the file exists
            if( File.Exists(filePath) == false )
            {
                return false;
            }

            try
            {
                // Load the entire file into an XmlDocument Object
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(filePath);

                XmlNodeList xmlFile = xmlDoc.GetElementsByTagName("REGISTER");

                ret = LoadXML(xmlFile, ref regs);
            }
            catch (Exception)
            {
                // Ignore Exceptions
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Each REGISTER element becomes one Register. Child elements that are missing keep the
        /// defaults below; unknown child elements are ignored; a repeated child element overwrites
        /// the earlier one.
        /// </summary>
        private static bool LoadXML(XmlNodeList xmlFile, ref List<Register> regs)
        {
            Register.ModifierType modifier;
            Register.DataSize dataSize;
            ushort address;
            int defaultValue;
            decimal scaling;
            Byte targetDevice;

            // make sure the XML data is there
            if ( xmlFile == null )
            {
                return false;
            }

            //
            // We are here - the file exists.
            // GREAT. Read in the regiser values
            //
            regs = new List<Register>();

            foreach( XmlNode rootNode in xmlFile )
            {
                if( rootNode.LocalName == "REGISTER" && rootNode.HasChildNodes == true )
                {
                    // Set up the defaults for the register values

                    modifier = Register.ModifierType.READ;
                    dataSize = Register.DataSize.SIZE_16_BITS;
                    address = 0;
                    scaling = 1.0M;
                    defaultValue = 0;
                    targetDevice = 1;

                    foreach( XmlNode node in rootNode.ChildNodes )
                    {
                        if( node.LocalName == "ACCESS_TYPE" )
                            modifier = (Register.ModifierType)int.Parse(node.InnerText);
                        if( node.LocalName == "DATA_SIZE" )
                            dataSize = (Register.DataSize) int.Parse(node.InnerText);
                        if (node.LocalName == "ADDRESS")
                            address = ushort.Parse(node.InnerText);
                        if (node.LocalName == "DEFAULT_VALUE")
                            defaultValue= int.Parse(node.InnerText);
                        if (node.LocalName == "SCALING")
                            scaling = decimal.Parse(node.InnerText, CultureInfo.InvariantCulture);
                        if (node.LocalName == "TARGET_ID")
                            targetDevice = byte.Parse(node.InnerText);
                    }

                    // set all the translated data values - after all the info
                    // is read for each <REGISTER> element, read it to the collection
                    regs.Add(new Register(modifier, targetDevice, address, defaultValue, scaling, dataSize));
                }
            }

            return true;

        }

        /// <summary>
        /// Any exception, including a type rejected by RegisterBinder, turns into a false return.
        /// </summary>
        private static bool LoadSerialized(string fileName, ref List<Register> regs)
        {
            bool ret = true;
            Stream myStream = null;

            try
            {
                // before ANYTHING - if a later verison of the software adds register data
                // the file loader will ignore all the new registers simply because they to
                // not exists in the current software revision register ID enumerations

                // Open the data file and make sure it exists

                myStream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);

                // Create the formatter that performs the deserialization
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                // Restricts which types the stream may instantiate; see RegisterBinder.
                binaryFormatter.Binder = new RegisterBinder();

                // Read the serilized class from the file
                SerializedRegisterList bList = (SerializedRegisterList)binaryFormatter.Deserialize(myStream);
                myStream.Close();

                //
                // We are here - the file exists.
                // GREAT. Read in the regiser values
                //
                regs = bList.Registers;
            }
            catch (Exception)
            {
                ret = false;

                // Close the data file that we opened.
                if (myStream != null)
                {
                    myStream.Close();
                }
            }

            return ret;
        }

        /// <summary>
        /// Writes a REGISTERS root holding one REGISTER per entry, with the same element names that
        /// LoadXML reads.
        /// </summary>
        private static bool SaveXML( List<Register> regs, string fileName)
        {
            bool ret = false;
            XmlTextWriter xmlFile = null;

            // No nothing to do - aggghh...
            if( regs == null )
            {
                return false;
            }

            // Open the data file, to read in the register data

            try
            {
                // Created inside the try, so a bad path returns false.
                xmlFile = new XmlTextWriter(fileName, null);
                xmlFile.Formatting = Formatting.Indented;

                xmlFile.WriteStartDocument();

                // The timestamp is the DateTime.ToBinary value, not readable text; the loader
                // ignores comments.
                xmlFile.WriteComment( "Create: " + DateTime.Now.ToBinary() );

                xmlFile.WriteStartElement("REGISTERS");

                // serialize all the data
                foreach (Register reg in regs )
                {
                    // write the elements
                    xmlFile.WriteStartElement("REGISTER");
                    // Enums are written as their integer values so LoadXML can cast them back.
                    xmlFile.WriteElementString("ACCESS_TYPE", ((int) reg.AccessType ).ToString() );
                    xmlFile.WriteElementString("DATA_SIZE", ((int)reg.Size).ToString());
                    xmlFile.WriteElementString("TARGET_ID", reg.Target.ToString());
                    xmlFile.WriteElementString("ADDRESS", reg.Address.ToString());
                    // DataValue is stored under DEFAULT_VALUE, which LoadXML reads back as the
                    // register's default value.
                    xmlFile.WriteElementString("DEFAULT_VALUE", reg.DataValue.ToString());
                    // Written and read with a point as decimal separator, whatever the locale.
                    xmlFile.WriteElementString("SCALING", reg.Scaling.ToString(CultureInfo.InvariantCulture));
                    xmlFile.WriteEndElement();
                }

                xmlFile.WriteEndElement();

                xmlFile.WriteEndDocument();

                ret = true;
            }
            catch (Exception)
            {
                ret = false;
            }

            // all done... close the file. Close also ends what a failed write left open, and
            // flushes.
            if (xmlFile != null)
            {
                xmlFile.Close();
            }

            return ret;
        }
        
        private static bool SaveSerialized( List<Register> regs, string fileName)
        {
            bool ret = true;
            Stream myStream = null;

            // No nothing to do - aggghh...
            if( regs == null )
            {
                return false;
            }

            // Open the data file, to write the results

            try
            {
                myStream = File.Open(fileName, FileMode.Create);
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                SerializedRegisterList bList = new SerializedRegisterList();

                // Create the List Object to save to the file
                bList.Registers = regs;

                // Save the data
                binaryFormatter.Serialize(myStream, bList);
                myStream.Close();
            }
            catch(Exception)
            {
                ret = false;

                // Close the data file that we opened.
                if (myStream != null)
                {
                    myStream.Close();
                }
            }

            return ret;
        }

        // Only allows types from this application and basic data types
        // (primitives, strings, enums, lists and arrays of these) from the core library
        private sealed class RegisterBinder : SerializationBinder
        {
            /// <summary>
            /// Types from this application's assembly return null, which lets the formatter use its
            /// normal binding. Types from the core library are allowed only if IsAllowed passes.
            /// Every other assembly throws, which aborts the load.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                string name = new AssemblyName(assemblyName).Name;
                if (name == typeof(Register).Assembly.GetName().Name)
                {
                    return null;
                }
                if (name == typeof(object).Assembly.GetName().Name)
                {
                    // Passing false makes an unknown name return null so it ends in the exception
                    // below.
                    Type type = Type.GetType(typeName + ", " + assemblyName, false);
                    if (type != null && IsAllowed(type))
                    {
                        return type;
                    }
                }
                throw new SerializationException("Type not allowed: " + typeName);
            }

            private static bool IsAllowed(Type type)
            {
                if (type.Assembly == typeof(Register).Assembly)
                    return true;
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                // Only List and Nullable generics are accepted, and only when every type argument
                // is also allowed, so for example List<List<int>> passes but Dictionary does not.
                if (type.IsGenericType)
                {
                    Type def = type.GetGenericTypeDefinition();
                    if (def != typeof(List<>) && def != typeof(Nullable<>))
                        return false;
                    return type.GetGenericArguments().All(IsAllowed);
                }
                return type.IsPrimitive || type.IsEnum || type == typeof(string) ||
                       type == typeof(decimal) || type == typeof(DateTime) || type == typeof(TimeSpan);
            }
        }

        /// <summary>
        /// Custom ISerializable so the file holds a single "REGISTERS" entry; the name must match
        /// in both the constructor and GetObjectData.
        /// </summary>
        [Serializable]
        private class SerializedRegisterList : ISerializable
        {

            private List<Register> regs;

            public SerializedRegisterList()
            {
            }

            public SerializedRegisterList(SerializationInfo info, StreamingContext ctxt)
            {
                // read out the data into each of the fields
                regs = (List<Register>)info.GetValue("REGISTERS", typeof(List<Register>));
            }

            public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
            {
                info.AddValue("REGISTERS", regs);
            }

            // Exposed member variables
            public List<Register> Registers
            {
                get { return regs; }
                set { regs = value; }
            }
            
        }

    }
}

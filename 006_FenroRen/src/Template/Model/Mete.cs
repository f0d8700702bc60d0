/*
 * Holds one configurable item's settings (name, id, type codes, alarm numbers, value range, enum
 * list and related ids) as a bindable model. Each setter except Id stores the value and raises a
 * change notification through the inherited Notify. The enum setters also announce the matching
 * ...Name property, and ValueRange announces RangeText. Those display properties are defined on
 * MeteRef, so views bound to them refresh along with the underlying value. Id rewrites input that
 * starts with '0', and the range and enum list are kept non-null.
 */
using System;
using System.Collections.Generic;
using GARNOVIA.Common;


namespace FenroRen.Template.Model
{
    public class Mete : CanNotifyPropertyChanged, IHasIdName
    {
        private string _Name;
        private string _id;
        private DATATYPE _DataType;
        private METETYPE _MeteType;
        private TRANSTYPE _TransType;
        private GENERATETYPE _GenerateType;
        private int _AlarmLevel;
        private int _AlarmDelay;
        /// <summary>
        /// Allocated here and replaced with a new instance when null is assigned, so ValueRange
        /// never returns null.
        /// </summary>
        private Range valueRange = new Range();
        private List<NameValue> enumValues = new List<NameValue>();
        private string _SourceMeteId;
        private string _AliasId;
        private ALARMTYPE _AlarmType;
        private string _PropertyId;
        private string _Unit;

        /// <summary>
        /// Leaves every enum at its default and all strings null; only the range and enum list
        /// exist, from their field initializers.
        /// </summary>
        public Mete()
        { 
        }

        /// <summary>
        /// Assigns name and id through their setters, so Id normalization applies, then chooses
        /// PICK, DATA, STRING_TYPE and HIGH; GenerateType and both alarm numbers keep their
        /// defaults.
        /// </summary>
        public Mete(string name, string id)
        {
            Name = name;
            Id = id;
            MeteType = METETYPE.PICK;
            TransType = TRANSTYPE.DATA;
            DataType = DATATYPE.STRING_TYPE;
            AlarmType = ALARMTYPE.HIGH;
        }


        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
                Notify("Name");
            }
        }

        /// <summary>
        /// Unlike the other setters, Id raises no change notification.
        /// </summary>
        public string Id
        {
            get { return _id; }
            set
            {
                // A value starting with '0' is parsed as a long and printed back, which drops
                // leading zeros: "0042" becomes "42" and "0" stays "0". Such a value must parse as
                // a long or long.Parse throws, and value must be non-null because IndexOf is
                // called on it.
                if (value.IndexOf('0') == 0)
                {
                    _id = long.Parse(value).ToString();
                }
                else
                {
                    _id = value;
                }             
            }
        }

        public DATATYPE DataType
        {
            get { return _DataType; }
            set
            {
                _DataType = value;
                Notify("DataType");
                Notify("DataTypeName");
            }
        }

        public METETYPE MeteType
        {
            get { return _MeteType; }
            set
            {
                _MeteType = value;
                Notify("MeteType");
                Notify("MeteTypeName");
            }
        }

        public TRANSTYPE TransType
        {
            get { return _TransType; }
            set
            {
                _TransType = value;
                Notify("TransType");
                Notify("TransTypeName");
            }
        }

        public GENERATETYPE GenerateType
        {
            get { return _GenerateType; }
            set
            {
                _GenerateType = value;
                Notify("GenerateType");
                Notify("GenerateTypeName");
            }
        }

        public int AlarmLevel
        {
            get { return _AlarmLevel; }
            set
            {
                _AlarmLevel = value;
                Notify("AlarmLevel");
            }
        }

        public int AlarmDelay
        {
            get { return _AlarmDelay; }
            set
            {
                _AlarmDelay = value;
                Notify("AlarmDelay");
            }
        }

        public Range ValueRange
        {
            get { return valueRange; }
            set
            {
                // Null becomes an empty Range, so readers such as MeteRef.RangeText can use Min
                // and Max directly.
                if (value == null)
                {
                    valueRange = new Range();
                }
                else
                {
                    valueRange = value;
                }
                
                Notify("ValueRange");
                Notify("RangeText");
            }
        }

        public List<NameValue> EnumValues
        {
            get { return enumValues; }
            set
            {
                // Null becomes an empty list; any other list is stored by reference, so the
                // caller's later edits show up here with no notification.
                if (value == null)
                {
                    enumValues = new List<NameValue>();
                }
                else
                {
                    enumValues = value;
                }
                Notify("EnumValues");
            }
        }

        public string SourceMeteId
        {
            get { return _SourceMeteId; }
            set
            {
                _SourceMeteId = value;
                Notify("SourceMeteId");
            }
        }

        public string AliasId
        {
            get { return _AliasId; }
            set
            {
                _AliasId = value;
                Notify("AliasId");
            }
        }

        public ALARMTYPE AlarmType
        {
            get { return _AlarmType; }
            set
            {
                _AlarmType = value;
                Notify("AlarmType");
            }
        }

        public string PropertyId
        {
            get { return _PropertyId; }
            set
            {
                _PropertyId = value;
                Notify("PropertyId");
            }
        }

        public string Unit
        {
            get { return _Unit; }
            set
            {
                _Unit = value;
                Notify("Unit");
            }
        }
    }
}

/*
 * Extends the item model with an IsIn flag and with display values built from the inherited data.
 * The ...Name properties, RangeText and DisplayName are computed on each read from the enums,
 * range and id, and they rely on the Mete setters to raise their change notifications. Members
 * marked JsonIgnore are skipped by Newtonsoft.Json, so the serialized form carries the inherited
 * settings and IsIn but none of these display values.
 */
using System;
using System.Linq;
using System.ComponentModel;
using GARNOVIA.Common;
using TelsaFen.Common;

namespace FenroRen.Template.Model
{
    public class MeteRef : Mete
    {
        public MeteRef(string name, string id)
            : base(name, id)
        {
            IsIn = true;
        }

        /// <summary>
        /// Runs the Mete constructor first, then overrides its defaults: DataType becomes ENUM_TYPE
        /// and GenerateType GW_, while AlarmType keeps HIGH. Id and Name pass through their setters
        /// a second time.
        /// </summary>
        public MeteRef(string name, string id, METETYPE type, int alarmLevel, string aliasId)
            : base(name, id)
        {
            AlarmLevel = alarmLevel;
            MeteType = type;
            GenerateType = GENERATETYPE.GW_;
            DataType = DATATYPE.ENUM_TYPE;
            Id = id;
            Name = name;
            TransType = TRANSTYPE.DATA;
            AliasId = aliasId;
            IsIn = true;
        }

        /// <summary>
        /// The implicit parameterless Mete constructor leaves the enums at their defaults and Name
        /// and Id null.
        /// </summary>
        public MeteRef()
        {
            IsIn = true;
        }


        private bool _IsIn;
        public bool IsIn
        {
            get { return _IsIn; }
            set { _IsIn = value; Notify("IsIn"); }
        }

        private string rangeText = null;

        public override string ToString()
        {
            // For Name "Pump" and Id "12" this yields "Pump(id:12)".
            return this.Name + "(id:" + this.Id + ")";
        }

        [Newtonsoft.Json.JsonIgnore]
        public string RangeText
        {
            get
            {
                // ValueRange is never null in Mete, so each read rebuilds the text from Min and
                // Max. For example, 0 and 100 give "(0～100)", and a value stored through the
                // setter is replaced on the next read.
                if (ValueRange != null)
                {
                    rangeText = string.Format("({0}～{1})", ValueRange.Min, ValueRange.Max);
                }
                return rangeText;
            }
            set
            {
                rangeText = value;
            }
        }


        [Newtonsoft.Json.JsonIgnore]
        public string PropertyName
        {
            get;
            set;
        }


        [Newtonsoft.Json.JsonIgnore]
        public string CfgValue { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public string MeteTypeName
        {
            get
            {
                return ReflexHelper.GetEnumAttributeDisplayName(MeteType);
            }
        }

        [Newtonsoft.Json.JsonIgnore]
        public string TransTypeName
        {
            get
            {
                return ReflexHelper.GetEnumAttributeDisplayName(TransType);
            }
        }

        [Newtonsoft.Json.JsonIgnore]
        public string DataTypeName
        {
            get
            {
                return ReflexHelper.GetEnumAttributeDisplayName(DataType);
            }
        }

        [Newtonsoft.Json.JsonIgnore]
        public string GenerateTypeName
        {
            get
            {
                return ReflexHelper.GetEnumAttributeDisplayName(GenerateType);
            }
        }

        [Newtonsoft.Json.JsonIgnore]
        public string ExclusiveName { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public string DisplayName
        {
            get
            {
                // Id "12" with Name "Pump" gives "(12) Pump"; a null, "0" or negative id gives an
                // empty string. A non-null Id must be an integer within int range, or
                // Convert.ToInt32 throws.
                if (this.Id != null && Convert.ToInt32(this.Id) > 0)
                {
                    return "(" + this.Id + ") " + this.Name;
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Reads as an empty string rather than null until something is assigned.
        /// </summary>
        private string exPropertyId = string.Empty;
        [Newtonsoft.Json.JsonIgnore]
        public string ExPropertyId
        {
            get { return exPropertyId; }
            set { exPropertyId = value; }
        }
    }
}

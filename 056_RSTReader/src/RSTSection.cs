/*
 * Models a sectioned text file: an RSTField is one key with a list of string values, and an
 * RSTSection is a named list of such fields. Subclasses map their properties onto fields by name
 * through reflection, and ExchangeDirection chooses whether values flow from the fields into the
 * properties or back. Reading usually runs SetDataSource, which makes a section share the field
 * list of the like-named section in a loaded list, and then ExchangeData(FromRST). Writing runs
 * ExchangeData(ToRST), which clears the fields and appends one per property, and AppendSections
 * then collects the sections for output.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using FileDbHandler;
using CommonUtils;

namespace RSTReader
{
    /// <summary>
    /// RST2 File Field.
    /// </summary>
    [Serializable]
    public class RSTField : OIC3700Data
    {
        /// <summary>
        /// Matched with exact string equality by FindField.
        /// </summary>
        private string strKey;
        /// <summary>
        /// RST2 File Field Name.
        /// </summary>
        public string Key { get { return strKey; } set { strKey = value; } }

        /// <summary>
        /// Value list of RSTField.
        /// </summary>
        private List<string> listValue = new List<string>();
        /// <summary>
        /// GetValue reads only the first entry, and SetValue appends rather than replacing.
        /// </summary>
        public List<string> Values { get { return listValue; } set { listValue = value; } }

        /// <summary>
        /// RSTField Constructor.
        /// </summary>
        public RSTField() { }

        /// <summary>
        /// Copy Constructor.
        /// </summary>
        public RSTField(RSTField src)
            : base(src)
        {
            // The base constructor copies the base state; CopyFrom then copies the key and each
            // value string into this object's own list.
            this.CopyFrom(src);
        }

        public RSTField(System.Runtime.Serialization.SerializationInfo info,
                           System.Runtime.Serialization.StreamingContext ctxt)
            : base(info, ctxt)
        {
            // Mirrors GetObjectData, which stores the key and the value list under "Key" and
            // "Values".
            Key = (string)info.GetValue("Key", typeof(string));
            Values = (List<string>)info.GetValue("Values", typeof(List<string>));
        }

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo sInfo, System.Runtime.Serialization.StreamingContext SC)
        {
            base.GetObjectData(sInfo, SC);
            sInfo.AddValue("Key", Key);
            sInfo.AddValue("Values", Values);
        }

        /// <summary>
        /// Give the data to this object  from src.
        /// </summary>
        /// <param name="src"></param>
        public void CopyFrom(RSTField src)
        {
            this.Key = src.Key;
            // Clears the list before copying, so the result holds exactly the source's values in
            // the same order.
            Values.Clear();

            for (int i = 0; i < src.Values.Count; i++)
            {
                Values.Add(src.Values[i]);
            }
        }

        /// <summary>
        /// Convert string value to another type value.
        /// </summary>
        /// <param name="dataType">Type value to be converted</param>
        /// <returns>Type converted values</returns>
        public virtual object GetValue(Type dataType)
        {
            // Any failure, such as an empty value list or text that does not parse, is swallowed
            // and yields null.
            try
            {
                if (dataType == typeof(int))
                {
                    // Numbers and dates use the invariant culture, so "3.5" converts to 3.5
                    // whatever the machine's decimal separator is.
                    return Convert.ToInt32(listValue[0], System.Globalization.CultureInfo.InvariantCulture);
                }
                else if (dataType == typeof(float))
                {
                    return Convert.ToSingle(listValue[0], System.Globalization.CultureInfo.InvariantCulture);
                }
                else if (dataType == typeof(double))
                {
                    return Convert.ToDouble(listValue[0], System.Globalization.CultureInfo.InvariantCulture);
                }
                else if (dataType == typeof(DateTime))
                {
                    return Convert.ToDateTime(listValue[0], System.Globalization.CultureInfo.InvariantCulture);
                }
                else if (dataType == typeof(RSTMethodAutoDilutor.SyringeSize))
                {
                    // SyringeSize is read back as its integer value, not as the enum.
                    return Convert.ToInt32(listValue[0], System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    // Any other type goes through Convert.ChangeType with the current culture.
                    return Convert.ChangeType(listValue[0], dataType);
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Convert value of another type to string type.
        /// </summary>
        /// <param name="value">Object to be converted</param>
        public virtual void SetValue(object value)
        {
            // A null value throws here on GetType; the property-based SetValue in RSTSection
            // catches that exception, so no field is added for a null property.
            if (value.GetType() == typeof(DateTime))
            {
                DateTime dt = (DateTime)value;
                // Dates, doubles and floats are written with the invariant culture so that
                // GetValue can parse them back on any machine.
                listValue.Add(dt.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            else if (value.GetType() == typeof(double))
            {
                double dt = (double)value;
                listValue.Add(dt.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            else if (value.GetType() == typeof(float))
            {
                float ft = (float)value;
                listValue.Add(ft.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            else
            {
                // Other types, including int and enums, use their own ToString.
                listValue.Add(value.ToString());
            }
        }

        protected override void Dispose(bool Disposing)
        {
            if (!IsDisposed)
            {
                if (Disposing)
                {
                    if(listValue != null)
                    {
                        listValue.Clear();
                        listValue = null;
                    }
                }
            }
            base.Dispose(Disposing);
        }
    }

    /// <summary>
    /// RST2 Section
    /// </summary>
    [Serializable]
    public class RSTSection : OIC3700Data
    {
        #region Fields
        /// <summary>
        /// Section Name
        /// </summary>
        private string stringSectionName;
        public string SectionName { get { return stringSectionName; } set { stringSectionName = value; } }
        #endregion Fields

        /// <summary>
        /// RST Section Fields.
        /// </summary>
        private List<RSTField> listRstField = new List<RSTField>();
        /// <summary>
        /// After SetDataSource or GetValue(list, name), this is the same list object as the
        /// matching source section's list, so clearing it or adding to it changes that section too.
        /// </summary>
        public List<RSTField> RstFields { get { return listRstField; } set { listRstField = value; } }

        /// <summary>
        /// RST Section의 데이터 소스
        /// </summary>
        private List<RSTSection> m_dataSource;
        /// <summary>
        /// The section list this one was bound to; RSTManualRB passes it on so its point sections
        /// can find their own fields, and Dispose disposes its members.
        /// </summary>
        public List<RSTSection> DataSource { get { return m_dataSource; } set { m_dataSource = value; } }

        /// <summary>
        /// <para>Default Constructor.</para>
        /// </summary>
        public RSTSection()
        {
            // Calls the virtual Initialize, so a subclass override runs before the subclass
            // constructor body.
            Initialize();
        }

        /// <summary>
        /// <para>Section을 이름으로 셋팅해서 초기화 시킨다.</para>
        /// </summary>
        /// <param name="rstSectionName">Section Name</param>
        public RSTSection(string rstSectionName)
        {
            // Sets the name and clears the fields without calling the virtual Initialize.
            Initialize(rstSectionName);
        }

        /// <summary>
        /// Copy Constructor.
        /// </summary>
        /// <param name="src"></param>
        public RSTSection(RSTSection src) : base(src)
        {
            // Copies the name and a fresh copy of each field; the data source is not copied.
            this.stringSectionName = src.stringSectionName;
            for (int i = 0; i < src.listRstField.Count; i++)
            {
                listRstField.Add(new RSTField(src.listRstField[i]));
            }
        }

        /// <summary>
        /// Deserialize.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="ctxt"></param>
        public RSTSection(System.Runtime.Serialization.SerializationInfo info,
                           System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt)
        {
            // Only SectionName is stored at this level; GetObjectData does not write the fields,
            // and this constructor does not read them.
            this.SectionName = (string)info.GetValue("SectionName", typeof(string));
        }

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo sInfo, System.Runtime.Serialization.StreamingContext SC)
        {
            base.GetObjectData(sInfo, SC);
            sInfo.AddValue("SectionName", this.SectionName);
        }

        private RSTField FindField(string fieldName)
        {
            // The first match wins, so a duplicated key only ever returns its earliest field; the
            // result is null when the key is absent.
            for (int i = 0; i < listRstField.Count; i++)
            {
                if (listRstField[i].Key == fieldName)
                {
                    return listRstField[i];
                }
            }

            return null;
        }

        /// <summary>
        /// 데이터 소스를 설정하는 함수
        /// </summary>
        /// <param name="sectionList">the source list of RSTSection</param>
        public virtual void SetDataSource(List<RSTSection> sectionList)
        {
            m_dataSource = sectionList;

            // When no section has this name, the current fields stay in place.
            RSTSection rstSection = FindSection(sectionList);

            if (rstSection != null)
            {
                // The field list is shared, not copied, so later writes land in the source section
                // as well.
                this.listRstField = rstSection.listRstField;
            }
        }

        /// <summary>
        /// RST File 정보를 클래스 데이터로 변환한다.
        /// </summary>
        /// <param name="fieldName"></param>
        protected void ExchangeData(ExchangeDirection direction, string fieldName)
        {
            // Used for fields whose key equals the property name, for example "NumCalibrations".
            this.ExchangeData(direction, fieldName, fieldName);
        }

        /// <summary>
        /// Exchange data from the file.
        /// </summary>
        /// <param name="rstFieldName">Field Name.</param>
        /// <param name="propertyName">Property Name.</param>
        public void ExchangeData(ExchangeDirection direction, string rstFieldName, string propertyName)
        {
            // Directions other than FromRST and ToRST do nothing.
            switch (direction)
            {
                case ExchangeDirection.FromRST:
                    GetValue(rstFieldName, propertyName);
                    break;
                case ExchangeDirection.ToRST:
                    SetValue(rstFieldName, propertyName);
                    break;
            }
        }

        /// <summary>
        /// Virtual function. Processes the tasks after assigning values.
        /// </summary>
        public virtual void ExchangeData(ExchangeDirection direction)
        {
            // Subclasses call this first so that their SetValue calls on ToRST start from an empty
            // list; without it, repeated writes would add duplicate keys that FindField never
            // reaches.
            if (direction == ExchangeDirection.ToRST)
            {
                listRstField.Clear();
            }
        }

        public void AddExceptionLogMessage(Exception ex)
        {
            // The true argument requests file and line information for each frame where it is
            // available.
            System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace(ex, true);
            StringBuilder strLog = new StringBuilder();
            strLog.AppendFormat("Exception Message:{0}", ex.Message);
            strLog.AppendLine();
            strLog.AppendFormat("Stack Trace:{0}", stackTrace.ToString());

            AddLogMessage(strLog.ToString());
        }

        public void AddLogMessage(string logMsg)
        {
            // Every message gets the same prefix before it reaches DebugLog.Add.
            DebugLog.Add("RST Read/Write:: " + logMsg);
        }

        /// <summary>
        /// Copies only the base state and the name; the field list is not copied here.
        /// </summary>
        public void CopyFrom(RSTSection src)
        {
            base.CopyFrom(src);
            this.SectionName = src.SectionName;
        }

        /// <summary>
        /// RST File 정보를  지정한 변수로 넘기는 함수
        /// </summary>
        public void GetValue(string fieldName, string propertyName)
        {
            try
            {
                // The property is looked up on the runtime type of this object. An unknown name
                // makes GetProperty return null, and the resulting exception is swallowed below,
                // leaving the property untouched.
                Type propertyType = this.GetType().GetProperty(propertyName).PropertyType;
                object value = GetValue(fieldName, propertyType);

                // A missing or unreadable DateTime field falls back to the current time; every
                // other type receives the null as it is.
                if (value == null && propertyType.FullName == "System.DateTime")
                {
                    value = DateTime.Now;
                }

                GenUtil.SetData(this, propertyName, value);
            }
            catch { }
        }

        public object GetValue(string fieldName, Type dataType)
        {
            RSTField field = FindField(fieldName);

            if (field != null)
            {
                return field.GetValue(dataType);
            }

            return null;
        }

        /// <summary>
        /// Always adds a new field, even when one with the same key already exists.
        /// </summary>
        public void SetValue(string fieldName, object value)
        {
            RSTField field = new RSTField();
            field.Key = fieldName;
            field.SetValue(value);

            listRstField.Add(field);
        }

        public void SetValue(string fieldName, string propertyName)
        {
            try
            {
                // Exceptions from reading the property or converting its value are swallowed, so
                // that field is simply not written.
                object propertyValue = GenUtil.GetData(this, propertyName);

                SetValue(fieldName, propertyValue);
            }
            catch { }
        }
        /// <summary>
        /// 지정한 RST File Section의 Value를 가져옴
        /// </summary>
        public virtual void GetValue(List<RSTSection> listRstSection)
        {
            GetValue(listRstSection, SectionName);
        }

        /// <summary>
        /// Adopts the name and the shared field list of the first section called secName, then
        /// reads the properties from it; with no match, the exchange runs against the current
        /// fields.
        /// </summary>
        public virtual void GetValue(List<RSTSection> listRstSection, string secName)
        {
            for (int i = 0; i < listRstSection.Count; i++)
            {
                if (listRstSection[i].stringSectionName == secName)
                {
                    this.stringSectionName = listRstSection[i].stringSectionName;
                    this.listRstField = listRstSection[i].listRstField;
                    break;
                }
            }

            this.ExchangeData(ExchangeDirection.FromRST);
        }

        private RSTSection FindSection(List<RSTSection> listRstSection)
        {
            for (int i = 0; i < listRstSection.Count; i++)
            {
                if (listRstSection[i].stringSectionName == SectionName)
                {
                    return listRstSection[i];
                }
            }

            return null;
        }

        public virtual void SetValue()
        {
            // Keeps the name, clears the fields and rebuilds them from the properties.
            this.Initialize(this.stringSectionName);
            this.ExchangeData(ExchangeDirection.ToRST);
        }

        /// <summary>
        /// Set values with the section name.
        /// </summary>
        /// <param name="stringSectionName">Section Name</param>
        public virtual void SetValue(string stringSectionName)
        {
            // Does the same as SetValue(), but renames the section first.
            this.Initialize(stringSectionName);
            this.ExchangeData(ExchangeDirection.ToRST);
        }

        /// <summary>
        /// 데이터를 초기화시키는 함수
        /// </summary>
        /// <param name="sectionName">RST File Section Name</param>
        public void Initialize(string sectionName)
        {
            stringSectionName = sectionName;
            // If the list is shared with a source section, that section loses its fields as well.
            listRstField.Clear();
        }

        public override void Initialize() 
        { 
            base.Initialize();
        }

        /// <summary>
        /// 자신의 객체에 있는 RSTSection 객체를 매개 변수로 넘겨주는 함수
        /// </summary>
        /// <param name="sections"></param>
        public virtual void AppendSections(ref List<RSTSection> sections)
        {
            // The new section shares this section's field list, so later changes to these fields
            // also show in the appended entry.
            RSTSection section = new RSTSection();
            section.listRstField = this.listRstField;
            section.stringSectionName = this.stringSectionName;
            sections.Add(section);
        }

        protected override void Dispose(bool Disposing)
        {
            if (!IsDisposed)
            {
                if (Disposing)
                {
                    if (listRstField != null)
                    {
                        // Disposes every field and nulls its slot; after SetDataSource these are
                        // the source section's own field objects.
                        for (int index = 0; index < this.listRstField.Count; index++)
                        {
                            if (this.listRstField[index] != null)
                            {
                                this.listRstField[index].Dispose();
                                this.listRstField[index] = null;
                            }
                        }

                        this.listRstField = null;
                    }
                    if (m_dataSource != null)
                    {
                        // Each section in DataSource is disposed and its slot nulled;
                        // ChannelsData1 passes one list to all its children, so those slots are
                        // emptied for every holder of that list.
                        for(int index = 0; index < this.m_dataSource.Count; index++)
                        {
                            if(this.m_dataSource[index] != null)
                            {
                                this.m_dataSource[index].Dispose();
                                this.m_dataSource[index] = null;
                            }
                        }

                        this.m_dataSource = null;
                    }
                }
            }
            base.Dispose(Disposing);
        }
    }
}

/*
 * Holds one record as an original object plus a working copy, made by copying public read-write
 * properties through reflection, and tracks whether the copy has drifted from the original. Edits
 * go to the copy through SetData, which recomputes Changed by comparing every public property.
 * IsChanged compares a single property, and CommitChanges copies the working values back into the
 * original. Changed and IsFrozen raise their events only when the value actually flips.
 */
using System;
using System.Reflection;

namespace NorleZa.GridControl
{
    public class ColumnData
    {
        #region definitions
        public delegate void _OnDataChange(object sender);
        public event _OnDataChange OnDataChange;

        public delegate void _OnFrozenColumnChange(object sender);
        public event _OnFrozenColumnChange OnFrozenColumnChange;
        #endregion definitions

        #region private attributes
        private object m_originalData;
        private object m_currentData;
        private bool m_readOnly;
        private bool m_changed;
        private bool m_isFrozen;
        private bool m_newData;
        #endregion private attributes

        #region properties
        /// <summary>
        /// Raises OnDataChange only on a real transition.
        /// </summary>
        public bool Changed
        {
            get { return m_changed; }
            set
            {
                if (m_changed != value)
                {
                    m_changed = value;
                    if (OnDataChange != null)
                    {
                        OnDataChange(this);
                    }
                }
            }
        }

        /// <summary>
        /// Raises OnFrozenColumnChange only on a real transition.
        /// </summary>
        public bool IsFrozen
        {
            get { return m_isFrozen; }
            set
            {
                if (m_isFrozen != value)
                {
                    m_isFrozen = value;
                    if (OnFrozenColumnChange != null)
                    {
                        OnFrozenColumnChange(this);
                    }
                }
            }
        }

        public object OriginalData
        {
            get { return m_originalData; }
            set { m_originalData = value; }
        }

        public object CurrentData
        {
            get { return m_currentData; }
            set { m_currentData = value; }
        }

        public bool ReadOnly
        {
            get { return m_readOnly; }
            set { m_readOnly = value; }
        }

        /// <summary>
        /// Cell shows a Header cell as modified while this is true.
        /// </summary>
        public bool NewData
        {
            get { return m_newData; }
            set { m_newData = value; }
        }
        #endregion properties
        public ColumnData()
        {
        }

        /// <summary>
        /// Data must not be null, and its type needs a public parameterless constructor so the copy
        /// can be built.
        /// </summary>
        public ColumnData(object data)
        {
            m_originalData = data;
            m_currentData = CreaeCopy(data);
        }

        public ColumnData(object data, bool newData)
        {
            m_originalData = data;
            m_currentData = CreaeCopy(data);
            this.NewData = newData;
        }

        /// <summary>
        /// Reference-type properties in the copy point at the same objects as in the original, so
        /// only top-level values are independent.
        /// </summary>
        private static object CreaeCopy(object data)
        {
            object currentData = Activator.CreateInstance(data.GetType());
            CopyValues(data, ref currentData);
            return currentData;
        }

        /// <summary>
        /// Clears m_changed directly, so OnDataChange is not raised. It returns true even when some
        /// properties could not be copied.
        /// </summary>
        public bool CommitChanges()
        {
            CopyValues(m_currentData, ref m_originalData);
            m_changed = false;
            return true;
        }

        /// <summary>
        /// Read-only properties are skipped, and a property that throws is skipped while the rest
        /// are still copied; false is returned if any such property could not be copied.
        /// </summary>
        public static bool CopyValues(object oldData, ref object newData)
        {
            bool copied = true;
            try
            {
                // Static properties are included. Indexers and write-only properties are skipped
                // too. A null source throws in GetType and lands in the outer catch, which returns
                // false.
                PropertyInfo[] properties = oldData.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public);
                foreach (var p in properties)
                {
                    if (!p.CanRead || !p.CanWrite || p.GetIndexParameters().Length > 0)
                    {
                        continue;
                    }
                    try
                    {
                        object value = p.GetValue(oldData, null);
                        p.SetValue(newData, value, null);
                    }
                    catch
                    {
                        copied = false;
                    }
                }
            }
            catch
            {
                return false;
            }
            return copied;
        }

        /// <summary>
        /// Scans every public property of the original and stops at the first difference. The
        /// result goes through Changed, so the event fires only on a flip. Any throw, such as
        /// reading an indexer property without arguments, returns false and leaves Changed as it
        /// was.
        /// </summary>
        public bool UpdateIsChanged()
        {
            try
            {
                bool changed = false;
                PropertyInfo[] properties = m_originalData.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public);
                foreach (var p in properties)
                {
                    object originalValue = p.GetValue(m_originalData, null);
                    object currentValue = p.GetValue(m_currentData, null);
                    // Null values are compared safely; two nulls count as equal.
                    if (!object.Equals(originalValue, currentValue))
                    {
                        changed = true;
                        break;
                    }
                }
                this.Changed = changed;
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes into the working copy only, then rescans the whole record. Returns false when
        /// anything throws.
        /// </summary>
        public bool SetData(string propertyName, object propertyValue)
        {
            try
            {
                GenUtil.SetData(m_currentData, propertyName, propertyValue);
                UpdateIsChanged();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public object GetData(string propertyName)
        {
            return GetData(m_currentData, propertyName);
        }

        /// <summary>
        /// A failed read returns null, which Cell then shows as a dummy cell.
        /// </summary>
        private static object GetData(object dataSource, string propertyName)
        {
            try
            {
                return GenUtil.GetData(dataSource, propertyName);
            }
            catch(Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns false when either side is null, so a property going from null to a value, or
        /// back, does not count as changed. A difference also sets m_changed directly, without
        /// raising OnDataChange, and this method never clears it.
        /// </summary>
        public bool IsChanged(String propertyName)
        {
            object originalData = GetData(m_originalData, propertyName);
            object currentData = GetData(m_currentData, propertyName);
            if ((originalData != null) && (currentData != null))
            {
                bool result = !originalData.Equals(currentData);
                if (result)
                {
                    m_changed = true;
                }
                return !originalData.Equals(currentData);
            }
            else
            {
                return false;
            }
        }
    }
}

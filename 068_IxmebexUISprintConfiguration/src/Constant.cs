/*
 * Holds one named string value for a component, built either from an XML loader or from given
 * strings, and only its Value can change after construction. Save writes a Constant child holding
 * Name and Value but not Component, so the loading constructor must be handed the component again.
 */
using System;
using Ixmebex.Helpers;

namespace Ixmebex.UISprintConfiguration
{
    [Serializable]
    public class Constant
    {
        #region Constructors

        internal Constant(IXmlLoad xl, string component)
        {
            Name = xl.Load("Name", "");
            Value = xl.Load("Value", "");
            Component = component;
        }
        internal Constant(string name, string component, string value)
        {
            Name = name;
            Component = component;
            Value = value;
        }
        #endregion

        #region Public/Internal Methods

        internal void Save(IXmlSave xs)
        {
            xs = xs.GetChild("Constant");
            xs.Save("Name", Name);
            xs.Save("Value", Value);
        }
        #endregion

        #region Properties
        
        public string Name { get; }
        public string Value { get; internal set; }
        public string Component { get; }

        #endregion
    }
    
}

using Brirevia.Essentials.Rigging;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Brirevia.Essentials.Bindables
{
    /// <summary>
    /// ValueInfo provides a container to store information about a value.
    /// </summary>
    public class ValueInfo : BindableBase
    {
        #region Private fields
        string controlID;
        string controlPath;
        string functionName;
        /// <summary>
        /// Parameters are themselves ValueInfo instances, so a parameter can in turn be a control,
        /// variable, nested function or fixed value. The field starts null, so readers must handle
        /// a missing collection until one is assigned.
        /// </summary>
        ObservableCollection<ValueInfo> functionParameters;
        string name;
        object staticValue;
        string valueID;
        System.ValueType valueType;
        string variableName;
        #endregion

        #region Public properties
        /// <summary>Gets or sets the ControlID</summary>
        public string ControlID
        {
            get { return controlID; }
            set { SetProperty(ref controlID, value); }
        }

        /// <summary>Gets or sets the ControlPath</summary>
        public string ControlPath
        {
            get { return controlPath; }
            set { SetProperty(ref controlPath, value); }
        }

        /// <summary>Gets or sets the FunctionName</summary>
        public string FunctionName
        {
            get { return functionName; }
            set { SetProperty(ref functionName, value); }
        }

        /// <summary>Gets or sets the FunctionParameters</summary>
        public ObservableCollection<ValueInfo> FunctionParameters
        {
            get { return functionParameters; }
            // Only replacing the whole collection goes through SetProperty; adding or removing
            // items raises the collection's own change events, not a change of this property.
            set { SetProperty(ref functionParameters, value); }
        }

        /// <summary>Gets or sets the value name</summary>
        public string Name
        {
            get { return name; }
            set { SetProperty(ref name, value); }
        }

        /// <summary>Gets or sets the StaticValue</summary>
        public object StaticValue
        {
            get { return staticValue; }
            // Typed as object so any fixed value fits; readers must cast it back themselves.
            set { SetProperty(ref staticValue, value); }
        }

        /// <summary>Gets or sets the ValueID</summary>
        public string ValueID
        {
            get { return valueID; }
            set { SetProperty(ref valueID, value); }
        }
        
        /// <summary>Gets or sets the ValueType</summary>
        public System.ValueType ValueType
        {
            // The property is named ValueType and also typed System.ValueType, so the type must
            // stay fully qualified here.
            get { return valueType; }
            set { SetProperty(ref valueType, value); }
        }

        /// <summary>Gets or sets the VariableName</summary>
        public string VariableName
        {
            get { return variableName; }
            set { SetProperty(ref variableName, value); }
        }
        #endregion
    }
}

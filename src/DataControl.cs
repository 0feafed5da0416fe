/*
 * A WinForms base control that binds its child controls to properties of a data object, matching
 * them by control name. Assigning a different DataSource calls OnDataSourceChanged, which walks
 * the control tree. A control whose name starts with a known three-letter prefix has its control
 * property (taken from the prefix table) bound to the data-object property named by the rest of
 * its name. Such controls are disabled while there is no data source. For the listed combo, date,
 * numeric, check and masked editors bound to nullable or string properties, a Parse handler writes
 * edits straight into the property by reflection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Reflection;
namespace CalriTia
{
    [ComVisible(true)]
    public class DataControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Backing field for DataSource; derived controls reach the data object through it or the
        /// property.
        /// </summary>
        protected object _dataSource;
        protected bool _allowEdit = true;
        protected bool _isAddNew = true;
        public DataControl()
        {
            this.InitializeComponent();
        }

        public virtual Size FullSize
        {
            get
            {
                return this.Size;
            }
        }

        /// <summary>
        /// The setter compares references, so assigning the same instance again does not rebind the
        /// controls.
        /// </summary>
        protected virtual object DataSource
        {
            get
            {
                return _dataSource;
            }
            set
            {
                if (_dataSource != value)
                {
                    _dataSource = value;
                    OnDataSourceChanged();
                }
            }
        }

        /// <summary>
        /// OnAllowEditChanged runs only when the value actually changes.
        /// </summary>
        public bool AllowEdit
        {
            get
            {
                return _allowEdit;
            }
            set
            {
                if (_allowEdit != value)
                {
                    _allowEdit = value;
                    OnAllowEditChanged();
                }
            }
        }

        /// <summary>
        /// OnIsAddNewChanged runs only when the value actually changes.
        /// </summary>
        public bool IsAddNew
        {
            get
            {
                return _isAddNew;
            }
            set
            {
                if (_isAddNew != value)
                {
                    _isAddNew = value;
                    OnIsAddNewChanged();
                }
            }
        }

        /// <summary>
        /// Recursive walk. A control whose name begins with an underscore is still bound itself,
        /// but its child controls are not visited.
        /// </summary>
        protected virtual void AddBindingFormControls(Control aContainer)
        {
            foreach (Control ctrl in aContainer.Controls)
            {                
                AddBinding(ctrl);
                if (!ctrl.Name.StartsWith("_"))
                {
                    AddBindingFormControls(ctrl);
                }
            }
        }

        /// <summary>
        /// Matching control name with the data source attribute 
        /// </summary>
        /// <param name="control"></param>
        protected virtual void AddBinding(Control control)
        {
            // Captured before the try so the rethrown error can name the control that failed.
            var controlName = control.Name;
            try
            {
                string typeBinding = "";
                // Names of three characters or fewer are never bound, because they have no field
                // part after the prefix.
                if (control.Name.Length > 3)
                {
                    string prefix = control.Name.Substring(0, 3);
                    if (_dicTypeControl.ContainsKey(prefix))
                    {
                        typeBinding = _dicTypeControl[prefix].ToString();
                    }

                    if (typeBinding != "")
                    {
                        // Existing bindings are cleared first, so changing the data source
                        // replaces bindings instead of stacking them.
                        control.DataBindings.Clear();
                        string field = control.Name.Substring(3);
                        if (DataSource == null)
                        {
                            control.Enabled = false;
                        }
                        else
                        {
                            control.Enabled = true;
                            if (typeBinding != "")
                            {
                                // Example: for "txtName", the prefix "txt" maps to "Text" and the
                                // field is "Name", so the control's Text is bound to
                                // DataSource.Name.
                                Binding bindingItem = control.DataBindings.Add(typeBinding, DataSource, field);
                                //add event for Nullable objects
                                if (control is ComboBox ||
                                    control is Infragistics.Win.UltraWinEditors.UltraComboEditor ||
                                    control is Infragistics.Win.UltraWinEditors.UltraDateTimeEditor ||
                                    control is Infragistics.Win.UltraWinGrid.UltraCombo ||
                                    control is Infragistics.Win.UltraWinEditors.UltraNumericEditor ||
                                    control is Infragistics.Win.UltraWinEditors.UltraCheckEditor ||
                                    control is Infragistics.Win.UltraWinMaskedEdit.UltraMaskedEdit
                                    )
                                {
                                    // The property is looked up on the data source's runtime type.
                                    // A name with no matching property makes the next line fail,
                                    // and that failure ends up in the catch below.
                                    PropertyInfo inn = DataSource.GetType().GetProperty(field);
                                    // True for Nullable<T> properties and for string properties.
                                    // Only these get the Parse handler.
                                    if ((inn.PropertyType.IsValueType & inn.PropertyType.IsGenericType && inn.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>)) || inn.PropertyType.Name == "String")
                                    {
                                        bindingItem.Parse += new ConvertEventHandler(Nullable_Combobox_Binding_Parse);
                                    }
                                    if (control is Infragistics.Win.UltraWinEditors.UltraDateTimeEditor)
                                        (control as Infragistics.Win.UltraWinEditors.UltraDateTimeEditor).MaskInput = "dd/mm/yyyy"; //fix to default value
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exx)
            {
                // Any binding failure is rethrown with the original exception text and the control
                // name appended.
                throw new Exception(exx + " - control field error: " + controlName); 
            }
        }

        //special done for nullabel combobox binding data item is null, router the binding to PropertyInfo
        void Nullable_Combobox_Binding_Parse(object sender, ConvertEventArgs e)
        {
            // Parse is raised by the Binding itself, so the sender gives the data object and the
            // field name.
            Binding bd = sender as Binding;
            var c = bd.Control;
            object _itemSource = bd.DataSource;
            PropertyInfo pi = _itemSource.GetType().GetProperty((bd.BindingMemberInfo).BindingField);
            // For Nullable<T>, a value is converted to T with Convert.ChangeType; for example, a
            // decimal 5 for an int? property becomes 5. DBNull is stored as null.
            if (pi.PropertyType.IsValueType && pi.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                if (e.Value != DBNull.Value)
                {
                    pi.SetValue(_itemSource, Convert.ChangeType(e.Value, (pi.PropertyType.GetGenericArguments())[0]), null);
                }
                else
                {
                    pi.SetValue(_itemSource, null, null);
                }
            }
            else if (pi.PropertyType.Name == "String")
            {
                if (e.Value != DBNull.Value)
                    pi.SetValue(_itemSource, e.Value, null);
                else
                    pi.SetValue(_itemSource, null, null);
            }
            // e.Value is replaced with what the property now holds, so the binding's own
            // write-back stores the same value again.
            e.Value = pi.GetValue(_itemSource, null);
        }
        protected virtual void OnDataSourceChanged()
        {
            AddBindingFormControls(this);
        }

        protected virtual void OnAllowEditChanged()
        {
        }

        protected virtual void OnIsAddNewChanged()
        {
        }

        public virtual void UpdateData()
        {

        }

        /// <summary>
        /// Maps a control-name prefix to the control property that gets bound. Lookup uses the
        /// default comparer, so "TXT" does not match "txt".
        /// </summary>
        private static Dictionary<string, string> _dicTypeControl = new Dictionary<string, string> { 
        { "txt", "Text" }, { "cal", "Value"}, {"int", "Value"}, 
        { "num", "Value" }, { "dbl", "Double" }, { "lng", "Long" }, 
        { "cbo", "Value" }, { "chk", "Checked" }, { "nch", "CheckedValue" }, 
        { "rad", "Value" },{ "clp", "Color" }, { "fst", "Text" } 
        };

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit Dispose, not during
            // finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion
        /// <summary>
        /// Created in InitializeComponent and disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
    }
}

/*
 * Holds the name and position of the designer's selected text box and raises PropertyChanged with
 * the property's name after each real change, so bound property boxes refresh. Each setter returns
 * early when the value is unchanged, so assigning the same value raises nothing.
 */
using System.ComponentModel;

namespace CalriTia.ReprintedForm
{
    /// <summary>
    /// Name and position of the text box selected in the designer, bound to the property boxes;
    /// each change is announced so the bindings refresh.
    /// </summary>
    public class SelectedTextBox : INotifyPropertyChanged
    {
        private string _name;
        private int _left;
        private int _top;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value)
                    return;
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public int Left
        {
            get { return _left; }
            set
            {
                if (_left == value)
                    return;
                _left = value;
                OnPropertyChanged("Left");
            }
        }

        public int Top
        {
            get { return _top; }
            set
            {
                if (_top == value)
                    return;
                _top = value;
                OnPropertyChanged("Top");
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            // A local copy keeps the null check and the call on the same delegate, even if a
            // handler is removed between them.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

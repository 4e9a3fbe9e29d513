// Stand-in for the SAF model base: a model that tells its listeners when a property changes.
using System;

namespace Tizen.TV.Service.Flux.SAF
{
    public class PropertyChangedEventArgs : EventArgs
    {
        public PropertyChangedEventArgs(string propertyName, object value)
        {
            PropertyName = propertyName;
            Value = value;
        }

        public string PropertyName { get; }
        public object Value { get; }
    }

    public class ModelBase
    {
        public event EventHandler<PropertyChangedEventArgs> PropertyChanged;

        protected void RaisePropertyChanged(string propertyName, object value)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName, value));
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;

namespace FendaVia.Em2s.ServiceModel.Publication
{
    /// <summary>
    /// A property bound to a value, to a collection of items or to a data source. The properties
    /// of the items, and the parameters, belong to the last two.
    /// </summary>
    public sealed class PropertyDescription
    {
        public PropertyDescription(string name)
        {
            ValidationHelper.IsNotNullOrWhiteSpace(name, nameof(name));

            Name = name;
        }

        public string Name { get; }

        public LocalizableString Description { get; set; }

        public Func<object, object> Value { get; set; }

        public Func<object, IEnumerable> Collection { get; set; }

        public Func<object, IDataSource> DataSource { get; set; }

        public IList<PropertyDescription> ItemProperties { get; } = new List<PropertyDescription>();

        public IList<ParameterDescription> Parameters { get; } = new List<ParameterDescription>();

        public LocalizableString Summary { get; set; }

        public string OperationName { get; set; }
    }
}

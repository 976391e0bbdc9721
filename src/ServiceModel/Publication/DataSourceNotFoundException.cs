using System;

namespace FendaVia.Em2s.ServiceModel.Publication
{
    /// <summary>
    /// Thrown when a property is bound to no data source for the requested object.
    /// </summary>
    public class DataSourceNotFoundException : Exception
    {
        public DataSourceNotFoundException(string propertyName)
            : base(PublicationResources.DataSourceNotFound.FormatCurrentUICulture(propertyName))
        {
        }
    }
}

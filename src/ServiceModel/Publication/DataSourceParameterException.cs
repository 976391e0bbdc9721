using System;

namespace FendaVia.Em2s.ServiceModel.Publication
{
    /// <summary>
    /// Thrown when a data source parameter is missing or has a value that cannot be read.
    /// </summary>
    public class DataSourceParameterException : Exception
    {
        public DataSourceParameterException(string message)
            : base(message)
        {
        }
    }
}

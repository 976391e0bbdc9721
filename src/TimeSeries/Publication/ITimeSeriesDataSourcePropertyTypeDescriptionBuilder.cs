/*
 * Fluent builder for describing a time-series data source property: each method takes one text
 * value and returns a builder, so calls can be chained.
 */
using FendaVia.Em2s.ServiceModel.Publication;

namespace FendaVia.Em2s.TimeSeries.Publication
{
    public interface ITimeSeriesDataSourcePropertyTypeDescriptionBuilder
    {
        ITimeSeriesDataSourcePropertyTypeDescriptionBuilder WithDescription(LocalizableString description);
        ITimeSeriesDataSourcePropertyTypeDescriptionBuilder WithSummary(LocalizableString summary);
        ITimeSeriesDataSourcePropertyTypeDescriptionBuilder WithOperationName(string operationName);
    }
}

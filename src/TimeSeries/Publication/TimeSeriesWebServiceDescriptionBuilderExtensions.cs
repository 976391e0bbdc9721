/*
 * Turns a property that yields a ScalarTimeSeries into a published data source with required
 * startTime and endTime parameters. The four-argument BindToTimeSeries binds the same expression
 * twice. The default binding returns time, value and validity per sample. The binding on a derived
 * "detailed" property also returns status, quality, update time, tags and comments. Both bindings
 * wrap a private TimeSeriesDataSource whose GetDataAsync parses the parameters, queries the series
 * over that interval and, in detailed mode, attaches comments found through the container and
 * comment managers. The array overloads of WithDescription and WithSummary apply one text to every
 * returned builder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using FendaVia.Em2s.ServiceModel.Publication;
using FendaVia.Em2s.ServiceModel.Publication.AspNetCore;
using FendaVia.Em2s.ServiceModel.Publication.Fluent;

using Lordetro.Em2s.Application.TimeSeries;

namespace FendaVia.Em2s.TimeSeries.Publication
{
    public static class TimeSeriesWebServiceDescriptionBuilderExtensions
    {
        /// <summary>
        /// Returns exactly two builders, the default binding first and the detailed binding second.
        /// Both managers are checked here at setup, so a missing manager fails when the description
        /// is built, not on the first request.
        /// </summary>
        public static ITimeSeriesDataSourcePropertyTypeDescriptionBuilder[] BindToTimeSeries<T>(this PropertyDescriptionBuilder<T> property, Func<T, ScalarTimeSeries> expression, ITimeSeriesDataContainerManager timeSeriesDataContainerManager, IDataSamplesCommentManager dataSamplesCommentManager)
        {
            ValidationHelper.IsNotNull(property, nameof(property));
            ValidationHelper.IsNotNull(expression, nameof(expression));
            ValidationHelper.IsNotNull(timeSeriesDataContainerManager, nameof(timeSeriesDataContainerManager));
            ValidationHelper.IsNotNull(dataSamplesCommentManager, nameof(dataSamplesCommentManager));

            TimeSeriesDataSourcePropertyTypeDescriptionBuilder legacyBuilder = CreateDefaultTimeSeriesDataSourcePropertyTypeDescriptionBuilder(property, expression);
            // The detailed binding goes on property.CreateDerivedProperty("detailed") rather than
            // on property itself, so the two bindings of one expression sit on separate
            // properties.
            TimeSeriesDataSourcePropertyTypeDescriptionBuilder detailedBuilder = CreateTimeSeriesDetailedDataSourceBuilderWithDerivedProperty(property.CreateDerivedProperty("detailed"), expression, timeSeriesDataContainerManager, dataSamplesCommentManager);

            return new ITimeSeriesDataSourcePropertyTypeDescriptionBuilder[]
            {
                legacyBuilder,
                detailedBuilder,
            };
        }

        /// <summary>
        /// Creates only the default binding, so it needs no managers: the data source it builds
        /// never looks up comments.
        /// </summary>
        [Obsolete("Please use the BindToTimeSeries<T>(PropertyDescriptionBuilder<T>, Func<T, ScalarTimeSeries>, ITimeSeriesDataContainerManager, IDataSamplesCommentManager) overload instead as it adds 2 endpoints allowing REST API consumer to get samples in default or detailed mode")]
        public static ITimeSeriesDataSourcePropertyTypeDescriptionBuilder BindToTimeSeries<T>(this PropertyDescriptionBuilder<T> property, Func<T, ScalarTimeSeries> expression)
        {
            ValidationHelper.IsNotNull(property, nameof(property));
            ValidationHelper.IsNotNull(expression, nameof(expression));

            return CreateDefaultTimeSeriesDataSourcePropertyTypeDescriptionBuilder(property, expression);
        }

        /// <summary>
        /// Sets the description on each builder in place and returns the same array, so it chains
        /// directly after the array-returning BindToTimeSeries. An empty array comes back
        /// unchanged, and a null array throws when the foreach starts.
        /// </summary>
        public static ITimeSeriesDataSourcePropertyTypeDescriptionBuilder[] WithDescription(this ITimeSeriesDataSourcePropertyTypeDescriptionBuilder[] builders, LocalizableString description)
        {
            foreach (ITimeSeriesDataSourcePropertyTypeDescriptionBuilder builder in builders)
            {
                builder.WithDescription(description);
            }

            return builders;
        }

        /// <summary>
        /// Works like the array WithDescription above, setting one summary on each builder and
        /// returning the same array for chaining.
        /// </summary>
        public static ITimeSeriesDataSourcePropertyTypeDescriptionBuilder[] WithSummary(this ITimeSeriesDataSourcePropertyTypeDescriptionBuilder[] builders, LocalizableString summary)
        {
            foreach (ITimeSeriesDataSourcePropertyTypeDescriptionBuilder builder in builders)
            {
                builder.WithSummary(summary);
            }

            return builders;
        }

        /// <summary>
        /// For each item the expression is invoked and wrapped by TimeSeriesDataSource.Create. A
        /// null series gives a null data source instead of an exception. Each returned row is built
        /// from a DataSample&lt;double&gt;, the element type GetDataAsync returns when it is not in
        /// detailed mode.
        /// </summary>
        private static TimeSeriesDataSourcePropertyTypeDescriptionBuilder CreateDefaultTimeSeriesDataSourcePropertyTypeDescriptionBuilder<T>(this PropertyDescriptionBuilder<T> property, Func<T, ScalarTimeSeries> expression)
        {
            DataSourcePropertyTypeDescriptionBuilder<TimeSeriesDataSource> dataSourceBuilder = property
                .BindToDataSource(item => TimeSeriesDataSource.Create(expression.Invoke(item)))
                .WithParameters(
                    parameters =>
                        {
                            // These parameter names must match the keys that GetDataAsync reads
                            // from context.Parameters. The parameters are declared as required
                            // DateTime values, but their text is parsed later, in GetDataAsync.
                            parameters.Declare<DateTime>("startTime")
                                .WithDescription(LocalizableString.FromResource(() => TimeSeriesPublicationUIResources.StartTimeParameter))
                                .IsRequired();

                            parameters.Declare<DateTime>("endTime")
                                .WithDescription(LocalizableString.FromResource(() => TimeSeriesPublicationUIResources.EndTimeParameter))
                                .IsRequired();
                        })
                .ForEachReturns<DataSample<double>>(
                    builder =>
                        {
                            builder.Property("time")
                                .BindTo(dataSample => dataSample.Time)
                                .WithDescription(LocalizableString.FromResource(() => TimeSeriesPublicationUIResources.DataSampleTime));

                            // Goes through GetDataSampleValue, so a missing sample is published as
                            // null instead of its stored Value.
                            builder.Property("value")
                                .BindTo(dataSample => GetDataSampleValue(dataSample))
                                .WithDescription(LocalizableString.FromResource(() => TimeSeriesPublicationUIResources.DataSampleValue));

                            // Validity is published here as an int. The detailed binding publishes
                            // the same status cast to double.
                            builder.Property("validity")
                                .BindTo(dataSample => (int)dataSample.GetValidityStatus())
                                .WithDescription(LocalizableString.FromResource(() => TimeSeriesPublicationUIResources.DataSampleValidity));
                        });

            return new TimeSeriesDataSourcePropertyTypeDescriptionBuilder(dataSourceBuilder);
        }

        /// <summary>
        /// Uses the detailed Create overload, so GetDataAsync returns DataSampleWithComments rows.
        /// Those rows are what the builder below maps. The managers are captured in the lambda, and
        /// Create checks them again each time it runs for an item.
        /// </summary>
        private static TimeSeriesDataSourcePropertyTypeDescriptionBuilder CreateTimeSeriesDetailedDataSourceBuilderWithDerivedProperty<T>(this PropertyDescriptionBuilder<T> property, Func<T, ScalarTimeSeries> expression, ITimeSeriesDataContainerManager timeSeriesDataContainerManager, IDataSamplesCommentManager dataSamplesCommentManager)
        {
            DataSourcePropertyTypeDescriptionBuilder<TimeSeriesDataSource> dataSourceBuilder = property
                .BindToDataSource(item => TimeSeriesDataSource.Create(expression.Invoke(item), timeSeriesDataContainerManager, dataSamplesCommentManager))
                .WithParameters(parameters =>
                    {
                        parameters.Declare<DateTime>("startTime")
                            .WithDescription(LocalizableString.FromResource(() => TimeSeriesPublicationUIResources.StartTimeParameter))
                            .IsRequired();

                        parameters.Declare<DateTime>("endTime")
                            .WithDescription(LocalizableString.FromResource(() => TimeSeriesPublicationUIResources.EndTimeParameter))
                            .IsRequired();
                    })
                .ForEachReturns<DataSampleWithComments>(
                    builder =>
                        {
                            // The record holds a non-generic DataSample, so time, status, quality
                            // and update time are read from it directly. Value and validity need
                            // the DataSample<double> reached through an as cast.
                            builder.Property("time").BindTo(dataSampleWithComments => dataSampleWithComments.DataSample.Time)
                                   .WithDescription(LocalizableString.FromResource(() => TimeSeriesPublicationUIResources.DataSampleTime));
                            builder.Property("value").BindTo(sampleWithComments => GetDataSampleValue(sampleWithComments))
                                   .WithDescription(LocalizableString.FromResource(() => TimeSeriesPublicationUIResources.DataSampleValue));
                            // Status is published as the string from ToString(), while quality is
                            // cast to int.
                            builder.Property("status").BindTo(sampleWithComments => sampleWithComments.DataSample.Status.ToString())
                                   .WithDescription(LocalizableString.FromResource(() => TimeSeriesPublicationUIResources.DataSampleStatus));
                            builder.Property("quality").BindTo(sampleWithComments => (int)sampleWithComments.DataSample.Quality)
                                   .WithDescription(LocalizableString.FromResource(() => TimeSeriesPublicationUIResources.DataSampleQuality));
                            builder.Property("validity").BindTo(sampleWithComments => (double)(sampleWithComments.DataSample as DataSample<double>).GetValidityStatus())
                                   .WithDescription(LocalizableString.FromResource(() => TimeSeriesPublicationUIResources.DataSampleValidity));
                            builder.Property("updatedTime").BindTo(sampleWithComments => sampleWithComments.DataSample.UpdatedTime)
                                   .WithDescription(LocalizableString.FromResource(() => TimeSeriesPublicationUIResources.DataSampleUpdateTime));

                            // Each tag becomes a nested object with only its name and value.
                            builder.Property("tags")
                                   .BindToCollection(sampleWithComments => sampleWithComments.DataSample.Tags)
                                   .ForEachReturns(tagBuilder => 
                                   { 
                                       tagBuilder.Property("name").BindTo(tag => tag.Name);
                                       tagBuilder.Property("value").BindTo(tag => tag.Value);
                                   });

                            // Comments come from FormatDataSamplesWithCommentsAsync. A sample with
                            // no matching comment time gets an empty list there, so this
                            // collection is empty rather than null.
                            builder.Property("comments")
                                   .BindToCollection(sampleWithComments => sampleWithComments.Comments)
                                   .ForEachReturns(
                                       commentBuilder =>
                                           {
                                               commentBuilder.Property("message").BindTo(comment => comment.Message);
                                               commentBuilder.Property("createdBy").BindTo(comment => comment.CreatedBy);
                                               commentBuilder.Property("createdDateTime").BindTo(comment => comment.CreatedDateTime);
                                           });
                        });

            return new TimeSeriesDataSourcePropertyTypeDescriptionBuilder(dataSourceBuilder);
        }

        /// <summary>
        /// Unwraps the record and reuses the DataSample&lt;double&gt; overload, which keeps the
        /// missing-value rule the same in both bindings.
        /// </summary>
        private static double? GetDataSampleValue(DataSampleWithComments dataSampleWithComments) 
            => GetDataSampleValue(dataSampleWithComments.DataSample as DataSample<double>);

        /// <summary>
        /// For example, a sample with IsMissing true and Value 0 publishes null, not 0.
        /// </summary>
        private static double? GetDataSampleValue(DataSample<double> dataSample)
        {
            return dataSample.IsMissing ? default(double?) : dataSample.Value;
        }

        /// <summary>
        /// Wraps one series per published item. The detailed flag picks the row shape GetDataAsync
        /// returns. The two managers are set only by the detailed constructor and stay null
        /// otherwise. They are read only inside FormatDataSamplesWithCommentsAsync, which runs only
        /// when detailed is true.
        /// </summary>
        private sealed class TimeSeriesDataSource : IDataSource
        {
            private readonly ScalarTimeSeries timeSeries;
            private readonly bool detailed;
            private readonly ITimeSeriesDataContainerManager timeSeriesDataContainerManager;
            private readonly IDataSamplesCommentManager dataSamplesCommentManager;

            /// <summary>
            /// Both constructors are private, so instances come only from the Create methods, which
            /// turn a null series into a null data source.
            /// </summary>
            private TimeSeriesDataSource(ScalarTimeSeries timeSeries)
            {
                ValidationHelper.IsNotNull(timeSeries, nameof(timeSeries));

                this.timeSeries = timeSeries;
            }

            /// <summary>
            /// Chains to the single-argument constructor so the series null check runs in both
            /// modes.
            /// </summary>
            private TimeSeriesDataSource(ScalarTimeSeries timeSeries, bool detailed, ITimeSeriesDataContainerManager timeSeriesDataContainerManager, IDataSamplesCommentManager dataSamplesCommentManager)
                : this(timeSeries)
            {
                this.detailed = detailed;
                this.timeSeriesDataContainerManager = timeSeriesDataContainerManager;
                this.dataSamplesCommentManager = dataSamplesCommentManager;
            }

            public ScalarTimeSeries TimeSeries => this.timeSeries;

            public static TimeSeriesDataSource Create(ScalarTimeSeries timeSeries)
            {
                return timeSeries == null ? null : new TimeSeriesDataSource(timeSeries);
            }

            /// <summary>
            /// The managers are checked before the series, so a null manager throws even when the
            /// series itself is null.
            /// </summary>
            public static TimeSeriesDataSource Create(ScalarTimeSeries timeSeries, ITimeSeriesDataContainerManager timeSeriesDataContainerManager, IDataSamplesCommentManager dataSamplesCommentManager)
            {
                ValidationHelper.IsNotNull(timeSeriesDataContainerManager, nameof(timeSeriesDataContainerManager));
                ValidationHelper.IsNotNull(dataSamplesCommentManager, nameof(dataSamplesCommentManager));

                return timeSeries == null ? null : new TimeSeriesDataSource(timeSeries, detailed: true, timeSeriesDataContainerManager, dataSamplesCommentManager);
            }

            /// <summary>
            /// Both parameters are parsed as ISO 8601. An absent or unparseable value raises
            /// DataSourceParameterException naming that parameter. startTime is checked first, so a
            /// request where both are bad reports only startTime.
            /// </summary>
            public async Task<IEnumerable> GetDataAsync(IPublicationRequestContext context, CancellationToken cancellationToken = default(CancellationToken))
            {
                ValidationHelper.IsNotNull(context, nameof(context));

                DateTime? start = context.Parameters["startTime"].TryParseFromIso8601Format();

                if (!start.HasValue)
                {
                    throw new DataSourceParameterException(TimeSeriesPublicationUIResources.InvalidDateTimeParameter.FormatCurrentUICulture("startTime"));
                }

                DateTime? end = context.Parameters["endTime"].TryParseFromIso8601Format();

                if (!end.HasValue)
                {
                    throw new DataSourceParameterException(TimeSeriesPublicationUIResources.InvalidDateTimeParameter.FormatCurrentUICulture("endTime"));
                }

                // IsValid and IncludeRecordByStatus are set to true on every request, and neither
                // binding exposes a parameter that changes them.
                var query = new IntervalTimeSeriesQuery(start.Value, end.Value)
                {
                    IsValid = true,
                    IncludeRecordByStatus = true
                };

                IReadOnlyList<DataSample<double>> result = await this.TimeSeries.GetDataSamplesAsync(query, cancellationToken).ConfigureAwait(false);
                // In default mode the raw sample list is returned as is. In detailed mode it is
                // first joined with comments, which gives the DataSampleWithComments rows the
                // detailed binding maps.
                return detailed ? await this.FormatDataSamplesWithCommentsAsync(result, cancellationToken) : result;
            }

            /// <summary>
            /// Fetches all comments with a single FindAsync call over the span from the earliest to
            /// the latest sample time, then matches them to samples by exact Time equality. For
            /// example, samples at 10:00, 10:05 and 10:10 produce one lookup for 10:00 to 10:10,
            /// and comments stored at 10:05 attach only to the middle sample.
            /// </summary>
            private async Task<IReadOnlyCollection<DataSampleWithComments>> FormatDataSamplesWithCommentsAsync(IReadOnlyCollection<DataSample> dataSamples, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The early return also keeps Min and Max below from running on an empty sequence,
                // where they would throw InvalidOperationException.
                if (dataSamples.Count == 0)
                {
                    return new List<DataSampleWithComments>();
                }

                DateTime startTime = dataSamples.Min(ds => ds.Time);
                DateTime endTime = dataSamples.Max(ds => ds.Time);

                // The comments are looked up in the default data container for this series.
                TimeSeriesDataContainer dataContainer = await this.timeSeriesDataContainerManager.GetDefaultAsync(cancellationToken);

                var criteria = new DataSamplesCommentCriteria(
                        new IntervalTime(startTime, endTime));

                DataSamplesComments dataSamplesComments = await this.dataSamplesCommentManager.FindAsync(dataContainer, this.timeSeries, criteria, cancellationToken);

                return dataSamples
                        .Where(ds => ds != null)
                        .Select(
                            dataSample =>
                                {
                                    // SingleOrDefault throws if two entries share the same Time.
                                    // If no entry matches, the null-conditional chain yields null
                                    // and the sample gets a new empty list.
                                    List<DataSamplesComment> dataSamplesCommentsList = dataSamplesComments.Times.SingleOrDefault(t => t.Time == dataSample.Time)?.Comments.ToList() ?? new List<DataSamplesComment>();
                                    return new DataSampleWithComments(dataSample, dataSamplesCommentsList);
                                })
                        .ToList();
            }
        }

        /// <summary>
        /// Pairs one sample with its comments. The sample is typed as the non-generic DataSample,
        /// which is why the binding casts it to read value and validity.
        /// </summary>
        internal record DataSampleWithComments (DataSample DataSample, List<DataSamplesComment> Comments);

        /// <summary>
        /// Exposes only description, summary and operation name of the framework builder. Each
        /// method checks its argument, forwards it to the wrapped builder and returns this so calls
        /// can chain.
        /// </summary>
        private sealed class TimeSeriesDataSourcePropertyTypeDescriptionBuilder : ITimeSeriesDataSourcePropertyTypeDescriptionBuilder
        {
            private readonly DataSourcePropertyTypeDescriptionBuilder<TimeSeriesDataSource> dataSourceBuilder;

            public TimeSeriesDataSourcePropertyTypeDescriptionBuilder(DataSourcePropertyTypeDescriptionBuilder<TimeSeriesDataSource> dataSourceBuilder)
            {
                this.dataSourceBuilder = dataSourceBuilder;
            }
            public ITimeSeriesDataSourcePropertyTypeDescriptionBuilder WithDescription(LocalizableString description)
            {
                ValidationHelper.IsNotNull(description, nameof(description));
                this.dataSourceBuilder.WithDescription(description);
                return this;
            }

            public ITimeSeriesDataSourcePropertyTypeDescriptionBuilder WithSummary(LocalizableString summary)
            {
                ValidationHelper.IsNotNull(summary, nameof(summary));
                this.dataSourceBuilder.WithSummary(summary);
                return this;
            }

            public ITimeSeriesDataSourcePropertyTypeDescriptionBuilder WithOperationName(string operationName)
            {
                // Besides null, empty and whitespace-only operation names are rejected before
                // anything reaches the wrapped builder.
                ValidationHelper.IsNotNullOrWhiteSpace(operationName, nameof(operationName));
                this.dataSourceBuilder.WithOperationName(operationName);
                return this;
            }
        }
    }
}
